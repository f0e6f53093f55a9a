using System.ComponentModel;
using System.Xml.Serialization;
using BelneLia.Visualisation.CommonShell;

namespace BelneLia.RensaVex.Modules.HysysPalette
{
	/// <summary>
	/// Subject of the palette screen of a flowsheet (the older palette, used for every flowsheet
	/// type but "Flowsheet"): the flowsheet it adds to and the palette layout it shows.
	/// <remarks>Inherits from <see cref="ScreenSubject"/>.</remarks>
	/// </summary>
	public class PaletteScreenSubject : ScreenSubject
	{
		/// <summary>
		/// Gets or sets the owner key: the path of the flowsheet ("Flowsheet Main").
		/// </summary>
		[DefaultValue(null)]
		public string OwnerKey { get; set; }

		/// <summary>
		/// Gets or sets the configuration: the name of the palette layout resource ("Type_xml").
		/// </summary>
		[DefaultValue(null)]
		public string Configuration { get; set; }

		/// <summary>
		/// Gets or sets the handle of the flowsheet; 0 when it is to be found from OwnerKey.
		/// </summary>
		[XmlIgnore]
		[DefaultValue(0L)]
		internal long Handle { get; set; }
	}
}
