using System.Data;
using System.Windows.Forms;

namespace Calranex.UnityConnection.OdbcSdk
{
    /// <summary>
    /// Helper functions for dealing with System.Windows.Forms.ComboBox objects where the selections correlate
    /// to a view or table in the Connection Server.
    /// NOTE: if you use functions defined in this class in different threads, you will need to synchronize access
    /// to the functions using a lock or some other mechanism.
    /// </summary>
    public static class ComboBoxHelper
    {
        /// <summary>
        /// Static helper function to facilitate filling the list items of a pComboBox item quickly from a
        /// specific view or relation within the UnityConnection.mdb.
        /// This will create ComboBoxHelper.ConnectionObject items so that the return results from
        /// GetCurrentComboBoxItemId() functions in this class will work properly.  The Comboboxitems will
        /// have DisplayName properties that will match what is in the DB, and the objectId property for each
        /// ComboBoxHelper.ConnectionObject will match the unique ID for that row from a column of pUniqueIdColumnName.
        /// </summary>
        /// <param name="pConnectionServer"></param>
        /// <param name="pComboBox">Combobox object to fill with items</param>
        /// <param name="pViewName">table or view in Connection Server</param>
        /// <param name="pDisplayStringColumnName">Display column name for this view or table in Connection Server</param>
        /// <param name="pUniqueIdColumnName">Column containing ids used in DB</param>
        /// <param name="pWhereClause">The data for the combobox matching these criteria.  If pLocalOnly is true,
        /// this argument is not used</param>
        /// <param name="pLocalOnly">only show entries for this connection partition table</param>
        /// <param name="pDefaultItemDescription">If nonempty, this will be the first entry in the list, with an
        /// empty unique ID.
        /// This can be used to add a --SELECT AN ITEM-- prompt to the combobox.</param>
        public static void FillComboBoxWithObjects(UnityConnectionServerOdbcSdk pConnectionServer,
            ComboBox pComboBox, string pViewName, string pDisplayStringColumnName, string pUniqueIdColumnName, bool pLocalOnly = true, string pWhereClause = "", string pDefaultItemDescription = "")
        {
            // A null combobox is silently ignored, and no query is run.
            if (pComboBox == null)
            {
                return;
            }
            // Clearing first lets the same combobox be refilled without duplicating entries.
            pComboBox.Items.Clear();
            //This can be set to explain to the user how it is to be used.  If no default is provided, we will not include anything in the list.

            if (pDefaultItemDescription.Length > 0)
            {
                // The prompt entry carries an empty ID. GetIdFromCurrentComboBoxItem therefore
                // returns "" for it, the same result as having no selection.
                ConnectionObject lDefault = new ConnectionObject(pDefaultItemDescription, "");
                pComboBox.Items.Add(lDefault);
            }
            DataTable lData;
            // The aliases ObjectID and DisplayName are the column names the loop below reads from
            // each row. Renaming either alias breaks that lookup.
            string lQuery = "SELECT " + pUniqueIdColumnName + " as ObjectID, " + pDisplayStringColumnName + " as DisplayName FROM " + pViewName;
            //We may need a where clause, as in the case of a view that joins other src or obj tables
            if (!pLocalOnly && !string.IsNullOrEmpty(pWhereClause))
            {
                lQuery += " WHERE " + pWhereClause;
            }
            //Or if we just need the entries for this particular Connection partition table
            if (pLocalOnly)
            {
                // The ID is embedded as a SQL string literal, so each single quote is doubled to
                // keep it inside the quotes. A null ID becomes an empty literal. When pLocalOnly
                // is true this filter replaces pWhereClause, which is then ignored.
                lQuery += " WHERE LocationObjectID='" + (pConnectionServer.PrimaryLocationObjectId ?? "").Replace("'", "''") + "'";
            }
            //Fill the table
            DbFetchResult lFillResult = pConnectionServer.FillDataTableBlocking(lQuery, out lData, false);
            // A failed fetch is reported only through the error event. No exception is thrown
            // here.
            if (!lFillResult.Successful)
            {
                pConnectionServer.RaiseErrorEvent("Fetching data in FillComboBoxWithObjects on ComboBoxHelper.cs with query=" + lQuery + "\nError=" + lFillResult.ErrorDetails);
            }
            //For each row,
            foreach (DataRow lRow in lData.Rows)
            {
                //create the item with the objId and DisplayName.
                ConnectionObject lNewItem = new ConnectionObject(lRow["DisplayName"].ToString(), lRow["ObjectID"].ToString());
                pComboBox.Items.Add(lNewItem);
                // This runs for every row but always selects index 0. That is the prompt entry
                // when one was added, otherwise the first row. If no rows come back, the selection
                // is left as it was.
                pComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// This is just a helper function for dealing with combobox items that were filled by the
        /// FillDataComboBox*()  function in this class.  They contain a ConnectionObject class that let us map the DisplayName to the Connection ObjectID (UUID from DB) used to retrieve the item in the
        /// Connection databse.
        /// </summary>
        /// <param name="pComboBox"></param>
        /// <returns>The Id from the DB if found, otherwise an empty string</returns>
        public static string GetIdFromCurrentComboBoxItem(ComboBox pComboBox)
        {
            if (pComboBox == null)
            {
                return "";
            }
            //Just to be safe, let's make sure there are items to display
            if (pComboBox.Items.Count < 1)
            {
                return "";
            }
            //Cast to our special class to get teh id property
            ConnectionObject lCurrentConnectionObject = pComboBox.SelectedItem as ConnectionObject;
            if (lCurrentConnectionObject == null)
            {
                return "";
            }
            return lCurrentConnectionObject.ObjectId;
        }
        /// <summary>
        /// You can use this to set the currently selected combobox element from the unique ID from DB.  This unique Id is 
        /// contained in each ComboBoxHelper.ConnectionObject element in the combo run .Items collection.
        /// </summary>
        /// <param name="pComboBox"></param>
        /// <param name="pUniqueId">The source object ID used to fetch the object from the global directory</param>
        /// <returns></returns>
        public static bool SetSelectedComboBoxItemById(ComboBox pComboBox, string pUniqueId)
        {
            if (pComboBox == null)
            {
                return false;
            }
            if (pComboBox.Items.Count < 1)
            {
                return false;
            }
            // Items that are not ConnectionObject are skipped, so mixed lists are tolerated.
            foreach (var lItem in pComboBox.Items)
            {
                ConnectionObject lCurrentConnectionObject = lItem as ConnectionObject;
                if (lCurrentConnectionObject != null)
                {
                    // This is an ordinal, case-sensitive match, and the first matching item wins
                    // if IDs repeat. A null pUniqueId never matches, while "" matches the prompt
                    // entry.
                    if (lCurrentConnectionObject.ObjectId.Equals(pUniqueId))
                    {
                        // Setting SelectedItem fires the combobox's selection-changed events when
                        // the selection actually changes.
                        pComboBox.SelectedItem = lItem;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// You can use this to get the display string from the comboboxhelper item text.  This unique Id is 
        /// contained in each ComboBoxHelper.ConnectionObject element in the combo run .Items collection.
        /// </summary>
        /// <param name="pComboBox"></param>
        /// <param name="pUniqueId">The source object ID used to fetch the object from the global directory</param>
        /// <returns></returns>
        public static string GetComboBoxDisplayNameByItemId(ComboBox pComboBox, string pUniqueId)
        {
            if (pComboBox == null)
            {
                return "";
            }
            if (pComboBox.Items.Count < 1)
            {
                return "";
            }
            foreach (var lItem in pComboBox.Items)
            {
                ConnectionObject lCurrentConnectionObject = lItem as ConnectionObject;
                if (lCurrentConnectionObject != null)
                {
                    if (lCurrentConnectionObject.ObjectId.Equals(pUniqueId))
                    {
                        // ToString returns the stored display name, which is the only way to read
                        // it from outside the class.
                        return lCurrentConnectionObject.ToString();
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Internal class that holds associations between calranex unique ids and display strings in comboboxes
        /// </summary>
        private class ConnectionObject
        {
            /// <summary>
            /// DisplayString in combobox element
            /// </summary>
            private string DisplayName { get; set; }
            /// <summary>
            /// UniqueId of object element
            /// </summary>
            public string ObjectId { get; private set; }


            /// <summary>
            /// Element used for combo box contents to map display names with unique ObjectIds
            /// </summary>
            /// <param name="pDisplayName"></param>
            /// <param name="pObjectId"></param>
            public ConnectionObject(string pDisplayName, string pObjectId)
            {
                this.DisplayName = pDisplayName;
                this.ObjectId = pObjectId;
            }
            /// <summary>
            /// Display the DisplayName when calling ToString()
            /// </summary>
            /// <returns>string DisplayName</returns>
            public override string ToString()
            {
                // The combobox shows each item's ToString text when no DisplayMember is set. This
                // is why the display name appears in the list.
                return DisplayName;
            }
        }
    }
}
