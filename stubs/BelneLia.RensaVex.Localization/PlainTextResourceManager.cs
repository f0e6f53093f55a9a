// Stand-in for the resource lookup of BelneLia.RensaVex.Localization: answers a name with the text of the same name.
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace BelneLia.RensaVex.Localization
{
    /// <summary>
    /// Looks a name up among the static string properties of one resource class.
    /// A name the class does not have gives null, as a missing resource does.
    /// </summary>
    internal partial class PlainTextResourceManager : ResourceManager
    {
        private readonly Type _texts;

        public PlainTextResourceManager(Type texts)
        {
            _texts = texts;
        }

        public override string GetString(string name, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            PropertyInfo property = _texts.GetProperty(name, BindingFlags.Public | BindingFlags.Static);
            return property == null ? null : property.GetValue(null, null) as string;
        }
    }
}
