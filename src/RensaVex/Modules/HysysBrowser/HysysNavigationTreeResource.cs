using System.Resources;

namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Localised names of the built-in navigator nodes (HysysNavigationTreeResource.resx), keyed by
	/// the node text without spaces and hyphens. A name that is not there gives null, and the node
	/// keeps its own text.
	/// </summary>
	internal static class HysysNavigationTreeResource
	{
		private static ResourceManager _resourceManager;

		public static ResourceManager ResourceManager
		{
			get
			{
				if (_resourceManager == null)
				{
					_resourceManager = new ResourceManager(typeof(HysysNavigationTreeResource));
				}
				return _resourceManager;
			}
		}
	}
}
