// Stand-in for the column analysis integration's host ribbon invoker and the simulator data provider (BelneLia.RensaVex.ColumnAnalysisIntegration.Contracts, BelneLia.ColumnAnalysis.UserInterfaces.CADataType) that the engine task queue calls.
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace BelneLia.RensaVex.ColumnAnalysisIntegration.Contracts
{
    /// <summary>What changed in the column analysis, so its ribbon and screens refresh.</summary>
    public enum enCAOptions
    {
        Solved,
        PlotReordering,
        SectionRenamed,
        SectionDeleted,
        SectionForgottenActive,
        HydraulicCosed,
    }

    /// <summary>Refreshes the column analysis ribbon of the host.</summary>
    public partial interface IHostColumnRibbonInvoker
    {
        void RefreshCACoponentWith(enCAOptions option, string optionName = null, string sectionName = null);
    }

    /// <summary>The host's column analysis ribbon invoker: refreshing the ribbon and opening plots are host work, no-ops here.</summary>
    public partial class HostColumnRibbonInvoker : IHostColumnRibbonInvoker
    {
        public void RefreshCACoponentWith(enCAOptions option, string optionName = null, string sectionName = null) { }

        /// <summary>Opens the hydraulic plots of a section.</summary>
        public void DoHydraulicPlots(string optionKey, string sectionKey) { }
    }
}

namespace BelneLia.ColumnAnalysis.UserInterfaces.CADataType
{
    /// <summary>Writes the column analysis data the simulator takes as XML: one element per object, one child per public property.</summary>
    public static partial class SimulatorCADataProvider
    {
        public static string CreateCADefaultValuesXML(CASectionDefaultValue defaultValues) { return ToXml(defaultValues); }

        public static string CreateCADefaultValuesXML(CAPackingDefault defaultValues) { return ToXml(defaultValues); }

        public static string CreateCASectionResultsXML(TraySectionResultData results) { return ToXml(results); }

        public static string CreateCAPackingSectionResultsXML(CAPackingSectionResults results) { return ToXml(results); }

        public static string CreateCASectionMsgXML(object allSectionMessages) { return ToXml(allSectionMessages); }

        public static string CreateCABalancedDCDataXML(CABalancedDCInputData inputData) { return ToXml(inputData); }

        private static string ToXml(object data)
        {
            return data == null ? string.Empty : ToElement(data.GetType().Name, data).ToString();
        }

        private static XElement ToElement(string name, object data)
        {
            XElement element = new XElement(name);
            System.Collections.IEnumerable items = data as System.Collections.IEnumerable;
            if (items != null && !(data is string))
            {
                foreach (object item in items)
                {
                    element.Add(item == null ? new XElement("Item") : ToElement("Item", item));
                }
                return element;
            }
            Type type = data.GetType();
            if (type.IsPrimitive || type.IsEnum || data is string || data is decimal)
            {
                element.Value = Convert.ToString(data, System.Globalization.CultureInfo.InvariantCulture);
                return element;
            }
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                object value = property.GetValue(data, null);
                element.Add(value == null ? new XElement(property.Name) : ToElement(property.Name, value));
            }
            return element;
        }
    }
}
