/*
 * Holds the data for one palette entry, read from and written to XML attributes, along with
 * runtime-only state bound to variables, and two value converters for the palette's bindings.
 * Members marked XmlIgnore, such as IconImage, the variables, the tooltip text and the sizes, are
 * not serialized and are set by code.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

using System.Xml.Serialization;
using System.ComponentModel;


using BelneLia.RensaVex.Infrastructure;
using System.Windows;

namespace BelneLia.RensaVex.Modules.NewHysysPalette {
    public class PaletteOperationModel {
        /// <summary>
        /// Setting 255 here matches the DefaultValue attribute, so XmlSerializer omits the
        /// attribute for 255 when writing, and a missing attribute reads back as 255.
        /// </summary>
        public PaletteOperationModel() {
            this.DisplayPriority = 255;
        }

        #region Properties

        /// <summary>
        /// A property whose value equals its DefaultValue is left out when the model is written, so
        /// unset names, ids and flags add no attributes.
        /// </summary>
        [DefaultValue(null), XmlAttribute(DataType = "string")]
        public string Name { get; set; }

        [DefaultValue(null), XmlAttribute(DataType = "string")]
        public string ID { get; set; }

        [DefaultValue(null), XmlAttribute(DataType = "string")]
        public string Icon { get; set; }

        [XmlIgnore]
        public ImageSource IconImage { get; set; }

        [DefaultValue(false), XmlAttribute(DataType = "boolean")]
        public bool ManagedIcon { get; set; }

        [DefaultValue(false), XmlAttribute(DataType = "boolean")]
        public bool ExtensionIcon { get; set; }

        [DefaultValue(null), XmlAttribute(DataType = "string")]
        public string Message { get; set; }

        [DefaultValue(null), XmlAttribute(DataType = "string")]
        public string Target { get; set; }

        [DefaultValue(null), XmlAttribute(DataType = "string")]
        public string Enable { get; set; }

        [DefaultValue(false), XmlAttribute(DataType = "boolean")]
        public bool EnableOnFalse { get; set; }

        [DefaultValue(null), XmlAttribute(DataType = "string")]
        public string StuckObject { get; set; }

        [DefaultValue(null), XmlIgnore]
        public double? StuckValue { get; set; }

        [DefaultValue(null), XmlAttribute(DataType = "string")]
        public string ReleasedObject { get; set; }

        [DefaultValue(null), XmlIgnore]
        public double? ReleasedValue { get; set; }

        [DefaultValue(false), XmlAttribute(DataType = "boolean")]
        public bool SupportsDrag { get; set; }

        [DefaultValue(null), XmlIgnore]
        public string ToolTip { get; set; }

        [DefaultValue(null), XmlAttribute(DataType = "string")]
        public string ToolTipKey { get; set; }

        [DefaultValue(null), XmlIgnore]
        public double? Height { get; set; }

        [DefaultValue(null), XmlIgnore]
        public double? Width { get; set; }
        
        [DefaultValue(null), XmlAttribute(DataType = "string")]
        public string Visible { get; set; }

        [DefaultValue(false), XmlAttribute(DataType = "boolean")]
        public bool VisibleOnFalse { get; set; }

        [DefaultValue(""), XmlAttribute(DataType = "string")]
        public string Description { get; set; }

        [DefaultValue(""), XmlAttribute(DataType = "string")]
        public string CategoryFilters { get; set; }

        [DefaultValue(""), XmlAttribute(DataType = "string")]
        public string FlowsheetFilters { get; set; }
        
        [DefaultValue(""), XmlAttribute(DataType = "string")]
        public string SpecialControlType { get; set; }

        /// <summary>
        /// The unsignedByte type limits the attribute to 0 through 255 when read.
        /// </summary>
        [DefaultValue((byte)255), XmlAttribute(DataType = "unsignedByte")]
        public byte DisplayPriority { get; set; }

        [DefaultValue(false), XmlAttribute(DataType = "boolean")]
        public bool ExtensionObject { get; set; }

        #region IsSelectedObject/IsSelected

        /// <summary>
        /// If the palette button is a toggle button having thus two states - pressed/not pressed, the IsSelectedVariable
        /// represents the variable that can be bounded to the palette button's toggle state.
        /// </summary>
        [XmlIgnore]
        public HysysBooleanVariable IsSelectedVariable { get; set; }

        /// <summary>
        /// Represents the current toggle state of the palette button that is bounded to the specific variable.
        /// </summary>
        [XmlIgnore]
        public bool IsSelected {
            // True only when a variable is bound and its value is the boolean true; no variable, a
            // null or a non-boolean value gives false. Setting without a variable does nothing.
            get {
                return this.IsSelectedVariable != null && this.IsSelectedVariable.Value is bool && (bool)this.IsSelectedVariable.Value;
            }
            set {
                if (this.IsSelectedVariable != null) {
                    this.IsSelectedVariable.Value = value;
                }
            }
        }

        #endregion

        #region IsVisibleVariable/IsVisible

        /// <summary>
        /// Represents the variable that can be bounded to the palette button's visibility state.
        /// </summary>
        [XmlIgnore]
        public HysysBooleanVariable IsVisibleVariable { get; set; }

        /// <summary>
        /// Represents the current visibility state (true visible, false collapsed) of the palette button that is bounded
        /// to the specific variable.
        /// </summary>
        [XmlIgnore]
        public bool IsVisible {
            get {
                // Unlike IsSelected this defaults to visible: no variable, or a value that is not
                // a boolean, gives true, and only a stored false hides the button.
                return this.IsVisibleVariable == null || !(this.IsVisibleVariable.Value is bool) || (bool)this.IsVisibleVariable.Value;
            }
        }

        #endregion

        [XmlIgnore]
        public HysysMessageCommand MessageCommand { get; set; }

        #endregion
    }

	public class BooleanToBrushConverter : IValueConverter {
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Only the parameters "list" and "grid" can give yellow: true with "list" or false
			// with "grid" gives yellow, and every other case, including another parameter or none,
			// gives gray.
			string strParam = parameter as string;
            bool condition = false;
			if (strParam != null && ((strParam == "list") || (strParam == "grid")))
			{
				// With "list" or "grid" the bound value must be a boolean for this unboxing cast.
				bool boolVal = (bool) value;
				condition = (boolVal && strParam == "list" || !boolVal && strParam == "grid");
			}

			if (condition)
				return Brushes.Yellow;

			return Brushes.Gray;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Only one-way bindings are supported; converting back throws.
			throw new NotImplementedException();
		}

		#endregion
	}

	public class InverseBooleanToVisibilityConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)

		{
			// True collapses the element and false shows it; the value must be a boolean.
			return (bool)value ? Visibility.Collapsed : Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
