/*
 * Converts an exchanger operation of one of three internal types to a rigorous EDR model. It shows
 * a modal choice dialog, then writes settings to the operation and sends it messages through
 * IHysysViewable. DoEDRConvert maps the requested mode to a dialog type. On OK it passes the
 * chosen sizing method index, template path, import path and clear-outlets choice to DoConvert,
 * which picks its actions by the operation's InternalTypeName. The import choice first reads an
 * enum's option list through RetrieveRValue, then writes the first option's value back before
 * sending the import message.
 */
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Localization;
using BelneLia.RensaVex.Modules.Dialogs;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace BelneLia.RensaVex.Modules.ActivationDashboard.EDR
{
    /// <summary>
    /// Class that converts exchanger operations to rigorous EDR models
    /// </summary>
    public class EDRIntegrationUtility
    {
        /// <summary>
        /// The class offers only static methods and cannot be instantiated.
        /// </summary>
        private EDRIntegrationUtility()
        {
        }

        public static bool DoEDRConvert( IHysysViewable _viewable, string convertmethod)
        {
            EdrConvertRigorousDialogType dialogType;

            // "EDRDesign" and "EDRSpecify" select specific dialog types. Any other string,
            // including null, uses the All type.
            if (convertmethod == "EDRDesign")
            {
                dialogType = EdrConvertRigorousDialogType.SizeExchanger;
            }
            else if (convertmethod == "EDRSpecify")
            {
                dialogType = EdrConvertRigorousDialogType.SpecifyExcahngerGeometry;
            }
            else
            {
                dialogType = EdrConvertRigorousDialogType.All;
            }

            EdrConvertRigorous convert = new EdrConvertRigorous(_viewable.GetTextValue("InternalTypeName"), dialogType);
            EdrConvertRigorousViewModel vm = convert.ViewModel;
            convert.Owner = Application.Current.MainWindow;
            int result;

            if (convert.ShowDialog() == true)
            {
                result = DoConvert((int)vm.SizingMethod, vm.TemplateFilePath, vm.ImportFilePath, _viewable, vm.ClearOutlet);
                // A result of -1 or -2 shows a follow-up dialog. Closing it other than by
                // accepting returns false; accepting falls through to true, the same as a 0
                // result.
                if (result == -1)
                {
                    if (new EdrConvertFailedDialog(HysysShellRes.EdrConvertFailed_Title, HysysShellRes.EdrConvertFailed_Label, HysysShellRes.EdrConvertFailed_Goto, HysysShellRes.EdrConvertFailed_Cancel) { Owner = Application.Current.MainWindow }.ShowDialog() != true)
                    {
                        return false;
                    }
                }
                else if (result == -2)
                {
                    if (new EdrConvertFailedDialog(HysysShellRes.EdrConvertNotConv_Title, HysysShellRes.EdrConvertNotConv_Label, HysysShellRes.EdrConvertNotConv_Goto, HysysShellRes.EdrConvertNotConv_Cancel) { Owner = Application.Current.MainWindow }.ShowDialog() != true)
                    {
                        return false;
                    }
                }

                return true;
            }

            // Cancelling the choice dialog returns false without touching the operation.
            return false;
        }

        /// <summary>
        /// Method indices for the first two types: 0 and 1 size without a template (Boolean.305 set
        /// to "0"), 3 and 4 size with the template path (flag "1"), 2 imports a file, and 5 sends
        /// EDRSpecifyBrowser. Indices 0 and 3 send the ProgBar message names. Unhandled types, and
        /// unhandled indices for the first two types, change nothing and return 0.
        /// </summary>
        private static int DoConvert(int method, string template, string import, IHysysViewable _viewable, bool clearOutlets = false)
        {
            string type = _viewable.GetTextValue("InternalTypeName");

            if (type == "HeatExOpObject")
            {
                if (method == 0)
                {
                    _viewable.SetValue("ExchPerf.500:Boolean.305", "0");
                    _viewable.SendMessage("ExchPerf.500", "SizeRigProgBar");
                }
                else if (method == 1)
                {
                    _viewable.SetValue("ExchPerf.500:Boolean.305", "0");
                    _viewable.SendMessage("ExchPerf.500", "SizeRigExchanger");
                }
                else if (method == 2)
                {
                    double d;
                    var list = new List<string>();
                    list = RetrieveRValue("ExchPerf.500:Enum.305", _viewable);
                    // An empty option list or a null first value returns -1 before anything on the
                    // operation is changed.
                    if (list.Count < 1 || list[0] == null)
                    {
                        return -1;
                    }

                    var res = double.TryParse(list[0], out d);
                    if (res == true)
                    {
                        _viewable.SetRealValue("ExchPerf.500:Enum.305", d);
                        // The command and the path each sit in double quotes, back to back. An
                        // import path C:\x.edr sends "TascFileImport""C:\x.edr".
                        _viewable.SendMessage("ExchPerf.500/ExchangerDesign.300", "\"TascFileImport\"\"" + import + "\"");
                    }
                    else
                    {
                        return -1;
                    }
                }
                else if (method == 3)
                {
                    _viewable.SetValue("ExchPerf.500:Boolean.305", "1");
                    _viewable.SendMessage("ExchPerf.500", "\"SizeRigProgBar\"\"" + template + "\"");
                }
                else if (method == 4)
                {
                    _viewable.SetValue("ExchPerf.500:Boolean.305", "1");
                    _viewable.SendMessage("ExchPerf.500", "\"SizeRigExchanger\"\"" + template + "\"");
                }
                else if (method == 5)
                {
                    _viewable.SendMessage("ExchPerf.500", "EDRSpecifyBrowser");
                }
            }
            else if (type == "AirCoolerOpObject")
            {
                if (method == 0)
                {
                    // Air cooler settings use paths that begin with ':' and send messages to a
                    // null target, unlike the heat exchanger paths under ExchPerf.500.
                    _viewable.SetValue(":Boolean.305", "0");
                    _viewable.SendMessage(null, "ProgBarRigorousSizing");
                }
                else if (method == 1)
                {
                    _viewable.SetValue(":Boolean.305", "0");
                    _viewable.SendMessage(null, "RigorousSizing");
                }
                else if (method == 2)
                {
                    double d;
                    var list = new List<string>();
                    list = RetrieveRValue(":Enum.500", _viewable);
                    if (list.Count < 1 || list[0] == null)
                    {
                        return -1;
                    }

                    var res = double.TryParse(list[0], out d);
                    if (res == true)
                    {
                        _viewable.SetRealValue(":Enum.500", d);
                        _viewable.SendMessage("AirCoolerDesign.300", "\"ACOLImportFile\"\"" + import + "\"");
                    }
                    else
                    {
                        return -1;
                    }
                }
                else if (method == 3)
                {
                    _viewable.SetValue(":Boolean.305", "1");
                    _viewable.SendMessage(null, "\"ProgBarRigorousSizing\"\"" + template + "\"");
                }
                else if (method == 4)
                {
                    _viewable.SetValue(":Boolean.305", "1");
                    _viewable.SendMessage(null, "\"RigorousSizing\"\"" + template + "\"");
                }
                else if (method == 5)
                {
                    _viewable.SendMessage(null, "EDRSpecifyBrowser");
                }
            }
            else if (type == "PlateOpObject")
            {
                // Plate operations handle only import (2) and the specify browser (5); any other
                // index returns -1.
                if (method == 2)
                {
                    double d;
                    var list = new List<string>();
                    list = RetrieveRValue("ExchPerf.500:Enum.305", _viewable);
                    if (list.Count < 1 || list[0] == null)
                    {
                        return -1;
                    }

                    var res = double.TryParse(list[0], out d);

                    if (res == true)
                    {
                        // clearOutlets is written as 1 when true and 2 when false, before the
                        // import message is sent.
                        if (clearOutlets == true)
                        {
                            _viewable.SetRealValue("ExchPerf.500:Boolean.352", 1);
                        }
                        else if (clearOutlets == false)
                        {
                            _viewable.SetRealValue("ExchPerf.500:Boolean.352", 2);
                        }

                        _viewable.SetRealValue("ExchPerf.500:Enum.305", d);
                        _viewable.SendMessage("ExchPerf.500/EDRPlateCalculation.300/EDRPlateEngine.300", "\"ImportEDRFile\"\"" + import + "\"");
                    }
                    else
                    {
                        return -1;
                    }
                }
                else if (method == 5)
                {
                    if (clearOutlets == true)
                    {
                        _viewable.SetRealValue("ExchPerf.500:Boolean.352", 1);
                    }
                    else if (clearOutlets == false)
                    {
                        _viewable.SetRealValue("ExchPerf.500:Boolean.352", 2);
                    }

                    _viewable.SendMessage("ExchPerf.500", "EDRSpecifyBrowser");
                }
                else
                {
                    return -1;
                }
            }

            return 0;
        }

        private static List<string> RetrieveRValue(string enumstring, IHysysViewable _viewable)
        {
            // Parses the XML returned for the enum's RValue and collects the value attribute of
            // every Option under each OptList, in document order. If no such nodes exist, the list
            // is empty.
            return (from node in XDocument.Parse(_viewable.GetValue(enumstring, ViewableReqType.RValue)).Descendants("OptList").Elements("Option") let optionNode = node.Attribute("value") select optionNode.Value).ToList();
        }
    }
}
