// Stand-in for the AspenCxs export-to-Excel template (BelneLia.AspenCxs.ExportToExcel): keeps the tables given; the export dialog and Excel are host work.
using System.Collections.Generic;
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

        /// <summary>The export dialog and the workbook it writes belong to Excel, which is not here: nothing is shown.</summary>
        public void OpenDialog(string title)
        {
        }
    }
}
