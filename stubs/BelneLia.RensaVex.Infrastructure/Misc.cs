// Stand-in for smaller pieces of the engine's outside assembly (BelneLia.RensaVex.Infrastructure): interfaces the shell implements or resolves.
using System;
using BelneLia.Adb.Interfaces;
using BelneLia.AspenCxs;
using BelneLia.Visualisation.CommonShell;

namespace BelneLia.RensaVex.Infrastructure
{
    /// <summary>Shows the engine's dialogs; the shell's main window implements it.</summary>
    public partial interface IDialogManager
    {
        void ShowDialog(DriveDialogEventArgs args);
    }

    /// <summary>A dialog the engine asks the shell to show; the shell sets DialogResult when it closes.</summary>
    public partial class DriveDialogEventArgs : EventArgs
    {
        private readonly System.Collections.Generic.Dictionary<string, object> _formParameters = new System.Collections.Generic.Dictionary<string, object>();

        public IHysysDocument Doc { get; set; }
        public Type DialogType { get; set; }
        public string DialogName { get; set; }
        public string DialogTitle { get; set; }
        public double? PreferredWidth { get; set; }
        public double? PreferredHeight { get; set; }
        public System.Windows.ResizeMode ResizeMode { get; set; }
        public System.Collections.Generic.IDictionary<string, object> FormParameters { get { return _formParameters; } }
        public bool? DialogResult { get; set; }
    }

    /// <summary>A form that shows an engine viewable; the shell's form hosts implement it.</summary>
    public partial interface IHysysViewablePresenter
    {
        IHysysViewable Viewable { get; }
    }

    /// <summary>The flowsheet (PFD) screen.</summary>
    public partial interface IHysysPFDScreen
    {
        /// <summary>Called when the screen becomes (true) or stops being (false) the active one.</summary>
        void Reset(bool active);
    }

    /// <summary>A column-analysis screen presenter.</summary>
    public partial interface IColumnAnalysisPresenter
    {
        bool TryAttachColumnInternalsContextualRibbon(ScreenContentControl screen, IHysysViewable viewable);
        void UpdateActiveColumn(ScreenContentControl screen, IHysysViewable viewable);
    }

    /// <summary>An open case document of the shell; the shell's HysysDocument implements it.</summary>
    public partial interface IHysysDocument
    {
        ProblemModes ActiveMode { get; set; }
        CxsCase Case { get; }
        string CaseFilePath { get; set; }
        IAdbTop AspenDataShare { get; }
        bool? IsDynamicMode { get; }
        bool IsEnergyAnalyzerInit { get; set; }
        bool InEquipmentAnalysis { get; set; }
        bool IsSafetyAnalysisInitialized { get; set; }
        void InitializeSafetyEnvironment();
        void EnterSafetyEnvironment();
        bool IsSolverPending();
        string[] GetSelectedObjects();
        string GetXMLContent4ACE();
        bool SaveXMLContent4ACE(string content);
    }

    /// <summary>The shell's application object; the shell's HysysApplication implements it.</summary>
    public partial interface IHysysApplication
    {
        IHysysDocument ActiveDocument { get; }
        event EventHandler ActiveDocumentChanged;
    }
}
