// Stand-in for the texts of BelneLia.RensaVex.Localization (HysysPaletteResource): a plain reading of each name the shell reads.
using System.Globalization;
using System.Resources;

namespace BelneLia.RensaVex.Localization
{
    public static partial class HysysPaletteResource
    {
        private static readonly ResourceManager _resourceManager = new BelneLia.RensaVex.Localization.PlainTextResourceManager(typeof(HysysPaletteResource));
        /// <summary>Looks up the texts below by name; a name that is not here gives null.</summary>
        public static ResourceManager ResourceManager { get { return _resourceManager; } }
        public static CultureInfo Culture { get; set; }

    }
}
