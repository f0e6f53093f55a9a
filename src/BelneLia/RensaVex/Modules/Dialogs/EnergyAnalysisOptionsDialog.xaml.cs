using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using BelneLia.RensaVex.Modules.Panels;
using BelneLia.RensaVex.Modules.Commands;
using BelneLia.RensaVex.Modules.Panels.Ribbon;
using Infragistics.Windows.Ribbon;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Composite.Events;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Modules.UI;
using System.ComponentModel;
using Microsoft.Practices.Unity;
using InfragisticsWPF.Framework;
using BelneLia.HtmlHelp.HelpIntegration;
using BelneLia.RensaVex.Integrations;
using Belnelia.EnergyAnalysis.UserInterface;
using System.Windows.Markup;
using BelneLia.Modules.ActivationDashboard;
using BelneLia.RensaVex.Localization;
using HEXER.Core;
using HEXER.Core.ExchangerTable;
using HEXER.Utility.EventArguments;
using HEXER.Core.Exceptions;
using HEXER.Core.Events;
using BelneLia.RensaVex.Infrastructure.Messaging;
using Belnelia.EnergyAnalysis.UserInterface.ItemPages;
using Belnelia.EnergyAnalysis.ClassLibrary;
using Belnelia.EnergyAnalysis.ClassLibrary.SystemTags;
using Belnelia.EnergyAnalysis.Integration;
using BelneLia.WpfControls.Engineering;
using BelneLia.WpfControls.AdvPropertyGrid;
using BelneLia.RensaVex.Framework.Wrappers;
using BelneLia.Engineering.FlowsheetOverlay;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// Interaction logic for EnergyAnalysisOptionsDialog.xaml
    /// </summary>
    public partial class EnergyAnalysisOptionsDialog : Window
    {
        private Project_Setup_SubflowsheetSelection _content;

        /// <summary>
        /// Hosts the subflowsheet selection page and opens an edit on it at once, so Cancel can
        /// roll back whatever the user changes.
        /// </summary>
        public EnergyAnalysisOptionsDialog(IUnityContainer container)
        {
            InitializeComponent();
            _content = new Project_Setup_SubflowsheetSelection(container);
            border.Child = _content;
            (_content as IEditableObject).BeginEdit();
        }

        /// <summary>
        /// Setting DialogResult closes the modal window and keeps the edits made since BeginEdit.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// IsCancel makes this button close the dialog with a false result (Escape does the same),
        /// after the edit is rolled back here.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            (_content as IEditableObject).CancelEdit();
        }
    }
}
