// Stand-in for the AspenCxs export-to-Excel template (BelneLia.AspenCxs.ExportToExcel): keeps the tables given and writes them to the file the user picks as comma-separated text, which a spreadsheet opens; Excel itself is not here.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;

namespace BelneLia.AspenCxs.ExportToExcel
{
    public partial class Column
    {
        public Column(string header, string name)
        {
            Header = header;
            Name = name;
        }

        public string Header { get; set; }
        public string Name { get; set; }
    }

    public partial class Variable
    {
        public string Name { get; set; }
        public string Container { get; set; }
        public string Value { get; set; }
        public string Units { get; set; }
        public string VariableName { get; set; }
        public string Status { get; set; }
        public string Moniker { get; set; }
    }

    public partial class Table
    {
        private readonly List<Column> _columns = new List<Column>();
        private readonly List<Variable> _variables = new List<Variable>();

        public string Name { get; set; }
        public List<Column> Columns { get { return _columns; } }
        public List<Variable> Variables { get { return _variables; } }
    }

    public partial class ExportTemplate
    {
        private readonly List<Table> _tables = new List<Table>();

        public List<Table> Tables { get { return _tables; } }
        public string ApplicationName { get; set; }
        public CxsCase Case { get; set; }
        public string CasePath { get; set; }
        public Window Owner { get; set; }

        /// <summary>
        /// Asks for a file (named after the case) and writes the tables there as comma-separated text.
        /// </summary>
        public void OpenDialog(string title)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog
            {
                Title = title,
                Filter = "CSV (Comma delimited) (*.csv)|*.csv",
                DefaultExt = ".csv",
                FileName = Path.GetFileNameWithoutExtension(CasePath ?? string.Empty),
            };
            if (dialog.ShowDialog(Owner) != true)
            {
                return;
            }
            WriteTables(dialog.FileName);
        }

        /// <summary>Each table's columns' headers, then one row per variable (the value each column names); a blank line between tables.</summary>
        private void WriteTables(string fileName)
        {
            StringBuilder text = new StringBuilder();
            foreach (Table table in _tables)
            {
                if (text.Length > 0)
                {
                    text.AppendLine();
                }
                List<string> headers = new List<string>();
                foreach (Column column in table.Columns)
                {
                    headers.Add(Field(column.Header));
                }
                text.AppendLine(string.Join(",", headers));
                foreach (Variable variable in table.Variables)
                {
                    List<string> values = new List<string>();
                    foreach (Column column in table.Columns)
                    {
                        values.Add(Field((string)typeof(Variable).GetProperty(column.Name).GetValue(variable)));
                    }
                    text.AppendLine(string.Join(",", values));
                }
            }
            // With its byte order mark, so that a spreadsheet reads units such as "°C" right.
            File.WriteAllText(fileName, text.ToString(), Encoding.UTF8);
        }

        /// <summary>A value as a comma-separated field: quoted, its quotes doubled, when it holds a comma, a quote or a line break.</summary>
        private static string Field(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
