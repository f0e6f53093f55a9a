using System.ComponentModel;
using System.Xml.Serialization;

namespace BelneLia.RensaVex.Modules.NewHysysPalette
{
    /// <summary>
    /// Generic Filter information to inherit from
    /// </summary>
    public class GenericFilter
    { 
        public GenericFilter()
        {
            FilterName = "All";
        }
        
        /// <summary>
        /// The second argument is not stored anywhere.
        /// </summary>
        public GenericFilter(string name, int val)
        {
            FilterName = name;
        }
    
        /// <summary>
        /// Gets or sets default available filters, these are defined
        /// in the engineering.hysys files
        /// </summary>
        [DefaultValue(null)]
        [XmlAttribute(DataType = "string")]
        public string FilterName { get; set; }
        
       
        
    }
    
    /// <summary>
    /// Available flowsheet types filters information
    /// </summary>
    public class FlowsheetTypesFilter : GenericFilter
    {
        /// <summary>
        /// The DefaultValue of null differs from the initializer "All", so the serializer always
        /// writes this attribute unless it is set to null.
        /// </summary>
        [DefaultValue(null)] 
        [XmlAttribute(DataType = "string")]
        public string DefaultCategory = "All";
    
        public FlowsheetTypesFilter() { }
    }
    
        /// <summary>
    /// Available Category types filters information
    /// </summary>
    public class CategoryFilter : GenericFilter
    {
        /// <summary>
        /// With DefaultValue null and an initial empty string, an unset key is still written out as
        /// an empty attribute.
        /// </summary>
        [DefaultValue(null)] 
        [XmlAttribute(DataType = "string")] 
        public string LocalizationKey = "";
    
        /// <summary>
        /// 255 matches the constructor's value, so an unset priority is left out of the XML and
        /// restored as 255 on read.
        /// </summary>
        [DefaultValue((byte)255)]
        [XmlAttribute(DataType = "unsignedByte")]
        public byte Priority{get;set;}
        
        public CategoryFilter() { Priority = 255;}
        
    }
}
