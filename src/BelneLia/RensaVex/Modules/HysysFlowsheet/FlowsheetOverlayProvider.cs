/*
 * Gives overlay clients the geometry of one HYSYS flowsheet control. Block handles come from the
 * current case as an XML list of unit-operation handles, and each handle's tagged name is read
 * through viewables built from the container; template operations take their name from their inner
 * flowsheet instead. GetLocationInfo asks an EDRActivationHelper for each handle's rectangle on
 * the flowsheet named by the control's path, keyed by the handle as a string, and
 * GetBlocksLocationInfo filters that result by key. The remaining members pass on the control's
 * overlay canvas, its desired size and the active pane bounds.
 */
using BelneLia.RensaVex.Infrastructure;
using BelneLia.Engineering.FlowsheetOverlay;
using RensaVexUnmanagedWrapper;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace BelneLia.RensaVex.Modules.HysysFlowsheet
{
    public class FlowsheetOverlayProvider : IFlowsheetOverlay
    {
        private IUnityContainer _container;
        private HysysPfdControl _pfd;

        public FlowsheetOverlayProvider(IUnityContainer container, HysysPfdControl pfd)
        {
            _container = container;
            _pfd = pfd;
        }

        /// <summary>
        /// Returns null when the session cannot be resolved, an empty list when the session reports
        /// no handles, and otherwise one handle per child of the XML root; each child's inner text
        /// must parse as a 64-bit integer or Convert throws.
        /// </summary>
        private List<long> GetBlockHandles()
        {
            List<long> handles = new List<long>();

            IHysysAppSession session;
            try
            {
                session = _container.Resolve<IHysysAppSession>();
            }
            catch (Exception)
            {
                return null;
            }

            string UNITOPOBJECT = "UnitOpObject";
            string handlesXmlStr = session.CurrentCaseObjHandlesOfType(UNITOPOBJECT);
            if (!String.IsNullOrEmpty(handlesXmlStr))
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(handlesXmlStr);

                foreach (XmlNode node in doc.FirstChild.ChildNodes)
                {
                    handles.Add(Convert.ToInt64(node.InnerXml));
                }
            }
            return handles;
        }

        /// <summary>
        /// Returns null if the viewable creator cannot be resolved; otherwise the names come in the
        /// same order as the handles given.
        /// </summary>
        private List<string> GetBlockNames(List<long> handles)
        {
            List<string> names = new List<string>();

            IHysysViewableCreator viewableCreator;
            try
            {
                viewableCreator = _container.Resolve<IHysysViewableCreator>();
            }
            catch (Exception)
            {
                return null;
            }

            foreach (long handle in handles)
            {
                IHysysViewable viewable = viewableCreator.GetViewableFromHandle(handle);

                // Templates hold their name on the sub-flowsheet reached through the "FlowSht.1"
                // moniker, so for them it is read there instead of on the operation itself.
                string interName = viewable.GetTextValue("InternalTypeName");

                // Enhancement for template unit operation
                if (interName == "TemplateBaseOpObject" || interName == "TemplateOpObject")
                {
                    IHysysViewable eo = viewableCreator.GetViewableFromMoniker(viewable, "FlowSht.1");
                    names.Add(eo.GetTextValue("TaggedNameForCase"));
                }
                else
                {
                    names.Add(viewable.GetTextValue("TaggedNameForCase"));
                }
            }
            return names;
        }

        /// <summary>
        /// Null when built without a control; otherwise the canvas hosted by the control's overlay
        /// container.
        /// </summary>
        public Canvas GetOverlay()
        {
            if (_pfd == null)
            {
                return null;
            }

            return _pfd.overlay_container.Child;
        }

        /// <summary>
        /// Returns null when the handles could not be obtained. Handles for which the helper
        /// returns no location are left out, and the result is sorted by the handle's string form.
        /// </summary>
        public IDictionary<string, IOverlayLocationInfo> GetLocationInfo()
        {
            SortedList<string, IOverlayLocationInfo> list = new SortedList<string, IOverlayLocationInfo>();
            List<long> handles = GetBlockHandles();

            EDRActivationHelper helper = new EDRActivationHelper();
            XmlDocument doc = new XmlDocument();
            // The helper gets the flowsheet name without the "Flowsheet " prefix, the same name
            // the manager uses to find this control.
            string blockName = _pfd.flowsheetPath;
            string flow = "Flowsheet ";
            if (_pfd.flowsheetPath.StartsWith(flow))
            {
                blockName = blockName.Substring(flow.Length);
            }

            if (handles != null)
            {
                for (int i = 0; i < handles.Count; i++)
                {
                    string locXmlStr = helper.GetExchangerLocation(handles[i], blockName);
                    if (!String.IsNullOrEmpty(locXmlStr))
                    {
                        // One document is reused for every handle; LoadXml replaces its previous
                        // content each time.
                        doc.LoadXml(locXmlStr);

                        XmlNode rectNode = doc.FirstChild;
                        double x = Convert.ToDouble(rectNode.ChildNodes[0].InnerXml, CultureInfo.InvariantCulture);
                        double y = Convert.ToDouble(rectNode.ChildNodes[1].InnerXml, CultureInfo.InvariantCulture);
                        double width = Convert.ToDouble(rectNode.ChildNodes[2].InnerXml, CultureInfo.InvariantCulture);
                        double height = Convert.ToDouble(rectNode.ChildNodes[3].InnerXml, CultureInfo.InvariantCulture);

                        // The reported y is taken as the bottom edge: with y 200 and height 50 the
                        // rectangle spans 150 to 200.
                        list.Add(handles[i].ToString(), new ExchangerLocationInfoProvider(new Rect(x, y - height, width, height)));
                    }
                }
                return list;
            }
            return null;
        }

        /// <summary>
        /// Keys in blockNames must be handle strings as produced by GetLocationInfo, not tagged
        /// names; MapBlockNamesToHandles gives that conversion. Requested keys with no location are
        /// simply absent from the result.
        /// </summary>
        public IDictionary<string, IOverlayLocationInfo> GetBlocksLocationInfo(List<string> blockNames)
        {
            IDictionary<string, IOverlayLocationInfo> rawInfo = GetLocationInfo();
            IDictionary<string, IOverlayLocationInfo> blockLocationInfos = new Dictionary<string, IOverlayLocationInfo>();

            foreach (KeyValuePair<string, IOverlayLocationInfo> pair in rawInfo)
            {
                if (blockNames.Contains(pair.Key))
                {
                    blockLocationInfos.Add(pair);
                }
            }
            return blockLocationInfos;
        }

        /// <summary>
        /// For each requested name the handles are scanned in order, and the first whose tagged
        /// name matches exactly is stored as a string; names with no match are left out. Each name
        /// costs one viewable lookup per handle until a match.
        /// </summary>
        public IDictionary<string, string> MapBlockNamesToHandles(List<string> blockNames)
        {
            List<long> handles = GetBlockHandles();

            IDictionary<string, string> map = new Dictionary<string, string>();

            IHysysViewableCreator viewableCreator = _container.Resolve<IHysysViewableCreator>();

            foreach (string name in blockNames)
            {
                foreach (long handle in handles)
                {
                    IHysysViewable viewable = viewableCreator.GetViewableFromHandle(handle);

                    string interName = viewable.GetTextValue("InternalTypeName");

                    string taggedName;
                    // Enhancement for template unit operation
                    if (interName == "TemplateBaseOpObject" || interName == "TemplateOpObject")
                    {
                        IHysysViewable eo = viewableCreator.GetViewableFromMoniker(viewable, "FlowSht.1");
                        taggedName = eo.GetTextValue("TaggedNameForCase");
                    }
                    else
                    {
                        taggedName = viewable.GetTextValue("TaggedNameForCase");
                    }

                    if (taggedName == name)
                    {
                        map.Add(name, handle.ToString());
                        // Stops at the first match so a name maps to one handle; a name repeated
                        // in blockNames would make Add throw.
                        break;
                    }
                }
            }
            return map;
        }

        public Size GetFlowsheetDesiredSize()
        {
            // WPF's measured size, which stays zero until the control has been measured.
            return _pfd.DesiredSize;
        }

        /// <summary>
        /// Reads the same four-value XML as GetLocationInfo, but uses the y value as the top edge
        /// unchanged; returns Rect.Empty when the helper gives nothing.
        /// </summary>
        public Rect GetActivePaneBounds()
        {
            EDRActivationHelper helper = new EDRActivationHelper();
            XmlDocument doc = new XmlDocument();

            string rectXmlStr = helper.GetActivePaneBounds();

            if (!String.IsNullOrEmpty(rectXmlStr))
            {
                doc.LoadXml(rectXmlStr);

                XmlNode rectNode = doc.FirstChild;
                double x = Convert.ToDouble(rectNode.ChildNodes[0].InnerXml, CultureInfo.InvariantCulture);
                double y = Convert.ToDouble(rectNode.ChildNodes[1].InnerXml, CultureInfo.InvariantCulture);
                double width = Convert.ToDouble(rectNode.ChildNodes[2].InnerXml, CultureInfo.InvariantCulture);
                double height = Convert.ToDouble(rectNode.ChildNodes[3].InnerXml, CultureInfo.InvariantCulture);

                return new Rect(x, y, width, height);
            }
            return Rect.Empty;
        }
    }

    public class ExchangerLocationInfoProvider : IOverlayLocationInfo
    {
        /// <summary>
        /// Set once at construction; the class only carries the rectangle for one exchanger
        /// location.
        /// </summary>
        private Rect _rect;

        public ExchangerLocationInfoProvider(Rect rect)
        {
            _rect = rect;
        }

        public Rect Rect
        {
            get { return _rect; }
        }
    }
}
