/*
 * Gathers heat-integration settings for one project from the case document and turns them into an
 * ordered list of BackDoorMessage entries, along with a minimum delta temperature and the
 * flowsheets chosen for analysis. A local lambda looks up each setting by a moniker built from the
 * project key and yields null when nothing is stored or the case document cannot be resolved. Each
 * stored string is then parsed, defaulted and range-checked before it becomes a message state. The
 * header-close, valid-limit, penalty and control-on messages are added in that order, and the
 * benchmark and iteration messages follow only when control is on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Belnelia.EnergyAnalysis.ClassLibrary;
using Belnelia.EnergyAnalysis.ClassLibrary.DataEngine;
using Belnelia.EnergyAnalysis.UserInterface;
using EA = Belnelia.EnergyAnalysis.UserInterface;

namespace HysysShell
{
	/// <summary>
	/// HysysShellWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class HysysShellWindow
	{
        /// <summary>
        /// Assigns all three out parameters on every path that returns normally; selectedFlowsheets
        /// can still come back null when neither the flowsheet data source nor the setup template
        /// supplies a list.
        /// </summary>
        private void PrepareEnergyAnalysisConstraints(string projectKey, out double deltTemp, out IList<string> selectedFlowsheets, out Collection<BackDoorMessage> msgCollection)
        {
            msgCollection = new Collection<BackDoorMessage>();

            // For plain settings the lambda returns the first value of the dictionary as a string,
            // or null when the dictionary is null or empty; for result XML sections it returns the
            // whole dictionary, with an empty one in place of null. Only ResolutionFailedException
            // is caught, so other exceptions from GetValue reach the caller.
            Func<string, bool, object> queryData = (path, isResultXmlSection) =>
                                                       {
                                                           try
                                                           {
                                                               // The CaseDocument is resolved again on each call,
                                                               // so every query sees whatever document the
                                                               // container holds at that moment.
                                                               CaseDocument cd = Container.Resolve<CaseDocument>();
                                                               Dictionary<string, string> rsl = cd == null
                                                                                                    ? null
                                                                                                    : cd.GetValue(path,
                                                                                                                  isResultXmlSection);
                                                               if (isResultXmlSection)
                                                               {
                                                                   return rsl ?? new Dictionary<string, string>();
                                                               }
                                                               return rsl == null || rsl.Count == 0
                                                                          ? null
                                                                          : rsl.First().Value;
                                                           }
                                                           catch (ResolutionFailedException)
                                                           {
                                                               // only work for energy analysis project
                                                               return null;
                                                           }
                                                           
                                                       };

            //-- note : BackDoorMessageTypeEnum
            //-- 0xCF CHED_HEADER_CLOSE                 
            msgCollection.Add(new BackDoorMessage             //-- Case Document's header is close
                                  {
                                      MessageType = BackDoorMessageTypeEnum.CHED_HEADER_CLOSE,
                                      State = (string.Compare((dynamic)queryData(DataMoniker.BuildMoniker(DataMonikerType.XMLProjectTYPE, projectKey, null, null, null), false), "0") == 0) ? "0" : "1"
                                  });
            //-- 0x19E CHED_VALIDLIMIT
            //use selected flowsheets delta temp if exist. Else use default.
            double tempLimit = 0.0;
            // The flowsheet value is parsed with the current culture first and, failing that, with
            // the invariant culture; when both fail it is reset to zero. A missing value skips
            // both branches and keeps the 0.0 default.
            if ((dynamic)queryData(DataMoniker.BuildMoniker(DataMonikerType.FLOWSHEET, projectKey, null, null, null),false) != null
                && double.TryParse((string)queryData(DataMoniker.BuildMoniker(DataMonikerType.FLOWSHEET,
                                                                          projectKey,
                                                                          null,
                                                                          null,
                                                                          null),false), NumberStyles.Any, CultureInfo.CurrentCulture, out tempLimit )) 
            {}
            else if ((dynamic)queryData(DataMoniker.BuildMoniker(DataMonikerType.FLOWSHEET, projectKey, null, null, null), false) != null
                && !double.TryParse((string)queryData(DataMoniker.BuildMoniker(DataMonikerType.FLOWSHEET,
                                                                          projectKey,
                                                                          null,
                                                                          null,
                                                                          null), false), NumberStyles.Any, CultureInfo.InvariantCulture, out tempLimit))
                tempLimit = 0.0;
            
            // Only 0 and 1 are accepted as the valid-limit flag: a stored "1" stays 1.0, while "5"
            // or "0.5" collapse to 0.0.
            if (tempLimit != 0.0 && tempLimit != 1.0) tempLimit = 0.0;
            msgCollection.Add(new BackDoorMessage
            {
                MessageType = BackDoorMessageTypeEnum.CHED_VALIDLIMIT,
                State = tempLimit
            });
            //-- 0xDB CHED_SET_PENALTY                  //패널티 설정 
            //use project level setting if exist. Else use default.
            double penaltyLimit = 0.9;
            // Uses the same two-culture parsing as the valid limit, but reads the project moniker
            // and falls back to 0.9 when the value is missing or cannot be parsed either way.
            if ((dynamic)queryData(DataMoniker.BuildMoniker(DataMonikerType.PROJECT, projectKey, null, null, null), false) != null
                && double.TryParse((string)queryData(DataMoniker.BuildMoniker(DataMonikerType.PROJECT,
                                                                          projectKey,
                                                                          null,
                                                                          null,
                                                                          null), false), NumberStyles.Any, CultureInfo.CurrentCulture, out penaltyLimit))
            { }
            else if ((dynamic)queryData(DataMoniker.BuildMoniker(DataMonikerType.PROJECT, projectKey, null, null, null), false) != null
                && !double.TryParse((string)queryData(DataMoniker.BuildMoniker(DataMonikerType.PROJECT,
                                                                          projectKey,
                                                                          null,
                                                                          null,
                                                                          null), false), NumberStyles.Any, CultureInfo.InvariantCulture, out penaltyLimit))
                penaltyLimit = 0.9;
            // Keeps the penalty strictly between 0 and 1: "0.75" stays 0.75, while "0", "1" or
            // "1.2" fall back to 0.9.
            if (penaltyLimit <= 0.0 || penaltyLimit >= 1.0) penaltyLimit = 0.9;
            msgCollection.Add(new BackDoorMessage       
            {
                MessageType = BackDoorMessageTypeEnum.CHED_SET_PENALTY,
                State = penaltyLimit
            });

            // Control counts as on only when the stored value equals "1" exactly, so null or any
            // other text turns it off. The dynamic cast makes string.Compare bind to its string
            // overload at run time.
            bool isOn = string.Compare((dynamic)queryData(DataMoniker.BuildMoniker(DataMonikerType.CONTROLON, projectKey, null, null, null), false), "1") == 0;
            //-- 0xD3 CHED_CONTROLON
            msgCollection.Add(new BackDoorMessage
            {
                MessageType = BackDoorMessageTypeEnum.CHED_CONTROLON,
                State = isOn ? "1" : "0"
            });

            // Case1) HNT is on
            if (isOn)
            {
                //-- 0xD1 CHED_BENCHMARK_SCALE              //벤치마크/스케일
                if (string.Compare((dynamic)queryData(DataMoniker.BuildMoniker(DataMonikerType.BENCHMARKSCALE, projectKey, null, null, null), false), "1") == 0)
                {
                    // Added only when the benchmark-scale setting is exactly "1"; otherwise no
                    // message of this type is sent at all, rather than one with state "0".
                    msgCollection.Add(new BackDoorMessage
                    {
                        MessageType = BackDoorMessageTypeEnum.CHED_BENCHMARK_SCALE,
                        State = "1"
                    });
                }
                //-- 0xD0 CHED_BENCHMARK                    //벤치마크 
                if (string.Compare((dynamic)queryData(DataMoniker.BuildMoniker(DataMonikerType.BENCHMARK, projectKey, null, null, null), false), "1") == 0)
                {
                    // Checked independently of the benchmark-scale flag, so either, both or
                    // neither message may be present. The iteration message that follows is always
                    // added while control is on, with 20 when no maximum is stored.
                    msgCollection.Add(new BackDoorMessage
                    {
                        MessageType = BackDoorMessageTypeEnum.CHED_BENCHMARK,
                        State = "1"
                    });
                }
                //-- 0xC9 CHED_SET_MAX_ITER                 //Set Maximum Iteration
                msgCollection.Add(new BackDoorMessage
                {
                    MessageType = BackDoorMessageTypeEnum.CHED_SET_MAX_ITER,
                    State = double.Parse((dynamic)queryData(DataMoniker.BuildMoniker(DataMonikerType.PROJECTMAXITERATION, projectKey, null, null, null), false)
                                ?? "20")
                });
            }

            // The global per-project delta minimum temperature takes precedence over the case
            // setting; a null project key is looked up as "Project 1".
            var gdmt = EA.GlobalProjectDeltaMinTemperature.GetValue(projectKey ?? "Project 1");

            //use project setting. Else use the stored delta temp if exist. Else use default.
            if (!string.IsNullOrEmpty(gdmt))
            {
                // A non-empty global value that does not parse under the current culture falls
                // back to 10, not to the stored case setting.
                if (!double.TryParse(gdmt, out deltTemp))
                { deltTemp = 10; }
            }
            else
            {
                // Without a global value, the case document's delta-min-temperature setting is
                // read instead.
                string deltTempPath = DataMoniker.BuildMoniker(DataMonikerType.DELTA_MIN_TEMPERATURE,
                                                               projectKey,
                                                               null,
                                                               null,
                                                               null);
                // A missing setting gives 10, while a stored value that is not a number makes
                // double.Parse throw.
                deltTemp = double.Parse((dynamic)queryData(deltTempPath, false) ?? "10");
            }

            // A non-null selection from the flowsheet data source is returned unchanged, and the
            // setup template is not consulted.
            selectedFlowsheets = FlowsheetDataSource.SelectedItems;

            // For include analysis, selected flowsheet info stored into the sub flowsheet setup template
            if (selectedFlowsheets == null)
            {
                // Looks up the form registered in the container under the name "ProjectSetupForm".
                var subFlowsheetTemplate = Container.Resolve<Belnelia.EnergyAnalysis.UserInterface.ItemPages.Project_Setup_Template>("ProjectSetupForm");

                if (subFlowsheetTemplate != null)
                {
                    string selectedSubFlowsheetPath = DataMoniker.BuildMoniker(DataMonikerType.SELECTED_SUBFLOWSHEET, projectKey, null, null, null);
                    // Returns straight away with the template's list, which may itself be null.
                    selectedFlowsheets = subFlowsheetTemplate.SelectedSubflowsheets;
                    return;
                }
                // Reached only when the template resolves to null, which leaves the selection
                // empty for the caller.
                selectedFlowsheets = null;
            }
        }
    }
}
