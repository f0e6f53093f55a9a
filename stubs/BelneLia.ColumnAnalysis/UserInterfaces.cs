// Stand-in for the column analysis user interfaces (BelneLia.ColumnAnalysis.UserInterfaces.*): the analyzer model contract, the section data types, the result and message events and the template dialogs.
using System;
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Events;
using Unity;

namespace BelneLia.ColumnAnalysis.UserInterfaces.CADataType
{
    /// <summary>The default values of a tray section.</summary>
    public partial class CASectionDefaultValue
    {
    }

    /// <summary>The default values of a packed section.</summary>
    public partial class CAPackingDefault
    {
    }

    /// <summary>The input of a balanced downcomer calculation.</summary>
    public partial class CABalancedDCInputData
    {
    }

    /// <summary>The results of a tray section.</summary>
    public partial class TraySectionResultData
    {
    }

    /// <summary>The results of a packed section.</summary>
    public partial class CAPackingSectionResults
    {
    }
}

namespace BelneLia.ColumnAnalysis.UserInterfaces.Contracts
{
    using BelneLia.ColumnAnalysis.UserInterfaces.CADataType;

    /// <summary>The column analyzer: section defaults, runs and the state of each section.</summary>
    public partial interface IColumnAnalyzerModel
    {
        CASectionDefaultValue GetDefault(string optionKey, string section, bool reset);

        CAPackingDefault GetPackingDefaut(string optionKey, string section);

        void Run(string optionKey, string sectionKey, bool wait);

        CABalancedDCInputData GetBalancedDCInputData(string optionKey, string sectionKey);

        bool IsColumnInternalComplete(string optionKey, string sectionKey);

        void UpdateCAModelWhenDocumentClosed(string caseFilePath);
    }

    /// <summary>Attaches help topics to the column analysis windows.</summary>
    public partial interface ICAHelp
    {
        void SetHelpId(DependencyObject element, int helpId);
    }
}

namespace BelneLia.ColumnAnalysis.UserInterfaces.Message
{
    /// <summary>Carries the results of one section.</summary>
    public partial class CAResultUpdateEventArgs : EventArgs
    {
        public object CAResultData { get; set; }

        public string ConfigOptionKey { get; set; }

        public string SectionKey { get; set; }
    }

    /// <summary>The results of a section were updated.</summary>
    public partial class CAResultUpdateEvent : CompositePresentationEvent<CAResultUpdateEventArgs>
    {
    }

    /// <summary>Carries the messages of one section.</summary>
    public partial class CAMessageEventArgs : EventArgs
    {
        public object AllSectionMessages { get; set; }

        public string OptionKey { get; set; }

        public string SectionKey { get; set; }
    }

    /// <summary>The messages of a section were updated.</summary>
    public partial class CAMessageEvent : CompositePresentationEvent<CAMessageEventArgs>
    {
    }
}

namespace BelneLia.ColumnAnalysis.UserInterfaces.Template
{
    /// <summary>Exports the chosen sections of a column option to a template; the template file and its editor are the product's, not part of this build.</summary>
    public partial class ExportTemplateDialog : Window
    {
        public ExportTemplateDialog(IUnityContainer container, string optionKey, string version, string selectedSections)
        {
        }
    }

    /// <summary>Imports a template into the chosen sections of a column option; the template file and its editor are the product's, not part of this build.</summary>
    public partial class ImportTemplateDialog : Window
    {
        public ImportTemplateDialog(IUnityContainer container, string optionKey, string version, string selectedSections)
        {
        }
    }
}
