using System;
using System.Data;
using System.IO;
using LumenWorks.Framework.IO.Csv;
using Calranex.Utility;    // for LoggingEx

namespace Calranex.UnityConnection.AliasExtensionUpdate
{
    // NOTE: class members are NOT thread safe

    /// <summary>
    /// Class for dealing with import CSV files.
    /// </summary>
    public static class ExtendedCsvFileFunctions
    {
        /// <summary>
        /// get/set csv DataTable
        /// </summary>
        internal static DataTable DtCsvDataTable;

        /// <summary>
        /// Gets or sets the csv directory name.
        /// </summary>
        /// <value>The name of the csv directory.</value>
        public static string CsvDirectoryName{ get; set; }

        /// <summary>
        /// Gets or sets the name of the csv file.
        /// </summary>
        /// <value>The name of the csv file.</value>
        public static string CsvFileName{ get; set; }

        /// <summary>
        /// Reads the CSV file into a DataTable.
        /// </summary>
        /// <param name="pCsvFilePath">Csv file path.</param>
        /// <param name="pdtCsvDataTable">Csv DataTable.</param>
        /// <returns>True if the data was read from the CSV.</returns>
        public static bool ConnectAndGetDataFromCsv(string pCsvFilePath, out DataTable pdtCsvDataTable)
        {
            // Returns false, leaving the output null, when the file is missing, a required heading
            // is absent or no usable replacement value is found. Columns are matched by heading
            // name, so their order and extra columns do not matter.
            int intBadRows = 0;
            int intGoodRows = 0;
            int intAliasIndex = -1;
            int intExtensionIndex = -1;
            int intNewAliasIndex = -1;
            int intNewExtensionIndex = -1;

            // initialize output var
            pdtCsvDataTable = null;

            if (File.Exists(pCsvFilePath) == false)
            {
                // Breaks into an attached debugger so the missing path can be inspected; this has
                // no effect in normal runs.
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();

                Logger.Log("CSV File not found in BulkImportPublicListData on modBulkPublicListImport", true, true, false, false, true);
                return false;
            }

            using (var csv = new CsvReader(new StreamReader(pCsvFilePath), true))
            {
                // Short rows yield empty strings for absent trailing fields instead of throwing,
                // so they reach the empty-value checks below.
                csv.MissingFieldAction = MissingFieldAction.ReplaceByEmpty;

                // For csv files, map the import file columns by their headings
                string[] strarAllFields = csv.GetFieldHeaders();

                for (int i = 0; i < strarAllFields.Length; i++)
                {
                    // Matching is case-insensitive. With duplicate headings, the last one wins.
                    switch (strarAllFields[i].ToUpper())
                    {
                        case "OLD_ALIAS": // column heading
                            intAliasIndex = i;
                            continue;
                        case "NEW_ALIAS":
                            intNewAliasIndex = i;
                            continue;
                        case "OLD_EXTENSION":
                            intExtensionIndex = i;
                            continue;
                        case "NEW_EXTENSION":
                            intNewExtensionIndex = i;
                            continue;
                    }
                }

                // All four headings are required even though a row may leave some of the values
                // empty.
                if (intAliasIndex < 0 || intNewAliasIndex < 0 || intExtensionIndex < 0 || intNewExtensionIndex < 0)
                {
                    Logger.Log("(error) Invalid CSV format, missing one or more required column headings.  Check the help file for details.", true, true, false, false, true);
                    return false;
                }
                
                // start a logging
                using (LoggingEx objLoggingEx = new LoggingEx(pCsvFilePath))
                {
                    // Rows rejected for missing old values go to a separate failure log, headed by
                    // the original column line.
                    objLoggingEx.StartLogging("PARSING_FAILURES", Path.GetFileName(pCsvFilePath), "CSV");
                    objLoggingEx.Log("ERROR_REASON," + csv.GetHeaderString(), false);
                    
                    InitializedCsvDataTable();
                    DataRow[] drEmptyAliasCount;
                    DataRow[] drEmptyExtesionCount;
                    while (csv.ReadNextRecord())
                    {
                        string strAlias = csv[intAliasIndex].Trim();
                        string strExtension = csv[intExtensionIndex].Trim();
                        string strNewAlias = csv[intNewAliasIndex].Trim();
                        string strNewExtension = csv[intNewExtensionIndex].Trim();

                        // A row needs at least one old value to identify the user.
                        if (string.IsNullOrEmpty(strAlias) && string.IsNullOrEmpty(strExtension))
                        {
                            Logger.Log("(warning) invalid line in CSV - a record Old_Alias and/or Old_Extension must be provided:" + csv.GetCurrentRawData(), true, true, false, false);
                            intBadRows += 1;
                            objLoggingEx.Log("a record Old_Alias and/or Old_Extension must be provided," + csv.GetCurrentRecord(), false);
                            continue;
                        }
                        else if (string.IsNullOrEmpty(strNewAlias) && string.IsNullOrEmpty(strNewExtension))
                        {
                            intBadRows += 1;
                            continue;
                        }
                        else
                        {
                            AddCsvRecordToDataTable(strAlias, strExtension, strNewAlias, strNewExtension);
                            intGoodRows += 1;
                            continue;
                        }
                    }
                    objLoggingEx.StopLogging();
                    // Select uses the table's case-insensitive setting. Accepted rows always carry
                    // at least one new value, so both counts equal the row count only when the
                    // table is empty.
                    drEmptyAliasCount = DtCsvDataTable.Select("new_alias = ''");
                    drEmptyExtesionCount = DtCsvDataTable.Select("new_extension = ''");
                    
                    if (drEmptyAliasCount.Length == DtCsvDataTable.Rows.Count && drEmptyExtesionCount.Length == DtCsvDataTable.Rows.Count)
                    {
                        // Returns without copying, so the output stays null even if some rows were
                        // read.
                        Logger.Log("(error) Empty CSV file. Plase select a vaild csv file.", true, true, false, false, true);
                        return false;
                    }
                    objLoggingEx.Dispose();
                }
                csv.Dispose();
            }
            Logger.Log(string.Format("Finished parsing CSV.  Bad rows={0}, good rows={1}", intBadRows, intGoodRows), true, true, false, false);
            // The caller receives a copy, so the next call, which clears the shared table, does
            // not change data already handed out.
            pdtCsvDataTable = DtCsvDataTable.Copy();

            return true;
        }

        /// <summary>
        /// Adds a csv record to data table.
        /// </summary>
        /// <param name="strOldAlias">The old alias.</param>
        /// <param name="strOldExtension">The old extension.</param>
        private static void AddCsvRecordToDataTable(string strOldAlias, string strOldExtension, string strNewAlias = "", string strNewExtension = "")
        {
            // add this to the results datatable
            DataRow dr = DtCsvDataTable.NewRow();

            dr["old_alias"] = strOldAlias;
            dr["new_alias"] = strNewAlias;
            dr["old_extension"] = strOldExtension;
            dr["new_extension"] = strNewExtension;

            DtCsvDataTable.Rows.Add(dr);
        }

        /// <summary>
        /// Initializes or clears the csv data table.
        /// </summary>
        private static void InitializedCsvDataTable()
        {
            // The table and its schema are built once and only cleared on later loads, so rows
            // from a previous file never mix in. The column names must match the filters and the
            // grid.
            if (DtCsvDataTable == null)
            {
                // add data to the csv object too
                DtCsvDataTable = new DataTable();
                DtCsvDataTable.CaseSensitive = false;

                // template columns used by DataGridView
                DtCsvDataTable.Columns.Add("old_alias", typeof(string));
                DtCsvDataTable.Columns.Add("new_alias", typeof(string));
                DtCsvDataTable.Columns.Add("old_extension", typeof(string));
                DtCsvDataTable.Columns.Add("new_extension", typeof(string));
            }
            else
            {
                // clear the datatable
                DtCsvDataTable.Clear();
            }
        }
    }
}
