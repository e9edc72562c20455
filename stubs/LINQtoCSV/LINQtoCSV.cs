// Stand-in for the LINQtoCSV library, which no registry serves: CsvContext.Read<T> and the types around it that
// this project's code uses, written from its callers. The parsing itself is CsvHelper's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using CsvHelper;
using CsvHelper.Configuration;

namespace LINQtoCSV
{
    /// <remarks>
    /// The caller's options: the separator, a first line naming the columns, every member read (no CsvColumn
    /// attribute enforced) and no limit on the errors gathered (MaximumNbrExceptions = -1).
    /// </remarks>
    public class CsvFileDescription
    {
        public char SeparatorChar { get; set; }
        public bool FirstLineHasColumnNames { get; set; }
        public bool EnforceCsvColumnAttribute { get; set; }
        public int MaximumNbrExceptions { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CsvColumnAttribute : Attribute
    {
        public string Name { get; set; }
        public bool CanBeNull { get; set; }
        public int FieldIndex { get; set; }
    }

    /// <summary>The errors met reading a file; Data holds "TypeName", "FileName" and "InnerExceptionsList" (a List&lt;Exception&gt;).</summary>
    public class AggregatedException : Exception
    {
        public AggregatedException(string typeName, string fileName, List<Exception> exceptions)
            : base(exceptions.Count + " error(s) reading " + fileName + " as " + typeName + ": " + exceptions[0].Message)
        {
            Data["TypeName"] = typeName;
            Data["FileName"] = fileName;
            Data["InnerExceptionsList"] = exceptions;
        }
    }

    public class CsvContext
    {
        /// <summary>
        /// The rows of the file as T, whose members are strings: columns are matched to members by the header's names
        /// (CsvColumn Name, else the member's name). A required member (CanBeNull = false) left empty is an error of its row;
        /// the errors are thrown together at the end as an AggregatedException.
        /// </summary>
        public IEnumerable<T> Read<T>(string fileName, CsvFileDescription fileDescription) where T : class, new()
        {
            var members = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => new { Property = p, Column = p.GetCustomAttribute<CsvColumnAttribute>() ?? new CsvColumnAttribute { Name = p.Name, CanBeNull = true } })
                .ToList();
            var rows = new List<T>();
            var errors = new List<Exception>();
            var configuration = new CsvConfiguration(CultureInfo.InvariantCulture) { Delimiter = fileDescription.SeparatorChar.ToString() };
            using (var parser = new CsvParser(new StreamReader(fileName), configuration))
            {
                var names = parser.Read() ? parser.Record.ToList() : new List<string>();
                while (parser.Read())
                {
                    var row = new T();
                    foreach (var m in members)
                    {
                        int index = names.IndexOf(m.Column.Name);
                        string value = index >= 0 && index < parser.Record.Length ? parser.Record[index] : null;
                        if (string.IsNullOrEmpty(value))
                        {
                            if (!m.Column.CanBeNull)
                            {
                                errors.Add(new Exception("Line " + parser.Row + ": required field " + m.Column.Name + " is empty."));
                            }
                            continue;
                        }
                        m.Property.SetValue(row, value);
                    }
                    rows.Add(row);
                }
            }
            if (errors.Any())
            {
                throw new AggregatedException(typeof(T).ToString(), fileName, errors);
            }
            return rows;
        }
    }
}
