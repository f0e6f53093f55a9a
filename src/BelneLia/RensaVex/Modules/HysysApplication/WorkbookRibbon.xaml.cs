using Infragistics.Windows.Ribbon;

namespace BelneLia.RensaVex.Modules.HysysApplication
{
    /// <summary>
    /// Interaction logic for WorkbookRibbon.xaml
    /// </summary>
    public partial class WorkbookRibbon : XamRibbon
    {
        /// <summary>
        /// The tabs are declared in the XAML, and InitializeComponent builds them and binds the
        /// Workbook field.
        /// </summary>
        public WorkbookRibbon()
        {
            InitializeComponent();
        }
    }
}
