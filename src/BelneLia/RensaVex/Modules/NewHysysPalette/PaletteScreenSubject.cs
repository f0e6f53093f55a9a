using System.ComponentModel;
using System.Xml.Serialization;
using BelneLia.Visualisation.CommonShell;

namespace BelneLia.RensaVex.Modules.NewHysysPalette
{
    /// <summary>
    /// Node used by the Flowsheet Navigation (a.k.a Palette)
    /// containing the chain of node to be used by the PID navigation plugins to create
    /// a link.
    /// <remarks>Inherits from <see cref="ScreenSubject"/>.</remarks>
    /// </summary>
    public class PaletteScreenSubject : ScreenSubject
    {
        /// <summary>
        /// Gets or sets the owner key.
        /// </summary>
        /// <value>The owner key represent the chain of nodes assoicated
        /// to the palette node.</value>
        [DefaultValue(null)]
        public string OwnerKey { get; set; }

        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        /// <value>The configuration.</value>
        [DefaultValue(null)]
        public string Configuration { get; set; }

        /// <summary>
        /// Gets or sets the handle.
        /// </summary>
        /// <value>The handle.</value>
        [XmlIgnore]
        [DefaultValue(0L)]
        internal long Handle { get; set; }
    }
}
