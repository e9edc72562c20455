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
    public class CsvFileDescription
    {
        public char SeparatorChar { get; set; } = ',';
        public bool FirstLineHasColumnNames { get; set; } = true;
        /// <summary>Only members with a CsvColumn attribute are read.</summary>
        public bool EnforceCsvColumnAttribute { get; set; }
        /// <summary>After this many errors reading stops (-1: no limit).</summary>
        public int MaximumNbrExceptions { get; set; } = 100;
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CsvColumnAttribute : Attribute
    {
        public string Name { get; set; }
        public bool CanBeNull { get; set; } = true;
        public int FieldIndex { get; set; } = int.MaxValue;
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
        /// The rows of the file as T: columns are matched to members by the header's names (CsvColumn Name, else the member's name)
        /// or, without a header, by FieldIndex order. A required member (CanBeNull = false) left empty is an error of its row;
        /// the errors are thrown together at the end as an AggregatedException.
        /// </summary>
        public IEnumerable<T> Read<T>(string fileName, CsvFileDescription fileDescription) where T : class, new()
        {
            var members = typeof(T).GetProperties()
                .Select(p => new { Property = p, Column = p.GetCustomAttribute<CsvColumnAttribute>() })
                .Where(m => m.Column != null || !fileDescription.EnforceCsvColumnAttribute)
                .Select(m => new { m.Property, Name = m.Column?.Name ?? m.Property.Name, Column = m.Column ?? new CsvColumnAttribute() })
                .OrderBy(m => m.Column.FieldIndex).ToList();
            var rows = new List<T>();
            var errors = new List<Exception>();
            var configuration = new CsvConfiguration(CultureInfo.InvariantCulture) { Delimiter = fileDescription.SeparatorChar.ToString() };
            using (var parser = new CsvParser(new StreamReader(fileName), configuration))
            {
                var names = fileDescription.FirstLineHasColumnNames && parser.Read() ? parser.Record.ToList() : members.Select(m => m.Name).ToList();
                while (parser.Read() && (fileDescription.MaximumNbrExceptions < 0 || errors.Count < fileDescription.MaximumNbrExceptions))
                {
                    var row = new T();
                    foreach (var m in members)
                    {
                        int index = names.IndexOf(m.Name);
                        string value = index >= 0 && index < parser.Record.Length ? parser.Record[index] : null;
                        if (string.IsNullOrEmpty(value))
                        {
                            if (!m.Column.CanBeNull)
                            {
                                errors.Add(new Exception("Line " + parser.Row + ": required field " + m.Name + " is empty."));
                            }
                            continue;
                        }
                        var type = Nullable.GetUnderlyingType(m.Property.PropertyType) ?? m.Property.PropertyType;
                        m.Property.SetValue(row, Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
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
