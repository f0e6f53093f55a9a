// Stand-in for the model-manager form events (BelneLia.LanroVex.MMControls.CompositeEvents): Prism events carried by the shell's event aggregator.
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Events;

namespace BelneLia.LanroVex.MMControls.CompositeEvents
{
    public partial class UpdateDisplayEventArgs : EventArgs
    {
        public static new readonly UpdateDisplayEventArgs Empty = new UpdateDisplayEventArgs();
        public object Sender { get; set; }
    }

    public partial class UpdateDisplayEvent : CompositePresentationEvent<UpdateDisplayEventArgs> { }

    /// <summary>Asks the views of one form to refresh their display.</summary>
    public partial class ViewUpdateDisplayEvent : CompositePresentationEvent<UpdateDisplayEventArgs> { }

    public partial class CloseFormEventArgs : EventArgs
    {
        public bool? DialogResult { get; set; }
    }

    public partial class CloseFormEvent : CompositePresentationEvent<CloseFormEventArgs> { }

    public partial class StoreValueEventArgs : EventArgs { }

    public partial class StoreValueEvent : CompositePresentationEvent<StoreValueEventArgs> { }

    public partial class BatchSetCompletedEventArgs : EventArgs { }

    public partial class BatchSetCompletedEvent : CompositePresentationEvent<BatchSetCompletedEventArgs> { }

    public partial class UpdateAllEventArgs : EventArgs { }

    public partial class UpdateAllEvent : CompositePresentationEvent<UpdateAllEventArgs> { }

    public enum DisplayFormMode
    {
        Normal,
        AmsSettingsUtilityDlg
    }

    /// <summary>A request to show a form: by type or program id, with its parameters and size.</summary>
    public partial class DisplayFormEventArgs : EventArgs
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public IDictionary<string, object> Parameters { get { return _parameters; } }
        public Type FormType { get; set; }
        public string FormProgId { get; set; }
        public string ShortName { get; set; }
        public string[] CompleteDataPaths { get; set; }
        public double? PreferredWidth { get; set; }
        public double? PreferredHeight { get; set; }
        public ResizeMode ResizeMode { get; set; }
        public string HelpFile { get; set; }
        public int? HelpId { get; set; }
        public bool IsRunInModalMode { get; set; }
        public DisplayFormMode DisplayMode { get; set; }
    }

    public partial class DisplayFormEvent : CompositePresentationEvent<DisplayFormEventArgs> { }

    /// <summary>A prompt for one value; the handler sets DialogResult and, when confirmed, InputValue.</summary>
    public partial class GetUserInputEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public object InputValue { get; set; }
        public int InputMask { get; set; }
        public bool? DialogResult { get; set; }
    }

    public partial class GetUserInputEvent : CompositePresentationEvent<GetUserInputEventArgs> { }

    public partial class GoToNodeEventArgs : EventArgs
    {
        public string Path { get; set; }
    }

    public partial class GoToNodeEvent : CompositePresentationEvent<GoToNodeEventArgs> { }

    /// <summary>A message box a form asks for; the shell passes it on without reading it.</summary>
    public partial class ShowMessageBoxEventArgs : EventArgs { }

    public partial class ShowMessageBoxEvent : CompositePresentationEvent<ShowMessageBoxEventArgs> { }

    public partial class ShowMMMessageBoxEventArgs : ShowMessageBoxEventArgs { }

    public partial class ShowMMMessageBoxEvent : CompositePresentationEvent<ShowMMMessageBoxEventArgs> { }
}
