/*
 * Extension methods that turn a CsvReader's current record, or its header names, into one
 * comma-joined string. Values are joined as they are, without quoting or escaping.
 */
using LumenWorks.Framework.IO.Csv;

namespace Calranex.UnityConnection.AliasExtensionUpdate
{
    public static class CsvReaderExtensions
    {
        public static string GetCurrentRecord(this CsvReader pCsvreader)
        {
            string strRecord = "";

            for (int y = 0; y < pCsvreader.FieldCount; y++)
            {
                strRecord += pCsvreader[y] + ",";
            }

            // TrimEnd strips every trailing comma, so trailing empty fields drop out too. For
            // example, fields a, b and an empty one give "a,b,," and then "a,b".
            if (strRecord.Length > 0)
                strRecord = strRecord.TrimEnd(',');

            return strRecord;
        }

        public static string GetHeaderString(this CsvReader pCsvreader)
        {
            string strHeader = "";

            foreach (string s in pCsvreader.GetFieldHeaders())
                strHeader += s + ",";

            if (strHeader.Length > 0)
                strHeader = strHeader.TrimEnd(',');

            return strHeader;
        }
    }
}
