// STAND-IN: replaces the LumenWorks CSV reader (LumenWorks.Framework.IO.Csv), which no registry
// serves here. Only the members ExtendedCsvFileFunctions and CsvReaderExtensions call are present;
// the parsing is handed on to CsvHelper.
using System;
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;

namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>What a field index past the end of a short record gives.</summary>
    public enum MissingFieldAction
    {
        ParseError,
        ReplaceByEmpty,
        ReplaceByNull
    }

    public class CsvReader : IDisposable
    {
        private readonly CsvParser _parser;
        private readonly bool _hasHeaders;
        private string[] _headers;

        public CsvReader(TextReader reader, bool hasHeaders)
        {
            _parser = new CsvParser(reader, new CsvConfiguration(CultureInfo.InvariantCulture));
            _hasHeaders = hasHeaders;
        }

        public MissingFieldAction MissingFieldAction { get; set; }

        /// <summary>Number of fields in a record: the heading count when there are headings.</summary>
        public int FieldCount
        {
            get { return _hasHeaders ? GetFieldHeaders().Length : _parser.Count; }
        }

        public string[] GetFieldHeaders()
        {
            if (_headers == null)
            {
                _headers = _hasHeaders && _parser.Read() ? _parser.Record : new string[0];
            }
            return _headers;
        }

        public bool ReadNextRecord()
        {
            GetFieldHeaders();
            return _parser.Read();
        }

        public string this[int field]
        {
            get
            {
                if (field < _parser.Count)
                    return _parser[field];
                if (MissingFieldAction == MissingFieldAction.ParseError)
                    throw new IndexOutOfRangeException("Record " + _parser.Row + " has no field " + field);
                return MissingFieldAction == MissingFieldAction.ReplaceByEmpty ? "" : null;
            }
        }

        public string GetCurrentRawData()
        {
            return _parser.RawRecord.TrimEnd('\r', '\n');
        }

        public void Dispose()
        {
            _parser.Dispose();
        }
    }
}
