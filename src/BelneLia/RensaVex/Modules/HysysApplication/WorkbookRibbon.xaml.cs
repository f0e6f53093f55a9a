using System.Windows;
using Infragistics.Windows.Ribbon;
using Microsoft.Practices.Unity;
using BelneLia.Visualisation.CommonShell;
using BelneLia.Visualisation.CommonShell.Wpf;
using BelneLia.Visualisation.MVC.Wpf;
using HysysShell;
using BelneLia.RensaVex.Infrastructure;
using System.Windows.Controls;
using BelneLia.Visualisation.Infrastructure.Wpf;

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
