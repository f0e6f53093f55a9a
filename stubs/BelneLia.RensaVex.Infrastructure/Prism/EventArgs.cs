// Stand-in for the engine's event arguments (BelneLia.RensaVex.Infrastructure.Events): plain carriers of what the publisher puts in for the subscribers to read.
using System;
using System.Collections.Generic;

namespace BelneLia.RensaVex.Infrastructure.Events
{
    /// <summary>A hint to the views ("StatusChanged", "Selection", "ICSG"...), with who sent it.</summary>
    public partial class UpdateUIEventArgs : EventArgs
    {
        public string Hint { get; set; }
        public object Sender { get; set; }
    }

    /// <summary>What the engine's object events carry: the object's type, its name and extra data.</summary>
    public abstract partial class HysysObjectEventArgs : EventArgs
    {
        protected HysysObjectEventArgs(string objectType, string name, object data)
        {
            ObjectType = objectType;
            Name = name;
            Data = data;
        }

        public string ObjectType { get; set; }
        public string Name { get; set; }
        public object Data { get; set; }
        /// <summary>The engine handle of the object, when the publisher knows it.</summary>
        public long? Handle { get; set; }
    }

    public partial class ObjectDeleteEventArgs : HysysObjectEventArgs
    {
        public ObjectDeleteEventArgs(string objectType, string name, object data) : base(objectType, name, data) { }
    }

    public partial class ObjectAddEventArgs : HysysObjectEventArgs
    {
        public ObjectAddEventArgs(string objectType, string name, object data) : base(objectType, name, data) { }
    }

    /// <summary>An object changed; Viewable is the object when the publisher has it.</summary>
    public partial class ObjectChangeEventArgs : HysysObjectEventArgs
    {
        public ObjectChangeEventArgs(string objectType, string name, object data) : base(objectType, name, data) { }

        public IHysysViewable Viewable { get; set; }
    }

    /// <summary>An object was renamed from OldName to NewName (Name is the new name).</summary>
    public partial class ObjectRenameEventArgs : HysysObjectEventArgs
    {
        public ObjectRenameEventArgs(string objectType, string oldName, string newName, object data)
            : base(objectType, newName, data)
        {
            OldName = oldName;
            NewName = newName;
        }

        public string OldName { get; set; }
        public string NewName { get; set; }
    }

    /// <summary>The calculation method of an object changed; Handle is the object (its type and name, which no subscriber reads, are not kept).</summary>
    public partial class MethodChangedEventArgs : EventArgs
    {
        public MethodChangedEventArgs(string objectType, string name)
        {
        }

        public long? Handle { get; set; }
    }

    /// <summary>An event about an object, named by its path (its type and name, which no subscriber reads, are not kept).</summary>
    public abstract partial class ObjectPathEventArgs : EventArgs
    {
        protected ObjectPathEventArgs(string objectType, string name, string path)
        {
            Path = path;
        }

        public string Path { get; set; }
    }

    /// <summary>A view of an object (a flowsheet) changed; Path names it.</summary>
    public partial class ViewChangedEventArgs : ObjectPathEventArgs
    {
        public ViewChangedEventArgs(string objectType, string name, string path) : base(objectType, name, path) { }
    }

    /// <summary>The solver finished; Path names what was solved.</summary>
    public partial class SolveCompleteEventArgs : ObjectPathEventArgs
    {
        public SolveCompleteEventArgs(string objectType, string name, string path) : base(objectType, name, path) { }
    }

    /// <summary>The solver's status text changed.</summary>
    public partial class SolverUpdateEventArgs : EventArgs
    {
        public SolverUpdateEventArgs(string status) { Status = status; }

        public string Status { get; set; }
    }

    /// <summary>The unit set in use changed.</summary>
    public partial class SelectedUnitsChangedEventArgs : EventArgs
    {
        public SelectedUnitsChangedEventArgs(string oldUnitSet, string newUnitSet)
        {
            OldUnitSet = oldUnitSet;
            NewUnitSet = newUnitSet;
        }

        public string OldUnitSet { get; set; }
        public string NewUnitSet { get; set; }
    }

    /// <summary>The engine's configuration (preferences) changed.</summary>
    public partial class ConfigurationChangedEventArg : EventArgs { }

    /// <summary>A navigator filter changed for one navigation group (no subscriber reads which, so it is not kept).</summary>
    public partial class ViewFilterChangedEventArgs : EventArgs
    {
        public ViewFilterChangedEventArgs(string navigationGroupKey, ViewsFilterOption oldOption, ViewsFilterOption newOption)
        {
        }
    }

    /// <summary>Asks the navigator of a group to go to a node path.</summary>
    public partial class NavigateToEventArgs : EventArgs
    {
        public string Path { get; set; }
        public string Group { get; set; }
    }

    /// <summary>The shell's active document changed; CaseFilePath is the new active case's file.</summary>
    public partial class ActiveDocumentChangedEventArgs : EventArgs
    {
        public ActiveDocumentChangedEventArgs(string caseFilePath) { CaseFilePath = caseFilePath; }

        public string CaseFilePath { get; set; }
    }

    /// <summary>Asks for the help topic with this id.</summary>
    public partial class ShowHelpEventArgs : EventArgs
    {
        public int Topic { get; set; }
    }

    /// <summary>
    /// A request to show a form: the key that names the screen, the form's program id or type,
    /// its header and its parameters (the dictionary given, kept as it is).
    /// </summary>
    public partial class ShowFormEventArgs : EventArgs
    {
        public ShowFormEventArgs() : this(null) { }

        public ShowFormEventArgs(IDictionary<string, object> parameters)
        {
            Parameters = parameters ?? new Dictionary<string, object>();
        }

        public IDictionary<string, object> Parameters { get; private set; }
        public string FormKey { get; set; }
        public string FormProgId { get; set; }
        public Type FormType { get; set; }
        public string Header { get; set; }
        public bool? ResultsOnly { get; set; }
    }

    /// <summary>The document's environment (mode) changed.</summary>
    public partial class ActiveModeChangedEventArg : EventArgs
    {
        public ProblemModes NewMode { get; set; }
    }

    /// <summary>The engine session is ending.</summary>
    public partial class SessionEndEventArgs : EventArgs { }
}
