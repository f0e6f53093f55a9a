/*
 * Trains a neural-network surrogate from a simulation case and deploys it back into the session.
 * It sorts the case's variables into space-separated name, unit and physical-type lists and copies
 * the case into a temporary working directory. It writes a MergeNN configuration file, runs
 * HysysEngine.exe with a generated script and then MergeNN.exe, reads the results back, and sends
 * the trained network to the session. State flows through the instance: SetPaths fills the
 * executable directories, AddAccessibleVariablesToTrainModel fills the variable lists,
 * DumpHysysTrainSetCase sets the case name, and the Run, Dump and Deploy methods read all of
 * these. Most public methods return null on success and an error message on failure.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Management;
using System.Threading;
using System.Text;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Linq;
using BelneLia.AspenPlus.AddInContracts;
using BelneLia.RensaVex.Modules.HysysApplication;

namespace BelneLia.RensaVex.EmbeddedAI
{
  /// <summary>
  /// Call CreateWorkingDirectory before any Dump or Run method, because each of them combines paths
  /// with WorkingDirectory. Call SetPaths and AddAccessibleVariablesToTrainModel before DumpCFGFile
  /// or RunHysysEngine, because those read the directory and variable fields that the two methods
  /// fill.
  /// </summary>
  public class HysysAITrainModel : ITrainModel
  {
    private HysysDocument _activeDocument { get; set; }
    private string _aiModelName { get; set; }

    public string WorkingDirectory { get; set; }
    public string HysysUnitConvXMLFile { get; set;  }
    /// <summary>
    /// Write-only to callers. Deploy combines it with SAVETONN to give the network path it sends to
    /// the session.
    /// </summary>
    public string AICurrentSnapshotDirectory { private get; set; }

    /// <summary>
    /// Reset to a new empty list at the start of each RunHysysEngine call and not filled here.
    /// Engine output reaches callers only through HysysEngineOutputHandler.
    /// </summary>
    public List<string> HysysEngineTerminalOutput { get; private set; }
    public List<string> MergeNNTerminalOutput { get; private set; }

    /// <summary>
    /// These file and block names are public and are read both by BuildCFGFile and by the methods
    /// that locate outputs: GetResultsTable uses GENOUTDATA, MergeNNStatus and Deploy use SAVETONN,
    /// and Deploy uses TRAINSETEXC.
    /// </summary>
    public string INPUTDATA { get; set; }
    public string OUTDESCDATA { get; set; }
    public string GENOUTDATA { get; set; }
    public string SAVETONN { get; set; }
    public string RUNIDEXC { get; set; }
    public string TRAINSETEXC { get; set; }

    /// <summary>
    /// The training settings below have private getters, so only BuildCFGFile reads them. Each
    /// string is written verbatim after its keyword, and a null leaves the keyword with no value.
    /// </summary>
    public string THREADS { private get; set; }
    public string CONVENTION { private get; set; }
    public string TRAINFRAC { private get; set; }
    public string EPOCHS { private get; set; }
    public string LEARNRATE { private get; set; }
    public string TRYLR { private get; set; }
    public string BATCHSIZE { private get; set; }
    public string FITTYPE { private get; set; }
    public string FITSCALE { private get; set; }
    public string HUBERDELTA { private get; set; }
    public string CYCLES { private get; set; }
    public string DECAYRATE { private get; set; }
    public string RRSTOP { private get; set; }
    public string NSTOPS { private get; set; }
    public string LRMULT { private get; set; }
    public string SHUFFLE { private get; set; }
    public string VIPTRIAL { private get; set; }
    public string MOMENTUM { private get; set; }
    public string BETA1 { private get; set; }
    public string BETA2 { private get; set; }
    public string EPS { private get; set; }
    public string LAYERS { private get; set; }
    public string VALIDWEIGHT { private get; set; }
    public string NUMTRY { private get; set; }
    public string TRYCYCLE { private get; set; }
    /// <summary>
    /// Written as a Restore line only when STARTOPTION is StartFromLastRun and this is non-empty;
    /// otherwise the network is trained from scratch.
    /// </summary>
    public string RESTOREFROMNN { private get; set; }
    public StartOption STARTOPTION { private get; set; }

    private Process HysysEngineProcess { get; set; }
    private Process MergeNNProcess { get; set; }

    private string TrainSetCaseName { get; set; }
    private string HysysDllPath { get; set; }
    private string AprSysXeq { get; set; }
    private string AplusXeq { get; set; }
    private string OOMFXeq { get; set; }
    /// <summary>
    /// The directory list appended to the child processes' Path variable. A null value means
    /// SetPaths has not run yet, and SetPaths also uses that null as its run-once guard.
    /// </summary>
    private List<string> APPaths { get; set; }
    /// <summary>
    /// MergeNNProcessStarted is set only after Start succeeds. MergeNNProcessExited is set by the
    /// Exited event or by the catch in RunMergeNN. MergeNNStatus reads both flags.
    /// </summary>
    private bool MergeNNProcessStarted { get; set; }
    private bool MergeNNProcessExited { get; set; }

    /// <summary>
    /// For example, a model named "Reactor" gives "ReactorConfig.cfg". KillMergeNN derives
    /// "ReactorConfig.stop" from the same name.
    /// </summary>
    public String CFGFILENAME { get { return _aiModelName + "Config.cfg"; } }

    /// <summary>
    /// Space-separated lists built by AddAccessibleVariablesToTrainModel. Within a group, the Nth
    /// entries of the name, units and physical-type lists belong to the same variable.
    /// </summary>
    private string InputNN { get; set; }
    private string InputNNUnits { get; set; }
    private string InputNNPhysicalType { get; set; }
    private string OutputNN { get; set; }
    private string OutputNNUnits { get; set; }
    private string OutputNNPhysicalType { get; set; }
    private int NTrainVar { get; set; }

    private string CustomNN { get; set; }
    private string CustomNNUnits { get; set; }
    private string CustomNNPhysicalType { get; set; }
    /// <summary>
    /// INPUTEXC lists the independent names followed by the trained names. Custom variables appear
    /// only in the CustomNN lists and are left out of INPUTEXC and ExecVarInfoString.
    /// </summary>
    private string INPUTEXC { get; set; }
    private string OUTPUTEXC { get; set; }
    private string OutputEXCUnits { get; set; }
    private string OutputEXPhysicalType { get; set; }
    private string ExecVarInfoString { get; set; }

    /// <summary>
    /// Holds "name value" pairs for trained variables whose initial value was entered by the user.
    /// BuildCFGFile writes it as the Estimate line only when it is non-empty.
    /// </summary>
    private string EstimateNN { get; set; }

    /// <summary>
    /// A tagged input that is neither Independent nor Custom keeps NotDefined. It is still added to
    /// HysysTrainVariables but goes into no name list, and Deploy skips it.
    /// </summary>
    private enum ModelVariableType
    {
      NotDefined = -1,
      Independent = 0,
      Trained = 1,
      Custom = 2,
      Dependent = 3
    }

    private struct ModelVariable
    {
      public string Name;
      public ModelVariableType SimulationType;
      public string Units;
      public int PhysicalType;
      public double LowerLimit;
      public double UpperLimit;
      public string UserDescription;
    }

    /// <summary>
    /// Holds one entry per variable: first the tagged variables in dictionary order, then the
    /// trained ones. Deploy walks this list to send bounds and descriptions.
    /// </summary>
    private List<ModelVariable> HysysTrainVariables;

    public int? MergeNNExitCode { get; private set; }
    /// <summary>
    /// Maps the MergeNN run to a code. 0 means not started or undetermined. 1 means still running,
    /// or exited with a code other than 0 or 1. 2 means exit code 0 and the SaveTo file exists. 4
    /// means exit code 0 without the file, or exit code 1.
    /// </summary>
    public int MergeNNStatus
    {
      get
      {
        if (this.MergeNNProcess == null)
        {
          // Not Started.
          return 0;
        }
        if (!this.MergeNNProcessStarted)
        {
          // Start Failed. Cannot determine.
          return 0;
        }
        if (this.MergeNNProcessExited)
        {
          if (!this.MergeNNExitCode.HasValue)
          {
            // No exit code. Cannot determine.
            return 0;
          }
          switch (this.MergeNNExitCode)
          {
            case 0:
            {
              // The SaveTo file is looked up in the working directory, where MergeNN runs, and not
              // in AICurrentSnapshotDirectory.
              if (File.Exists(this.WorkingDirectory + @"\" + this.SAVETONN))
              {
                // Normal Completion.
                return 2;
              }
              else
              {
                // SaveTo file not found. Cannot determine.
                return 4;
              }
            }

            case 1:
            {
              // Ended with Error Messages. Cannot determine.
              return 4;
            }

            default:
            {
              // Crashed or Ended by Halt File. Failed.
              return 1;
            }
          }
        }
        else
        {
          // Running.
          return 1;
        }
      }
    }

    public DataReceivedEventHandler HysysEngineOutputHandler { private get; set; }
    public DataReceivedEventHandler MergeNNOutputHandler { private get; set; }

    public HysysAITrainModel(HysysDocument activeDocument, string modelName)
    {
      this._activeDocument = activeDocument;
      this._aiModelName = modelName;
    }

    /// <summary>
    /// Builds a random, non-existent directory name under the user's temp folder. On failure
    /// WorkingDirectory is left null, and the later methods check for that null.
    /// </summary>
    public string CreateWorkingDirectory()
    {
      try
      {
        string wd = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(wd);
        this.WorkingDirectory = wd;
      }
      catch
      {
        this.WorkingDirectory = null;
        return "An error occurred trying to create the temporary directory";
      }
      return null;
    }

    /// <summary>
    /// DeleteDirectory falls back to deleting files one by one when the recursive delete fails.
    /// WorkingDirectory is cleared only when the delete succeeds, so a failed call can be retried.
    /// </summary>
    public string DeleteWorkingDirectory()
    {
      if (this.WorkingDirectory == null)
      {
        return "Working Directory is null";
      }
      try
      {
        DeleteDirectory(this.WorkingDirectory, false);
        this.WorkingDirectory = null;
      }
      catch
      {
        return "An error occurred deleting the working directory";
      }
      return null;
    }

    /// <summary>
    /// Runs only once per instance, because the non-null APPaths list returns early. The current
    /// version comes from the default value of the CurVer key under HKLM and then selects three
    /// version-specific keys. Each install root found gets "xeq" appended and is added to APPaths
    /// without duplicates. AprSysXeq, which RunMergeNN needs, is set only if the first of these
    /// keys has a non-empty asptop value.
    /// </summary>
    public void SetPaths()
    {
      if (this.APPaths != null)
      {
        return;
      }

      this.APPaths = new List<string>();
      string textVersion = null;
      RegistryKey baseKey = Registry.LocalMachine;
      RegistryKey tempKey = baseKey.OpenSubKey(@"SOFTWARE\BelneLia\Aspen Plus\CurVer");
      if (tempKey != null)
      {
        textVersion = Convert.ToString(tempKey.GetValue(""));
      }
      if (!string.IsNullOrEmpty(textVersion))
      {
        tempKey = baseKey.OpenSubKey(@"SOFTWARE\BelneLia\APrSystem\" + textVersion + @"\aplus");
        if (tempKey != null)
        {
          var aprSysTop = Convert.ToString(tempKey.GetValue("asptop"));
          if (!string.IsNullOrEmpty(aprSysTop))
          {
            this.AprSysXeq = Path.Combine(aprSysTop, "xeq");
            this.APPaths.Add(this.AprSysXeq);
          }
        }
        tempKey = baseKey.OpenSubKey(@"SOFTWARE\BelneLia\Aspen Plus\" + textVersion + @"\aplus");
        if (tempKey != null)
        {
          var aplusTop = Convert.ToString(tempKey.GetValue("asptop"));
          if (!string.IsNullOrEmpty(aplusTop))
          {
            this.AplusXeq = Path.Combine(aplusTop, "xeq");
            if (!this.APPaths.Contains(this.AplusXeq))
            {
              this.APPaths.Add(this.AplusXeq);
            }
          }
        }
        tempKey = baseKey.OpenSubKey(@"SOFTWARE\BelneLia\OOMF\" + textVersion);
        if (tempKey != null)
        {
          var oomfTop = Convert.ToString(tempKey.GetValue("OOMFTOP"));
          if (!string.IsNullOrEmpty(oomfTop))
          {
            this.OOMFXeq = Path.Combine(oomfTop, "xeq");
            if (!this.APPaths.Contains(this.OOMFXeq))
            {
              this.APPaths.Add(this.OOMFXeq);
            }
          }
        }
      }

      // Get Hysys dll path.
      if (this._activeDocument != null)
      {
        // HysysDllPath is set only when this session path is not already in APPaths. If it equals
        // one of the xeq directories, HysysDllPath stays null, and RunHysysEngine and the AddPath
        // line depend on it.
        string tempStr = this._activeDocument.IAppSsn.GetSpecTextValueFromSession("Document.0:HysysAITrainingIncludePath");
        if (!string.IsNullOrEmpty(tempStr))
        {
          if (!this.APPaths.Contains(tempStr))
          {
            this.APPaths.Add(tempStr);
            this.HysysDllPath = tempStr;
          }
        }
      }
    }

    /// <summary>
    /// Rebuilds every list field from scratch, so repeated calls replace the earlier results
    /// instead of adding to them. Any exception inside the loops returns false and leaves the
    /// fields partly updated. For example, independent inputs T1 (units C) and P1 (no units) plus
    /// trained variable K give InputNN "T1 P1", InputNNUnits "C Unitless" and INPUTEXC "T1 P1 K".
    /// </summary>
    public bool AddAccessibleVariablesToTrainModel(Dictionary<string, TaggedVariable> taggedVariableDictionary,
                                          IEnumerable<TrainedVariable> trainedVariables)
    {
      if (this._activeDocument == null)
      {
        return false;
      }

      try
      {
        this.HysysTrainVariables = new List<ModelVariable>();

        StringBuilder inVarSB = new StringBuilder();
        StringBuilder csVarSB = new StringBuilder();
        StringBuilder trVarSB = new StringBuilder();
        StringBuilder outVarSB = new StringBuilder();
        StringBuilder inUnitSB = new StringBuilder();
        StringBuilder csUnitSB = new StringBuilder();
        StringBuilder trUnitSB = new StringBuilder();
        StringBuilder outUnitSB = new StringBuilder();
        StringBuilder inPhysSB = new StringBuilder();
        StringBuilder csPhysSB = new StringBuilder();
        StringBuilder trPhysSB = new StringBuilder();
        StringBuilder outPhysSB = new StringBuilder();

        StringBuilder estimateSB = new StringBuilder();

        foreach (KeyValuePair<String, TaggedVariable> taggedVarNameValPair in taggedVariableDictionary)
        {
          ModelVariableType type = ModelVariableType.NotDefined;
          string physicalType = "-1";
          // Only independent variables that have a CxsPath get their Name replaced by the session
          // moniker. The assignment changes the caller's TaggedVariable object, so the caller sees
          // the new name too.
          if (!string.IsNullOrEmpty(taggedVarNameValPair.Value.CxsPath) &&
               taggedVarNameValPair.Value.VariableType == TaggedVariableType.Independent)
          {
            taggedVarNameValPair.Value.Name = _activeDocument.IAppSsn.GetMonikerFromCxsPath(taggedVarNameValPair.Value.CxsPath);
          }
          // Inputs are split by VariableType into the independent and custom lists. Every
          // non-input variable is treated as a dependent output of the training-set block.
          if (taggedVarNameValPair.Value.IsInput)
          {
            if (taggedVarNameValPair.Value.VariableType == TaggedVariableType.Independent)
            {
              type = ModelVariableType.Independent;
              inVarSB.AppendFormat(taggedVarNameValPair.Value.Name + " ");
              if (string.IsNullOrEmpty(taggedVarNameValPair.Value.Units))
              {
                string noUnitStr = "Unitless";
                inUnitSB.AppendFormat(noUnitStr + " ");
              }
              else
              {
                inUnitSB.AppendFormat(taggedVarNameValPair.Value.Units + " ");
              }
              physicalType = GetHysysVariablePhysicalType(type,
                                                          taggedVarNameValPair.Value.UnitTypeDisplayName,
                                                          taggedVarNameValPair.Value.UnitType,
                                                          taggedVarNameValPair.Value.Name);
              inPhysSB.AppendFormat(physicalType + " ");
            }
            else if (taggedVarNameValPair.Value.VariableType == TaggedVariableType.Custom)
            {
              type = ModelVariableType.Custom;
              csVarSB.AppendFormat(taggedVarNameValPair.Value.Name + " ");
              if (string.IsNullOrEmpty(taggedVarNameValPair.Value.Units))
              {
                string noUnitStr = "Unitless";
                csUnitSB.AppendFormat(noUnitStr + " ");
              }
              else
              {
                csUnitSB.AppendFormat(taggedVarNameValPair.Value.Units + " ");
              }
              physicalType = GetHysysVariablePhysicalType(type,
                                                          taggedVarNameValPair.Value.UnitTypeDisplayName,
                                                          taggedVarNameValPair.Value.UnitType,
                                                          taggedVarNameValPair.Value.Name);
              csPhysSB.AppendFormat(physicalType + " ");
            }
          }
          else
          {
            type = ModelVariableType.Dependent;
            outVarSB.AppendFormat(taggedVarNameValPair.Value.Name + " ");
            if (string.IsNullOrEmpty(taggedVarNameValPair.Value.Units))
            {
              string noUnitStr = "Unitless";
              outUnitSB.AppendFormat(noUnitStr + " ");
            }
            else
            {
              outUnitSB.AppendFormat(taggedVarNameValPair.Value.Units + " ");
            }

            physicalType = GetHysysVariablePhysicalType(type,
                                                        taggedVarNameValPair.Value.UnitTypeDisplayName,
                                                        taggedVarNameValPair.Value.UnitType,
                                                        taggedVarNameValPair.Value.Name);
            outPhysSB.AppendFormat(physicalType + " ");
          }
          // PhysicalType parses back the string that GetHysysVariablePhysicalType formatted from
          // an int, so a failed lookup gives -1.
          ModelVariable v = new ModelVariable
          {
            Name = taggedVarNameValPair.Value.Name,
            SimulationType = type,
            Units = string.IsNullOrEmpty(taggedVarNameValPair.Value.Units)? "Unitless": taggedVarNameValPair.Value.Units,
            PhysicalType = Convert.ToInt32(physicalType),
            LowerLimit = taggedVarNameValPair.Value.LowerLimit,
            UpperLimit = taggedVarNameValPair.Value.UpperLimit,
            UserDescription = taggedVarNameValPair.Value.Description
          };
          this.HysysTrainVariables.Add(v);
        }

        foreach (TrainedVariable trainedVariable in trainedVariables)
        {
          ModelVariableType type = ModelVariableType.Trained;
          string physicalType = "-1";
          // Every trained variable that has a CxsPath is renamed to its moniker, whatever its
          // VariableType. Only the tagged loop restricts renaming to Independent variables.
          if (!string.IsNullOrEmpty(trainedVariable.CxsPath))
          {
            trainedVariable.Name = _activeDocument.IAppSsn.GetMonikerFromCxsPath(trainedVariable.CxsPath);
          }
          trVarSB.Append(trainedVariable.Name + " ");
          if (string.IsNullOrEmpty(trainedVariable.Units))
          {
            string noUnitStr = "Unitless";
            trUnitSB.AppendFormat(noUnitStr + " ");
          }
          else
          {
            trUnitSB.AppendFormat(trainedVariable.Units + " ");
          }
       

          physicalType = GetHysysVariablePhysicalType(type,
                                                      trainedVariable.UnitTypeDisplayName,
                                                      trainedVariable.UnitType,
                                                      trainedVariable.Name);
          trPhysSB.AppendFormat(physicalType + " ");
          if (trainedVariable.Initial_UserEntered)
          {
            estimateSB.Append(string.Format("{0} {1} ", trainedVariable.Name, trainedVariable.Initial));
          }

          ModelVariable v = new ModelVariable
          {
            Name = trainedVariable.Name,
            SimulationType = type,
            Units = string.IsNullOrEmpty(trainedVariable.Units) ? "Unitless" : trainedVariable.Units,
            PhysicalType = Convert.ToInt32(physicalType),
            LowerLimit = trainedVariable.LowerLimit,
            UpperLimit = trainedVariable.UpperLimit,
            UserDescription = trainedVariable.Description
          };
          this.HysysTrainVariables.Add(v);
        }

        this.CustomNN = csVarSB.ToString().TrimEnd();
        this.CustomNNUnits = csUnitSB.ToString().TrimEnd();
        this.CustomNNPhysicalType = csPhysSB.ToString().TrimEnd();
        this.InputNN = inVarSB.ToString().TrimEnd();
        this.InputNNUnits = inUnitSB.ToString().TrimEnd();
        this.InputNNPhysicalType = inPhysSB.ToString().TrimEnd();
        this.OutputNN = trVarSB.ToString().TrimEnd();
        this.OutputNNUnits = trUnitSB.ToString().TrimEnd();
        this.OutputNNPhysicalType = trPhysSB.ToString().TrimEnd();
        // The untrimmed independent list keeps its trailing space, which separates it from the
        // trained names. With no independent inputs, INPUTEXC is just the trained list.
        this.INPUTEXC = inVarSB.ToString() + trVarSB.ToString().TrimEnd();
        this.OUTPUTEXC = outVarSB.ToString().TrimEnd();
        this.OutputEXCUnits = outUnitSB.ToString().TrimEnd();
        this.OutputEXPhysicalType = outPhysSB.ToString().TrimEnd();
        // TrimEnd applies only to the last piece, so a trailing space remains when the dependent
        // list is empty. For example, "C Unitless " + "kJ " + "" + "5 -1 " + "7 " + "" becomes
        // "C:Unitless:kJ:5:-1:7:" after spaces are replaced with colons.
        string execVariableInfoString = inUnitSB.ToString() + trUnitSB.ToString() + 
                                        outUnitSB.ToString() + inPhysSB.ToString() + 
                                        trPhysSB.ToString() + outPhysSB.ToString().TrimEnd();

        this.ExecVarInfoString = execVariableInfoString.Replace(" ", ":");
        this.NTrainVar = trainedVariables.Count();

        this.EstimateNN = estimateSB.ToString().TrimEnd();

      }
      catch
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Needs DumpHysysTrainSetCase, SetPaths and AddAccessibleVariablesToTrainModel to have run
    /// first. It writes a .scp script, runs HysysEngine.exe on it, and blocks until the engine
    /// exits. The script deletion after the run happens whether the run succeeded or threw.
    /// </summary>
    public string RunHysysEngine()
    {
      if (this.WorkingDirectory == null)
      {
        return "Working Directory is null";
      }

      // A null filePath makes File.Exists return false, so a missing case name gives the same
      // message as a missing copied file.
      string filePath = (!string.IsNullOrEmpty(this.TrainSetCaseName))? Path.Combine(this.WorkingDirectory, TrainSetCaseName) : null;
      if (!File.Exists(filePath))
      {
        return "Failed to copy hysys train-set case";
      }

      string args = null;
      string filePath2 = Path.GetTempFileName();
      filePath2 = Path.ChangeExtension(filePath2, "scp");
      StringBuilder sb2 = new StringBuilder();
      sb2.AppendLine(@"Message " + "\"/" + "\" " + "\"OpenDocument" + "\"");
      // Backslashes in the case path are doubled inside the quoted script argument, for example
      // C:\t\a.hsc becomes C:\\t\\a.hsc.
      string foremattedFilename = string.Format("FileNamePrompt Yes \"{0}\"", filePath).Replace("\\", "\\\\");
      sb2.AppendLine(foremattedFilename);
      // Asks the document to build the training-set case from the comma-separated input and output
      // name lists. The document is saved before the document is closed and the session killed.
      string f = string.Format(@"MakeAITrainingCase {0},{1}", INPUTEXC, OUTPUTEXC);
      sb2.AppendLine(string.Format(@"Message " + "\"Document.0" + "\" " + "\"{0}" + "\"", f));
      sb2.AppendLine(@"Message " + "\"/" + "\" " + "\"SaveDocument" + "\""); // need to save file
      sb2.AppendLine(@"Message " + "\"/" + "\" " + "\"CloseDocument" + "\"");
      sb2.AppendLine(@"Message " + "\"/" + "\" " + "\"KillSession" + "\"");
      try
      {
        System.IO.File.WriteAllText(filePath2, sb2.ToString());
      }
      catch
      {
        if (System.IO.File.Exists(filePath2))
        {
          File.Delete(filePath2);
        }
        return "An error occured writing the script file";
      }

      // The session value is passed with /l, and the script with /s. Without the value no
      // arguments are built and the script is removed.
      string id = this._activeDocument.IAppSsn.GetSpecTextValueFromSession("Document.0:ExtraData.570.2.5");
      if (!string.IsNullOrEmpty(id) && File.Exists(filePath2))
      {
        args = string.Format("/l {0} /s {1}", id, filePath2);
      }
      else
      {
        if (File.Exists(filePath2))
        {
          File.Delete(filePath2);
        }
        return "An error occured writing the argument";
      }

      string errorMessage = null;
      this.HysysEngineTerminalOutput = new List<string>();

      try
      {
        this.HysysEngineProcess = new Process();
        ProcessStartInfo startInfo = new ProcessStartInfo
        {
          UseShellExecute = false,
          RedirectStandardOutput = true,
          CreateNoWindow = true,
          RedirectStandardError = true,
          FileName = Path.Combine(this.HysysDllPath, "HysysEngine.exe"),
          Arguments = args,
          WorkingDirectory = this.WorkingDirectory
        };
        // Adds the install and DLL directories to the child's Path so the engine can find its
        // libraries, without changing this process's environment.
        startInfo.EnvironmentVariables["Path"] = StartinfoPath(startInfo.EnvironmentVariables["Path"], this.APPaths);
        HysysEngineProcess.StartInfo = startInfo;

        if (HysysEngineOutputHandler != null)
        {
          this.HysysEngineProcess.OutputDataReceived += new DataReceivedEventHandler(this.HysysEngineOutputHandler);
        }
        this.HysysEngineProcess.Start();
        // Both streams must be drained asynchronously so the child cannot block on a full pipe
        // while WaitForExit waits. Only standard output has a handler attached.
        this.HysysEngineProcess.BeginOutputReadLine();
        this.HysysEngineProcess.BeginErrorReadLine();
        this.HysysEngineProcess.WaitForExit();

        this.HysysEngineProcess.Close();
      }
      catch
      {        
        errorMessage = "An exception was thrown while creating hysys trainin-set case.";
      }

      if (File.Exists(filePath2))
      {
        File.Delete(filePath2);
      }
      return errorMessage;
    }

    /// <summary>
    /// Blocks until MergeNN exits, so MergeNNStatus reports 1 only to callers on another thread.
    /// The flags and exit code are reset first so a status from an earlier run is not carried over.
    /// </summary>
    public string RunMergeNN()
    {
      if (this.WorkingDirectory == null)
      {
        return "Working Directory is null";
      }
      this.MergeNNProcessStarted = false;
      this.MergeNNProcessExited = false;
      this.MergeNNExitCode = null;

      string errorMessage = null;
      this.MergeNNTerminalOutput = new List<string>();

      string mergeNNCFGFILE = this.CFGFILENAME;
      string id = this._activeDocument.IAppSsn.GetSpecTextValueFromSession("Document.0:ExtraData.570.2.5");
      if (!string.IsNullOrEmpty(id))
      {
        // With a session value, the arguments become the config name plus a -x switch, for example
        // "ReactorConfig.cfg -x42".
        mergeNNCFGFILE = string.Format("{0} -x{1}", this.CFGFILENAME, id);
      }

      try
      {
        this.MergeNNProcess = new Process();
        ProcessStartInfo startInfo = new ProcessStartInfo
        {
          UseShellExecute = false,
          RedirectStandardOutput = true,
          CreateNoWindow = true,
          RedirectStandardError = true,
          FileName = Path.Combine(this.AprSysXeq, "MergeNN.exe"),
          Arguments = mergeNNCFGFILE,
          WorkingDirectory = this.WorkingDirectory
        };
        startInfo.EnvironmentVariables["Path"] = StartinfoPath(startInfo.EnvironmentVariables["Path"], this.APPaths);
        MergeNNProcess.StartInfo = startInfo;
        // EnableRaisingEvents is required for Exited to fire. Exited sets MergeNNProcessExited,
        // which MergeNNStatus reads.
        this.MergeNNProcess.EnableRaisingEvents = true;

        if (this.MergeNNOutputHandler != null)
        {
          this.MergeNNProcess.OutputDataReceived += new DataReceivedEventHandler(this.MergeNNOutputHandler);
        }
        this.MergeNNProcess.Exited += new EventHandler(this.MergeNNExitHandler);

        this.MergeNNProcess.Start();
        this.MergeNNProcessStarted = true;
        this.MergeNNProcess.BeginOutputReadLine();
        this.MergeNNProcess.BeginErrorReadLine();
        this.MergeNNProcess.WaitForExit();
      }
      catch
      {
        this.MergeNNProcessExited = true;
        errorMessage = "An exception was thrown running MergeNN";
      }

      // ExitCode is read only after a successful Start, because the property throws for a process
      // that never ran.
      if (this.MergeNNProcessStarted)
      {
        this.MergeNNExitCode = this.MergeNNProcess.ExitCode;
      }
      this.MergeNNProcess.Close();

      return errorMessage;
    }

    /// <summary>
    /// Copies the active case into the working directory, overwriting any file of the same name.
    /// TrainSetCaseName is set before the copy, so a failed copy still leaves the name set.
    /// </summary>
    public string DumpHysysTrainSetCase()
    {
      try
      {
        if (this._activeDocument != null)
        {
          string path = this._activeDocument.CaseFilePath;
          this.TrainSetCaseName = Path.GetFileName(path);
          string newPath = Path.Combine(WorkingDirectory, this.TrainSetCaseName);
          File.Copy(path, newPath, true);
        }
      }
      catch
      {
        return "An error occurred while copying hysys case";
      }
      if (string.IsNullOrEmpty(this.TrainSetCaseName))
      {
        return "No Hysys train-set case was established";
      }
      return null;
    }

    /// <summary>
    /// Sends one session message with thirteen comma-separated fields: the file name, then the
    /// input, trained, custom and dependent groups, each given as names, units and physical types.
    /// Each field is itself a space-separated list, so AddAccessibleVariablesToTrainModel must run
    /// first.
    /// </summary>
    public string DumpHysysUnitConvFile(string filename)
    {
      if (string.IsNullOrEmpty(filename))
      {
        return "No Hysys Unit Conversion File Name.";
      }

      try
      {
        if (this._activeDocument != null)
        {
          string msg = "Document.0:StoreEmbeddedAIVarInfo";
          string filePath = filename + @"," + this.InputNN + @"," + 
                                              this.InputNNUnits + @"," + 
                                              this.InputNNPhysicalType + @"," + 
                                              this.OutputNN + @"," + 
                                              this.OutputNNUnits + @"," +
                                              this.OutputNNPhysicalType + @"," +
                                              this.CustomNN + @"," +
                                              this.CustomNNUnits + @"," +
                                              this.CustomNNPhysicalType + @"," +
                                              this.OUTPUTEXC + @"," +
                                              this.OutputEXCUnits + @"," +
                                              this.OutputEXPhysicalType;
          this._activeDocument.IAppSsn.SendMsgToSession(string.Format("{0} {1}", msg, filePath));
        }
      }
      catch
      {
        return "An error occurred while dumping hysys unit conversion xml file.";
      }

      return null;
    }

    /// <summary>
    /// The config is built before the try block. An exception while building it, such as a
    /// COM-convention lookup on a null document, is therefore not turned into the returned message.
    /// </summary>
    public string DumpCFGFile()
    {
      string cfgText = this.BuildCFGFile();
      try
      {
        System.IO.File.WriteAllText(System.IO.Path.Combine(WorkingDirectory, this.CFGFILENAME), cfgText);
      }
      catch
      {
        return "An error occured writing the config file to the working directory";
      }
      return null;
    }

    /// <summary>
    /// Reads the comparison table MergeNN leaves in the working directory. For GENOUTDATA "gen.dat"
    /// it reads "gen-comp.csv". A missing file gives an empty string, not an error.
    /// </summary>
    public string GetResultsTable()
    {
      string file = Path.Combine(WorkingDirectory, Path.GetFileNameWithoutExtension(this.GENOUTDATA) + "-comp.csv");
      StringBuilder sb = new StringBuilder();
      if (File.Exists(file))
      {
        using (StreamReader sr = new StreamReader(file))
        {
          while (sr.Peek() >= 0)
          {
            sb.AppendLine(sr.ReadLine());
          }
        }
      }
      return sb.ToString();      
    }

    /// <summary>
    /// First asks the session to deploy the block with the saved network and six variable lists, or
    /// nine when custom inputs exist. Only if that message succeeds are the bounds and descriptions
    /// sent. Dependent and undefined variables are skipped.
    /// </summary>
    public bool Deploy()
    {
      if (this._activeDocument == null)
      {
        return false;
      }

      try
      {
        string savetonnPath = Path.Combine(this.AICurrentSnapshotDirectory, this.SAVETONN);
        string msg = "Document.0:DeployAITrainingExecBlock";
        string bLockName = this.TRAINSETEXC;
        string execVariable = this.InputNN + @"," + this.InputNNUnits + @"," + this.InputNNPhysicalType +@"," + 
                                 this.OutputNN + @"," + this.OutputNNUnits + @"," + this.OutputNNPhysicalType;
        if (!string.IsNullOrEmpty(this.CustomNN))
        {
          execVariable = execVariable + @"," + this.CustomNN + @"," + this.CustomNNUnits + @"," + this.CustomNNPhysicalType;
        }
        string filePath = bLockName + @"," + savetonnPath + @"," + execVariable;
        if (this._activeDocument.IAppSsn.SendMsgToSession(string.Format("{0} {1}", msg, filePath)))
        {
          // Bound specs are keyed by this block, input and output identifier, together with a
          // zero-based index counted separately for each variable category.
          string id = string.Format("{0},{1},{2}", bLockName, this.InputNN, this.OutputNN);

          int variableIndex0 = 0;
          int variableIndex1 = 0;
          int variableIndex2 = 0;
          foreach (ModelVariable varInfo in this.HysysTrainVariables)
          {
            if (varInfo.SimulationType == ModelVariableType.Independent)
            {
              string IndependentString = string.Format("Document.0:{0}.{1}.({2})","EmbeddedAIVariableBound.520",variableIndex0,id);
              this._activeDocument.IAppSsn.SendSpecToSession(IndependentString, varInfo.LowerLimit);
              IndependentString = string.Format("Document.0:{0}.{1}.({2})", "EmbeddedAIVariableBound.521", variableIndex0, id);
              this._activeDocument.IAppSsn.SendSpecToSession(IndependentString, varInfo.UpperLimit);
              IndependentString = string.Format("Document.0:{0}.{1}.({2})", "EmbeddedAIVariableUserDescription.500", variableIndex0, id);
              this._activeDocument.IAppSsn.SendSpecTextToSession(IndependentString, varInfo.UserDescription);
              variableIndex0+=1;
            }
            else if (varInfo.SimulationType == ModelVariableType.Trained)
            {
              string TrainedString = string.Format("Document.0:{0}.{1}.({2})", "EmbeddedAIVariableBound.522", variableIndex1, id);
              this._activeDocument.IAppSsn.SendSpecToSession(TrainedString, varInfo.LowerLimit);
              TrainedString = string.Format("Document.0:{0}.{1}.({2})", "EmbeddedAIVariableBound.523", variableIndex1, id);
              this._activeDocument.IAppSsn.SendSpecToSession(TrainedString, varInfo.UpperLimit);
              TrainedString = string.Format("Document.0:{0}.{1}.({2})", "EmbeddedAIVariableUserDescription.501", variableIndex1, id);
              this._activeDocument.IAppSsn.SendSpecTextToSession(TrainedString, varInfo.UserDescription);
              variableIndex1++;
            }
            else if (varInfo.SimulationType == ModelVariableType.Custom)
            {
              string CustomString = string.Format("Document.0:{0}.{1}.({2})", "EmbeddedAIVariableBound.524", variableIndex2, id);
              this._activeDocument.IAppSsn.SendSpecToSession(CustomString, varInfo.LowerLimit);
              CustomString = string.Format("Document.0:{0}.{1}.({2})", "EmbeddedAIVariableBound.525", variableIndex2, id);
              this._activeDocument.IAppSsn.SendSpecToSession(CustomString, varInfo.UpperLimit);
              CustomString = string.Format("Document.0:{0}.{1}.({2})", "EmbeddedAIVariableUserDescription.502", variableIndex2, id);
              this._activeDocument.IAppSsn.SendSpecTextToSession(CustomString, varInfo.UserDescription);
              variableIndex2++;
            }
          }
        }
        else
        {
          return false;
        }
      }
      catch
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Kills the engine process together with all its descendants. A null or already-exited process
    /// is a no-op. A failure during the walk, such as a child that exits mid-search, is returned as
    /// the message.
    /// </summary>
    public string KillHysysEngine()
    {
      try
      {
        KillProcessFamily(this.HysysEngineProcess);
      }
      catch
      {        
        return "An exception occurred closing the HysysEngine process";
      }

      return null;
    }

    /// <summary>
    /// Does not kill MergeNN. It writes a file named after the config with a .stop extension, for
    /// example "ReactorConfig.stop", in the working directory. It never overwrites an existing stop
    /// file.
    /// </summary>
    public string KillMergeNN()
    {
      try
      {
      
        string file = Path.Combine(WorkingDirectory, this.CFGFILENAME);
        file = Path.ChangeExtension(file, "stop");
        if (!File.Exists(file))
        {
          File.WriteAllText(file, "Terminate MergeNN ...");
        }
      }
      catch
      {
        return "An exception occurred closing the MergeNN process";
      }

      return null;
    }

    /// <summary>
    /// Builds the config as four blocks, Data, Train, NN and EXC, each closed by END. The NN input
    /// list is the independent names plus any custom names, and the output list is the trained
    /// names. The EXC block gets the independent and trained names as input and the dependent names
    /// as output.
    /// </summary>
    private string BuildCFGFile()
    {
      StringBuilder sb = new StringBuilder();

      sb.AppendLine("Data");
      sb.AppendLine(string.Format("   Input {0}", this.INPUTDATA));
      sb.AppendLine(string.Format("   OutDesc {0}", this.OUTDESCDATA));
      sb.AppendLine(string.Format("   GenOut {0}", this.GENOUTDATA));
      sb.AppendLine("END");

      sb.AppendLine();
      sb.AppendLine("Train");
      sb.AppendLine("   Method      momentum adam sgd adam momentum sgd adabound");
      sb.AppendLine(string.Format("   threads      {0}", this.THREADS));
      sb.AppendLine(string.Format("   epochs       {0}", this.EPOCHS));
      sb.AppendLine(string.Format("   learn-rate   {0}", this.LEARNRATE));
      sb.AppendLine(string.Format("   trylr        {0}", this.TRYLR));
      sb.AppendLine(string.Format("   batch-size   {0}", this.BATCHSIZE));
      sb.AppendLine(string.Format("   decay-rate   {0}", this.DECAYRATE));
      sb.AppendLine(string.Format("   cycles       {0}", this.CYCLES));
      sb.AppendLine(string.Format("   lr-mult      {0}", this.LRMULT));
      sb.AppendLine(string.Format("   vip-trial    {0}", this.VIPTRIAL));
      sb.AppendLine(string.Format("   momentum     {0}", this.MOMENTUM));
      sb.AppendLine(string.Format("   rr-stop      {0}", this.RRSTOP));
      sb.AppendLine(string.Format("   nstops       {0}", this.NSTOPS));
      sb.AppendLine(string.Format("   shuffle      {0}", this.SHUFFLE));
      sb.AppendLine(string.Format("   fittype      {0}", this.FITTYPE));
      sb.AppendLine(string.Format("   huber-delta  {0}", this.HUBERDELTA));
      sb.AppendLine(string.Format("   beta1        {0}", this.BETA1));
      sb.AppendLine(string.Format("   beta2        {0}", this.BETA2));
      sb.AppendLine(string.Format("   eps          {0}", this.EPS));
      sb.AppendLine(string.Format("   train-frac   {0}", this.TRAINFRAC));
      sb.AppendLine(string.Format("   valid-weight {0}", this.VALIDWEIGHT));
      sb.AppendLine(string.Format("   num-try      {0}", this.NUMTRY));
      sb.AppendLine(string.Format("   try-cycle    {0}", this.TRYCYCLE));
      sb.AppendLine("END");

      sb.AppendLine();
      sb.AppendLine("; MultiLayer perceptrons (MLP) NN");
      sb.AppendLine(string.Format("NN {0}", this.RUNIDEXC));
      sb.AppendLine("   Type MLP");
      // Restore is written only when starting from the last run and a network name is given.
      // Otherwise training starts from scratch.
      if ((this.STARTOPTION == StartOption.StartFromLastRun) && (!string.IsNullOrEmpty(this.RESTOREFROMNN)))
      {
        sb.AppendLine(string.Format("   Restore {0}", this.RESTOREFROMNN));
      }
      sb.AppendLine(string.Format("   SaveTo {0}", this.SAVETONN));
      sb.AppendLine("   Training 1");
      if (!string.IsNullOrEmpty(CustomNN))
      {
        sb.AppendLine(string.Format("   Input {0} {1}", this.InputNN, this.CustomNN));
      }
      else
      {
        sb.AppendLine(string.Format("   Input {0}", this.InputNN));
      }
      sb.AppendLine(string.Format("   Output {0}", this.OutputNN));
      if (!string.IsNullOrEmpty(EstimateNN))
      {
        sb.AppendLine(string.Format("   Estimate {0}", this.EstimateNN));
      }
      // LAYERS is written as a whole line with no keyword, so the caller must supply its own
      // keyword and indentation.
      sb.AppendLine(string.Format("{0}", this.LAYERS));
      sb.AppendLine("END");

      sb.AppendLine();
      sb.AppendLine("; External Calculation Unit (EXC)");
      sb.AppendLine(string.Format("EXC {0}", this.TRAINSETEXC));
      sb.AppendLine("   DllName   hysysmain.dll");
      sb.AppendLine("   ENTRY     Train_Calc");
      // Only the COM convention adds the Clsid and IID lines, which are read from the session.
      // Other conventions omit both lines.
      if (this.CONVENTION == "COM")
      {
        string tmp1 = this._activeDocument.IAppSsn.GetSpecTextValueFromSession("Document.0:HysysServerCLSID");
        sb.AppendLine(string.Format("   Clsid \"{0}\"", tmp1));
        string tmp2 = this._activeDocument.IAppSsn.GetSpecTextValueFromSession("Document.0:HysysServerIID");
        sb.AppendLine(string.Format("   IID \"{0}\"", tmp2));
      }
      sb.AppendLine(string.Format("   Convention {0}", this.CONVENTION));
      sb.AppendLine(string.Format("   AddPath {0}", this.HysysDllPath));
      sb.AppendLine(string.Format("   Input {0}", this.INPUTEXC));
      sb.AppendLine(string.Format("   Output {0}", this.OUTPUTEXC));
      sb.AppendLine("   Iparam 2   1   0");
      sb.AppendLine("   Rparam 0");
      sb.AppendLine(";             TRAIN-SET     WorkingDir           Units & Physical Types           fit-data");
      // An empty variable-info string is written as a quoted empty string so the Cparam line still
      // has four values.
      if (string.IsNullOrEmpty(this.ExecVarInfoString))
      {
        sb.AppendLine(string.Format("   Cparam 4   {0}  {1}  {2}  {3}", TrainSetCaseName, WorkingDirectory, "\"\"", "fit-data"));
      }
      else
      {
        sb.AppendLine(string.Format("   Cparam 4   {0}  {1}  {2}  {3}", TrainSetCaseName, WorkingDirectory, this.ExecVarInfoString, "fit-data"));
      }
      sb.Append("END");

      return sb.ToString();
    }

    /// <summary>
    /// Looks up a physical-type index by three keys in turn: the unit type string, then the display
    /// name, then the moniker. The first lookup that returns something other than -1 wins. Custom
    /// and undefined variables never use the moniker lookup, and the moniker result is returned
    /// even if it is -1. Without a document the result is "-1".
    /// </summary>
    private string GetHysysVariablePhysicalType(ModelVariableType type, string UnitTypeDispalyName, string UnitTypeString, string Moniker)
    {
      int physicalPropertyIndx = -1;
      if (this._activeDocument == null)
      {
        return String.Format("{0}", physicalPropertyIndx);
      }

      if (!string.IsNullOrEmpty(UnitTypeString))
      {
        string unitTypeMsg = "Document.0:" + "EmbeddedAIUnitType" + "." + "0" + ".({0})";
        unitTypeMsg = string.Format(unitTypeMsg, UnitTypeString);
        physicalPropertyIndx = (int)_activeDocument.IAppSsn.GetSpecValueFromSession(unitTypeMsg);
        if (physicalPropertyIndx != -1)
        {
          return String.Format("{0}", physicalPropertyIndx);
        }
      }

      if (!string.IsNullOrEmpty(UnitTypeDispalyName))
      {
        string unitTypeMsg = "Document.0:" + "EmbeddedAIUnitType" + "." + "1" + ".({0})";
        unitTypeMsg = string.Format(unitTypeMsg, UnitTypeDispalyName);
        physicalPropertyIndx = (int)_activeDocument.IAppSsn.GetSpecValueFromSession(unitTypeMsg);
        if (physicalPropertyIndx != -1)
        {
          return String.Format("{0}", physicalPropertyIndx);
        }
      }

      if (type != ModelVariableType.NotDefined && type != ModelVariableType.Custom && !string.IsNullOrEmpty(Moniker))
      {
        string unitTypeMsg = "Document.0:" + "EmbeddedAIUnitType" + "." + "2" + ".({0})";
        unitTypeMsg = string.Format(unitTypeMsg, Moniker);
        physicalPropertyIndx = (int)_activeDocument.IAppSsn.GetSpecValueFromSession(unitTypeMsg);
        return String.Format("{0}", physicalPropertyIndx);
      }

      return String.Format("{0}", physicalPropertyIndx);
    }

    /// <summary>
    /// First tries a recursive delete. On an IO or access error it waits for MergeNN processes to
    /// disappear, then deletes top-level files one by one, recurses into subfolders, and removes
    /// the folder. The wait loop sleeps 2 s after each check and breaks only when the captured list
    /// was empty, so it waits between 2 s and 10 s.
    /// </summary>
    private static void DeleteDirectory(string dirName, bool manually = false)
    {
      if(manually)
      {
        // Check Running Processes.
        for (int i = 0; i < 5; i++)
        {
          Process[] processes = System.Diagnostics.Process.GetProcessesByName("MergeNN");
          Thread.Sleep(2000);
          if (processes.Length == 0)
          {
            break; // No MergeNN.exe.
          }
        }

        string[] files = Directory.GetFiles(dirName, "*.*", SearchOption.TopDirectoryOnly);
        foreach (string file in files)
        {
          System.IO.File.Delete(file);
        }
        string[] dirs = Directory.GetDirectories(dirName);
        foreach (string dir in dirs)
        {
          DeleteDirectory(dir, false);
        }

        Directory.Delete(dirName, false);
      }
      else
      {
        try
        {
          Directory.Delete(dirName, true);
        }
        catch (System.IO.IOException)
        {
          DeleteDirectory(dirName, true); // Delete Files Manually
        }
        catch (System.UnauthorizedAccessException)
        {
          DeleteDirectory(dirName, true); // Delete Files Manually
        }
      }
    }

    /// <summary>
    /// Appends each directory not already present, with a case-insensitive substring test. For
    /// example, Path "C:\A;C:\B" with ["c:\b", "D:\x"] becomes "C:\A;C:\B;D:\x".
    /// </summary>
    private string StartinfoPath(string path, List<string> pathsToAdd)
    {
      string tempPath = path;
      foreach (string eachPath in pathsToAdd)
      {
        if (!tempPath.ToLower().Contains(eachPath.ToLower()))
        {
          tempPath = tempPath + ";" + eachPath;
        }
      }
      return tempPath;
    }

    private void MergeNNExitHandler(object sender, EventArgs e)
    {
      this.MergeNNProcessExited = true;
    }

    /// <summary>
    /// Finds children through the WMI query on ParentProcessID and recurses, so the deepest
    /// descendants are killed before their parents. Killing the parent first could leave children
    /// running without a parent.
    /// </summary>
    private static void KillProcessFamily(Process process)
    {
      if (process != null && !process.HasExited && process.Id != 0)
      {
        var searcher = new ManagementObjectSearcher("Select * From Win32_Process Where ParentProcessID=" + process.Id);
        foreach (var o in searcher.Get())
        {
          var child = (ManagementObject)o;
          KillProcessFamily(Process.GetProcessById(Convert.ToInt32(child["ProcessID"])));
        }
        process.Kill();
      }
    }
  }
}
