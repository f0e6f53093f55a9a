// Stand-in for the engine's message commands (BelneLia.RensaVex.Infrastructure): a command that sends a message to the engine, enabled by an engine flag.
using System;
using System.Windows.Input;
using Unity;

namespace BelneLia.RensaVex.Infrastructure
{
    /// <summary>
    /// Sends a message to an engine object (the object's handle plus a sub-moniker). With an
    /// EnabledMoniker the command can run while that engine flag is true (false with EnableOnFalse).
    /// </summary>
    public partial class HysysMessageCommand : ICommand
    {
        public HysysMessageCommand(IUnityContainer container, long handle, string moniker, string message, string parameter)
        {
            Handle = handle;
            Moniker = moniker ?? string.Empty;
            Message = message ?? string.Empty;
            Parameter = parameter ?? string.Empty;
        }

        public long Handle { get; set; }
        public string Moniker { get; private set; }
        public string Message { get; private set; }
        public string Parameter { get; private set; }
        public string EnabledMoniker { get; set; }
        public bool EnableOnFalse { get; set; }
        /// <summary>Set where the shell's current environment does not allow the command: it cannot run.</summary>
        public bool IsDisabledInEnvironment { get; set; }
        /// <summary>Set for a command of a hydraulics flowsheet, where combining into a sub-flowsheet does not apply: it cannot run.</summary>
        public bool IsHydraulicsSheet { get; set; }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected string TargetPath
        {
            get { return HysysEngineStore.Shared.PathOf(Handle) ?? string.Empty; }
        }

        public virtual bool CanExecute(object parameter)
        {
            if (IsDisabledInEnvironment || IsHydraulicsSheet) return false;
            if (string.IsNullOrEmpty(EnabledMoniker)) return true;
            bool flag = HysysEngineStore.Shared.GetValue(HysysEngineStore.Combine(TargetPath, EnabledMoniker)) != 0;
            return EnableOnFalse ? !flag : flag;
        }

        public virtual void Execute(object parameter)
        {
            string text = string.IsNullOrEmpty(Parameter) ? Message : Message + " " + Parameter;
            new HysysViewable(HysysEngineStore.Shared, TargetPath).SendMessage(Moniker, text);
        }
    }

    /// <summary>Sends a message with the command's parameter (as text) appended.</summary>
    public partial class HysysStringParamMessageCommand : HysysMessageCommand
    {
        public HysysStringParamMessageCommand(IUnityContainer container, long handle, string moniker, string message, string parameter)
            : base(container, handle, moniker, message, parameter) { }

        public override void Execute(object parameter)
        {
            string text = Message;
            if (!string.IsNullOrEmpty(Parameter)) text += " " + Parameter;
            if (parameter != null) text += " " + Convert.ToString(parameter, System.Globalization.CultureInfo.InvariantCulture);
            new HysysViewable(HysysEngineStore.Shared, TargetPath).SendMessage(Moniker, text);
        }
    }

    /// <summary>Sends a message to the session (a moniker from the root, e.g. "Document.0:ViewEqns").</summary>
    public partial class HysysSessionMessageCommand : HysysMessageCommand
    {
        public HysysSessionMessageCommand(IUnityContainer container, string message)
            : base(container, 0L, string.Empty, message, string.Empty) { }

        public override bool CanExecute(object parameter)
        {
            if (string.IsNullOrEmpty(EnabledMoniker)) return true;
            bool flag = HysysEngineStore.Shared.GetValue(HysysEngineStore.Combine(string.Empty, EnabledMoniker)) != 0;
            return EnableOnFalse ? !flag : flag;
        }

        public override void Execute(object parameter)
        {
            HysysEngineStore.Shared.ReceiveMessage(Message);
        }
    }
}
