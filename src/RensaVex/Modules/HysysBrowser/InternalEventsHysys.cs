using System;
using BelneLia.Visualisation.CommonShell;

namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Event args used to request activate node/show hidden node event
	/// </summary>
	public class ShowHiddenNodeEventArgs : EventArgs
	{
		/// <summary>
		/// Node path to activate
		/// </summary>
		public string Path { get; set; }

        /// <summary>
        /// constructs a ShowHiddenNodeEventArgs
        /// </summary>
        public ShowHiddenNodeEventArgs()
        { }


        /// <summary>
        /// constructs a ShowHiddenNodeEventArgs
        /// </summary>
        /// <param name="strPath">Path of node to select</param>
        public ShowHiddenNodeEventArgs(string strPath)
        {
            Path = strPath;
        }
	}

	/// <summary>
	/// Event for requesting unhide of a branch in the browser
	/// </summary>
	public class ShowHiddenNodeEvent : RoutedCompositePresentationEvent<ShowHiddenNodeEventArgs>
	{ }
}
