// Stand-in for the engine's help context (BelneLia.RensaVex.Infrastructure): the object and view that help is asked for, and the topic id, kept as given.
namespace BelneLia.RensaVex.Infrastructure
{
    /// <summary>The help context of the screen in use: which object and view, and the help topic for them.</summary>
    public partial interface IHysysHelpManager
    {
        /// <summary>The help topic for the current context; 0 when there is none.</summary>
        int ID { get; }
        string ObjectName { get; set; }
        string ViewName { get; set; }
        string View { get; set; }
        /// <summary>Forgets the current context.</summary>
        void Reset();
        void EnableHelpLinkEditor();
        void ShowHelpLinkEditor();
    }

    /// <summary>
    /// Keeps the help context it is given. The engine's map from object and view to a topic is not
    /// part of the stand-in: the topic is the one set with ID (0 after Reset).
    /// </summary>
    public partial class HysysHelpManager : IHysysHelpManager
    {
        public int ID { get; set; }
        public string ObjectName { get; set; }
        public string ViewName { get; set; }
        public string View { get; set; }

        public void Reset()
        {
            ID = 0;
            ObjectName = null;
            ViewName = null;
            View = null;
        }

        public void EnableHelpLinkEditor() { }

        /// <summary>The editor is a window of the host program: nothing to show here.</summary>
        public void ShowHelpLinkEditor() { }
    }

    /// <summary>A palette control whose command reads engine state; the palette asks it to read again.</summary>
    public partial interface IHysysCommandContainer
    {
        void RefreshCommand();
    }

    /// <summary>The engine's environments, as EnterEnvironment passes them on.</summary>
    public enum HysEnvironmentId
    {
    }
}
