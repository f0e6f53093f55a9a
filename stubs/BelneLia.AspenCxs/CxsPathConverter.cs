// Stand-in for the AspenCxs path and value helpers (BelneLia.AspenCxs): dotted data paths and conversions of answered values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace BelneLia.AspenCxs
{
    public static partial class CxsPath
    {
        public static string LeafId(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            int dot = path.LastIndexOf('.');
            return dot < 0 ? path : path.Substring(dot + 1);
        }

        public static string CombinePaths(string path, string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath))
                return path;
            if (string.IsNullOrEmpty(path))
                return relativePath;
            return path + "." + relativePath;
        }

        public static string CombinePathAndId(string path, string id)
        {
            return CombinePaths(path, id);
        }
    }

    public static partial class CxsConverter
    {
        /// <summary>The value as invariant text; "" for null.</summary>
        public static string ValueToString(object value)
        {
            if (value == null)
                return string.Empty;
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static string[] ValueToStringArray(object value)
        {
            if (value == null)
                return new string[0];
            string[] strings = value as string[];
            if (strings != null)
                return strings;
            if (value is string)
                return new[] { (string)value };
            IEnumerable items = value as IEnumerable;
            if (items == null)
                return new[] { ValueToString(value) };
            List<string> list = new List<string>();
            foreach (object item in items)
                list.Add(ValueToString(item));
            return list.ToArray();
        }

        public static double? ValueToDouble(object value)
        {
            if (value == null)
                return null;
            double result;
            if (value is IConvertible && !(value is string))
            {
                try { return Convert.ToDouble(value, CultureInfo.InvariantCulture); } catch (Exception) { return null; }
            }
            return double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : (double?)null;
        }

        public static int? ValueToInt32(object value)
        {
            if (value == null)
                return null;
            int result;
            if (value is IConvertible && !(value is string))
            {
                try { return Convert.ToInt32(value, CultureInfo.InvariantCulture); } catch (Exception) { return null; }
            }
            return int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : (int?)null;
        }

        public static bool? ValueToBoolean(object value)
        {
            if (value == null)
                return null;
            if (value is bool)
                return (bool)value;
            bool result;
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (bool.TryParse(text, out result))
                return result;
            int? number = ValueToInt32(value);
            return number.HasValue ? number.Value != 0 : (bool?)null;
        }
    }

    public static partial class CxsValueExtensions
    {
        /// <summary>The value as text, as CxsConverter.ValueToString gives it.</summary>
        public static string ValueToString(this object value)
        {
            return CxsConverter.ValueToString(value);
        }
    }
}
