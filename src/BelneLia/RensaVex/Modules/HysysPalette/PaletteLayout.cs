/*
 * An XML-serializable model of a palette. PaletteLayout holds the Controls, Streams and Categories
 * lists, and a Separator element yields a Separator instance inside the same ButtonLayout list.
 * CreateFromResource takes the XML text from a resource string, and CreateFromXML deserializes it,
 * returning null for an empty resource or for any deserialization error. Numeric attributes pass
 * through string shadow properties that are parsed and written in the invariant culture. Tooltips
 * and category names are stored as resource keys that their getters resolve through
 * HysysPaletteResource.
 */
namespace BelneLia.RensaVex.Modules.HysysPalette
{
  using System;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.IO;
  using System.Xml.Serialization;

  public class PaletteLayout
  {
    /// <summary>
    /// The two XmlArrayItem entries let ButtonLayout and Separator elements appear mixed in one
    /// list, each read as its own type.
    /// </summary>
    [DefaultValue(null)]
    [XmlArrayItem(typeof(ButtonLayout)), XmlArrayItem(typeof(Separator))]
    public Collection<ButtonLayout> Controls { get; set; }

    [DefaultValue(null)]
    [XmlArrayItem(typeof(ButtonLayout)), XmlArrayItem(typeof(Separator))]
    public Collection<ButtonLayout> Streams { get; set; }

    [DefaultValue(null)]
    public Collection<Category> Categories { get; set; } 

    public PaletteLayout()
    {
    }

    public static PaletteLayout CreateFromResource(string key)
    {
      string resContents = Localization.Properties.Resources.ResourceManager.GetString(key);
      if (string.IsNullOrEmpty(resContents)) return null;
      return CreateFromXML(resContents);
    }

    /// <summary>
    /// A new serializer is made on each call, and every exception is swallowed, so callers only
    /// ever see a layout or null.
    /// </summary>
    public static PaletteLayout CreateFromXML(string xml)
    {
      System.Xml.Serialization.XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(typeof(PaletteLayout));
      try
      {
        var result = mySerializer.Deserialize(new StringReader(xml));
        if (null != result) return result as PaletteLayout;
      }
      catch (Exception)
      {
      }
      return null;
    }
  }

  public class Category
  {
    [DefaultValue(null)]
    [XmlAttribute(DataType = "string")]
    public string Name { get { return Localization.HysysPaletteResource.ResourceManager.GetString(_name, Localization.HysysPaletteResource.Culture); } set { _name = value; } }
    private string _name;

    [DefaultValue(null)]
    [XmlAttribute(DataType = "string")]
    public string ID { get; set; }

    [DefaultValue(null)]
    [XmlAttribute(DataType = "string")]
    public string ToolTip { get { return null == _toolTip ? null : Localization.HysysPaletteResource.ResourceManager.GetString(_toolTip, Localization.HysysPaletteResource.Culture); } set { _toolTip = value; } }
    private string _toolTip;

    [DefaultValue(null)]
    [XmlAttribute(DataType = "string")]
    public string Enable { get; set; }

    [DefaultValue(false)]
    [XmlAttribute(DataType = "boolean")]
    public bool EnableOnFalse { get; set; }

    [DefaultValue(null)]
    [XmlAttribute(DataType = "string")]
    public string Visible { get; set; }

    [DefaultValue(false)]
    [XmlAttribute(DataType = "boolean")]
    public bool VisibleOnFalse { get; set; }

    [DefaultValue(null)]
    [XmlArrayItem(typeof(ButtonLayout)), XmlArrayItem(typeof(Separator))]
    public Collection<ButtonLayout> Items { get { return _items; } set { _items = value; } }
    private Collection<ButtonLayout> _items;

    public Category()
    {
    }
  }

  public class ButtonLayout
  {
    [DefaultValue(null)]
    [XmlAttribute(DataType = "string")]
    public string Name { get; set; }

    [DefaultValue(null)]
    [XmlAttribute(DataType = "string")]
    public string ID { get; set; }

    [DefaultValue(null)]
    [XmlAttribute(DataType = "string")]
    public string Icon { get; set; }

    [DefaultValue(false)]
    [XmlAttribute(DataType = "boolean")]
    public bool ManagedIcon { get; set; }

    [DefaultValue(false)]
    [XmlAttribute(DataType = "boolean")]
    public bool ExtensionIcon { get; set; }

    [DefaultValue(null)]
    [XmlAttribute(DataType = "string")]
    public string Message { get; set; }

    [DefaultValue(null)]
    [XmlAttribute(DataType = "string")]
    public string Target { get; set; }

    [DefaultValue(null)]
    [XmlAttribute(DataType = "string")]
    public string Enable { get; set; }
    [DefaultValue(false)]
    [XmlAttribute(DataType = "boolean")]
    public bool EnableOnFalse { get; set; }

    /// <summary>
    /// A sticky layout is built as a PaletteGraphicsToggle by CreateFromLayout.
    /// </summary>
    [DefaultValue(false)]
    [XmlAttribute(DataType = "boolean")]
    public bool Sticky { get; set; }

    /// <summary>
    /// This object name is converted to the stuck number by ObjectTypeCode and is also used as the
    /// drag payload.
    /// </summary>
    [DefaultValue(null)]
    [XmlAttribute(DataType = "string")]
    public string StuckObject { get; set; }

    /// <summary>
    /// Only serialized through StuckValueXml.
    /// </summary>
    [DefaultValue(null)]
    [XmlIgnore]
    public double? StuckValue { get; set; }
    /// <summary>
    /// Maps the StuckValue attribute. The result of TryParse is ignored, so "1.5" gives 1.5 but an
    /// unparseable string such as "abc" stores 0. A missing attribute leaves StuckValue null.
    /// </summary>
    [DefaultValue(null)]
    [XmlAttribute(DataType = "string", AttributeName = "StuckValue")]
    public string StuckValueXml
    {
      get
      {
        if (!StuckValue.HasValue) return null;
        return Convert.ToString(StuckValue, System.Globalization.CultureInfo.InvariantCulture);
      }
      set
      {
        if (null != value)
        {
          double tmpValue;
          double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out tmpValue);
          StuckValue = tmpValue;
        }
      }
    }

    [DefaultValue(null)]
    [XmlAttribute(DataType = "string")]
    public string ReleasedObject { get; set; }

    [DefaultValue(null)]
    [XmlIgnore]
    public double? ReleasedValue { get; set; }
    /// <summary>
    /// Same pattern as StuckValueXml, for the ReleasedValue attribute.
    /// </summary>
    [DefaultValue(null)]
    [XmlAttribute(DataType = "string", AttributeName = "ReleasedValue")]
    public string ReleasedValueXml
    {
      get
      {
        if (!ReleasedValue.HasValue) return null;
        return Convert.ToString(ReleasedValue, System.Globalization.CultureInfo.InvariantCulture);
      }
      set
      {
        if (null != value)
        {
          double tmpValue;
          double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out tmpValue);
          ReleasedValue = tmpValue;
        }
      }
    }

    [DefaultValue(false)]
    [XmlAttribute(DataType = "boolean")]
    public bool SupportsDrag { get; set; }


    [DefaultValue(null)]
    [XmlAttribute(DataType = "string")]
    public string ToolTip { get { return null == _toolTip ? null : Localization.HysysPaletteResource.ResourceManager.GetString(_toolTip, Localization.HysysPaletteResource.Culture); } set { _toolTip = value; } }
    private string _toolTip;

    [DefaultValue(null)]
    [XmlIgnore]
    public double? Height { get; set; }
    /// <summary>
    /// Same parse pattern for the Height attribute. The button applies Height only when a value is
    /// set.
    /// </summary>
    [DefaultValue(null)]
    [XmlAttribute(DataType = "string", AttributeName = "Height")]
    public string HeightXml
    {
      get
      {
        if (!Height.HasValue) return null;
        return Convert.ToString(Height, System.Globalization.CultureInfo.InvariantCulture);
      }
      set
      {
        if (null != value)
        {
          double tmpValue;
          double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out tmpValue);
          Height = tmpValue;
        }
      }
    }

    [DefaultValue(null)]
    [XmlIgnore]
    public double? Width { get; set; }
    /// <summary>
    /// Same parse pattern for the Width attribute.
    /// </summary>
    [DefaultValue(null)]
    [XmlAttribute(DataType = "string", AttributeName = "Width")]
    public string WidthXml
    {
      get
      {
        if (!Width.HasValue) return null;
        return Convert.ToString(Width, System.Globalization.CultureInfo.InvariantCulture);
      }
      set
      {
        if (null != value)
        {
          double tmpValue;
          double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out tmpValue);
          Width = tmpValue;
        }
      }
    }

    /// <summary>
    /// Names the variable that drives visibility, and VisibleOnFalse inverts how its value is read.
    /// </summary>
    [DefaultValue(null)]
    [XmlAttribute(DataType = "string")]
    public string Visible { get; set; }

    [DefaultValue(false)]
    [XmlAttribute(DataType = "boolean")]
    public bool VisibleOnFalse { get; set; }

  }

  /// <summary>
  /// Marker type, read from a Separator element in a button list: CreateFromLayout checks for this
  /// exact type and creates a PaletteSeparator for it.
  /// </summary>
  public class Separator : ButtonLayout
  {
    public Separator()
    {
    }
  }
}
