// Stand-in for the engine's palette/controls helper (RensaVexUnmanagedWrapper.CControlsHelper): answers from what it was given; the fonts are those installed on the machine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RensaVexUnmanagedWrapper
{
    /// <summary>
    /// Maps object type names to the engine's type codes, display names, icons and linked objects.
    /// A type gets its code when it is first asked for; an unregistered name gets the neutral answer (null, IntPtr.Zero).
    /// </summary>
    public partial class CControlsHelper
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, int> _typeCodes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, string> _names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, string> _linked = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, IntPtr> _icons = new Dictionary<string, IntPtr>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The engine's type code for an object type name (numbered from 1 as the types are first asked for); 0 for none.</summary>
        public static int ObjectTypeCode(string typeName)
        {
            if (string.IsNullOrEmpty(typeName)) return 0;
            lock (_lock)
            {
                int code;
                if (!_typeCodes.TryGetValue(typeName, out code)) _typeCodes[typeName] = code = _typeCodes.Count + 1;
                return code;
            }
        }

        /// <summary>The object type name of a type code; null when no type has that code.</summary>
        public static string ObjectTypeOfCode(int code)
        {
            lock (_lock) { return _typeCodes.Where(pair => pair.Value == code).Select(pair => pair.Key).FirstOrDefault(); }
        }

        /// <summary>The display name of an object type; null when unknown.</summary>
        public static string NameFromObjectTypeCode(string typeName)
        {
            if (typeName == null) return null;
            lock (_lock) { string name; return _names.TryGetValue(typeName, out name) ? name : null; }
        }

        /// <summary>The object type an extension type links to; null when none.</summary>
        public static string LinkedObject(string typeName)
        {
            if (typeName == null) return null;
            lock (_lock) { string linked; return _linked.TryGetValue(typeName, out linked) ? linked : null; }
        }

        /// <summary>The icon handle of an icon resource; IntPtr.Zero when none.</summary>
        public static IntPtr IconHandleFromResource(string resource)
        {
            if (resource == null) return IntPtr.Zero;
            lock (_lock) { IntPtr handle; return _icons.TryGetValue(resource, out handle) ? handle : IntPtr.Zero; }
        }

        /// <summary>The fonts installed on the machine as one comma-separated list with a trailing comma ("" when none).</summary>
        public static string LocalizableFonts()
        {
            var text = new System.Text.StringBuilder();
            foreach (var font in System.Windows.Media.Fonts.SystemFontFamilies) text.Append(font.Source).Append(',');
            return text.ToString();
        }
    }
}
