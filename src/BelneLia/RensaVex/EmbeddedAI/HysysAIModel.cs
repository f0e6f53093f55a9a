/*
 * Drives a neural-network training run for the active simulation document. It checks an AI feature
 * flag on the document session, builds a HysysAITrainModel, and writes input CSVs and option
 * values into that model's working directory. The engine step and then the MergeNN step run on a
 * background task. Initialize must come before BeginTrain, because training uses _model and the
 * output handlers Initialize attaches. Between stages the task checks _stoppedByUser, so StopTrain
 * can kill whichever step is flagged as running. Callers get progress only through the status,
 * iteration and completion events, and these are raised from background threads.
 */
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.AspenPlus.AddInContracts;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BelneLia.RensaVex.Infrastructure;

namespace BelneLia.RensaVex.EmbeddedAI
{
    public class HysysAIModel : IAIModel
    {
        private HysysAITrainModel _model;
        private IUnityContainer _container;
        private IShellApplication _application;
        /// <summary>
        /// Set once in the constructor, so later changes to the application's active document are
        /// not seen by this instance. If it is null, every feature check fails and no status
        /// messages reach the session.
        /// </summary>
        private HysysDocument _activeDocument;
        private bool _stoppedByUser;
        private bool _isRunningHysysEngine;
        private bool _isRunningMergeNN;
        /// <summary>
        /// This flag is static, so all instances share it. Each run resets it, and the first
        /// MergeNN output line clears it, so "Starting training run ..." is sent once per run.
        /// </summary>
        private static bool _showStartTrainingMsg = true;
        
        public event EventHandler<TrainingResultStatus> TrainingCompleted;
        public event EventHandler<NNIterationStepEventArgs> NNIterationStepEvent;
        public event EventHandler<string> TrainingMessageEvent;
        public event EventHandler<AILicenseCheckedEventArgs> AILicenseCheckedEvent;

        public ITrainModel Model
        {
            get { return _model; }
        }

        public string ModelName { get; set; }

        /// <summary>
        /// Returns the active document only when the application is the HysysApplication type and
        /// the document is a HysysDocument; in every other case it returns null.
        /// </summary>
        private HysysDocument activeDocument
        {
            get
            {
                if (_application is Modules.HysysApplication.HysysApplication appForHysys)
                {
                    if (appForHysys.ActiveDocument is HysysDocument activeDoc)
                        return activeDoc;
                }
                return null;
            }
        }

        public HysysAIModel(IUnityContainer container, IShellApplication application)
        {
            _container = container;
            _application = application;
            _activeDocument = activeDocument;
        }

        public string GetResultsTable()
        {
            return _model.GetResultsTable();
        }

        public void Initialize(string csvConditionedData, Dictionary<string, TaggedVariable> taggedVariableDictionary,
            IEnumerable<TrainedVariable> trainedVariables, NeuralNetworkConfiguration nnConfig, string fnnFileName = null)
        {
            // If the feature check fails, this returns with _model unchanged. If adding variables
            // returns false, setup stops before any file is written.
            if (AITrainingLicenseCheck() == false)
                return;

            _model = new HysysAITrainModel(_activeDocument, ModelName);

            if (_model.AddAccessibleVariablesToTrainModel(taggedVariableDictionary, trainedVariables) == false)
                return;
            
            //Make sure the csv variables all refer to fixed xml tag
            foreach (var taggedVar in taggedVariableDictionary)
            {
                // This is plain text replacement. Every occurrence of each dictionary key anywhere
                // in the CSV text, headers and values alike, becomes that variable's Name, in
                // dictionary enumeration order.
                csvConditionedData = csvConditionedData.Replace(taggedVar.Key, taggedVar.Value.Name);
            }

            _model.CreateWorkingDirectory();

            _model.INPUTDATA = ModelName + "Data.csv";
            _model.OUTDESCDATA = ModelName + "Outdesc.csv";
            // The working directory is created first because both CSV files are written straight
            // into it.
            GenerateConditionedCsvFile(Path.Combine(_model.WorkingDirectory, _model.INPUTDATA), csvConditionedData);
            GenerateTrainedVariablesCsvFile(Path.Combine(_model.WorkingDirectory, _model.OUTDESCDATA), trainedVariables);

            // Takes the eight characters just before the last '.' in the working-directory path;
            // e.g. a path ending "Run_ab12cd34.tmp" gives "ab12cd34". Substring throws if the path
            // has no '.' or fewer than eight characters come before the last one.
            var extPart = _model.WorkingDirectory.Substring(_model.WorkingDirectory.LastIndexOf(".") - 8, 8);
            // Results
            _model.GENOUTDATA = ModelName + "Results.csv";

            //Trained neural network for export
            if (string.IsNullOrEmpty(fnnFileName))
            {
                // Default export name: ModelName "Reactor" with suffix "ab12cd34" gives
                // "Reactor_ab12cd34.fnn". A name passed by the caller is used as given.
                _model.SAVETONN = ModelName + "_" + extPart + ".fnn";
            }
            else
            {
                _model.SAVETONN = fnnFileName;
            }

            _model.RUNIDEXC = ModelName  + "Input";
            _model.TRAINSETEXC = ModelName;

            // Options
            _model.THREADS = nnConfig.ParallelComputing ? "999" : "0";
            _model.CONVENTION = nnConfig.ParallelComputing ? "COM" : "C";


            // Build NN configuration parameter
            _model.TRAINFRAC = nnConfig.TrainingSetFraction.ToString(CultureInfo.InvariantCulture);
            // Numeric options are formatted with the invariant culture, so decimals always use
            // '.'. A learning rate of 0.001 stays "0.001" even on a locale that writes "0,001".
            // Booleans become "1" or "0".
            _model.EPOCHS = nnConfig.NumberOfEpochs.ToString(CultureInfo.InvariantCulture);
            _model.LEARNRATE = nnConfig.LearningRate.ToString(CultureInfo.InvariantCulture);
            _model.TRYLR = nnConfig.AdaptiveLearningRate ? "1" : "0";
            _model.BATCHSIZE = nnConfig.BatchSize.ToString(CultureInfo.InvariantCulture);
            // FitType is written as its underlying integer value, not its name.
            _model.FITTYPE = ((int)nnConfig.FitType).ToString(CultureInfo.InvariantCulture);
            _model.FITSCALE = nnConfig.FitScale ? "1" : "0";
            _model.HUBERDELTA = nnConfig.HuberDelta.ToString(CultureInfo.InvariantCulture);
            _model.CYCLES = nnConfig.Cycles.ToString(CultureInfo.InvariantCulture);
            _model.DECAYRATE = nnConfig.DecayRate.ToString(CultureInfo.InvariantCulture);
            _model.RRSTOP = nnConfig.RRStop.ToString(CultureInfo.InvariantCulture);
            _model.NSTOPS = nnConfig.NumberOfStopsToTerminate.ToString(CultureInfo.InvariantCulture);
            _model.LRMULT = nnConfig.LRMultiplier.ToString(CultureInfo.InvariantCulture);
            _model.SHUFFLE = nnConfig.ShuffleTrainingSetOnEachPass ? "1" : "0";
            _model.VIPTRIAL = nnConfig.VIPTrials.ToString(CultureInfo.InvariantCulture);
            _model.MOMENTUM = nnConfig.Momentum.ToString(CultureInfo.InvariantCulture);
            _model.BETA1 = nnConfig.AdamBeta1.ToString(CultureInfo.InvariantCulture);
            _model.BETA2 = nnConfig.AdamBeta2.ToString(CultureInfo.InvariantCulture);
            _model.EPS = nnConfig.AdamEps.ToString(CultureInfo.InvariantCulture);
            // Multi-line layer block; see GetNNLayerString for its format.
            _model.LAYERS = GetNNLayerString(nnConfig);

            _model.VALIDWEIGHT = nnConfig.ValidWeight.ToString(CultureInfo.InvariantCulture);
            _model.NUMTRY = nnConfig.NumTry.ToString(CultureInfo.InvariantCulture);
            _model.TRYCYCLE = nnConfig.TryCycle.ToString(CultureInfo.InvariantCulture);

            // Start option
            _model.STARTOPTION = nnConfig.StartOption;
            // Cleared first, so a restore file is named only when the last-run option is chosen
            // and its file exists. Otherwise the run proceeds with none.
            _model.RESTOREFROMNN = null;
            if (nnConfig.StartOption == StartOption.StartFromLastRun &&
                !string.IsNullOrEmpty(nnConfig.FnnFileForLastRun) &&
                File.Exists(nnConfig.FnnFileForLastRun))
            {
                // The file is copied into the working directory and only its bare name is stored,
                // so the name refers to that copy.
                CopyFileToWorkingDirectory(nnConfig.FnnFileForLastRun);
                _model.RESTOREFROMNN = Path.GetFileName(nnConfig.FnnFileForLastRun);
            }

            _model.SetPaths();

            _model.DumpHysysTrainSetCase();
            _model.DumpCFGFile();

            // The handlers are attached last. During training they forward engine output to the
            // session and parse MergeNN progress lines.
            _model.HysysEngineOutputHandler = HysysEngineOutputHandler;
            _model.MergeNNOutputHandler = MergeNNOutputHandler;
        }

        public void BeginTrain()
        {
            if (AITrainingLicenseCheck() == false)
                return;

            // Starts TrainingThreadFunc on a thread-pool task and returns at once. The result is
            // reported only through TrainingCompleted; the task is not awaited, so exceptions
            // inside it do not reach this caller.
            var trainTask = new Task(TrainingThreadFunc);
            trainTask.Start();
        }

        public void StopTrain()
        {
            // The flag is set before any kill. When the killed step returns, the training task
            // then takes its user-terminated branch rather than reporting a failure, and MergeNN
            // output lines are ignored from then on.
            _stoppedByUser = true;
            // Only a step currently marked as running is killed. If neither flag is set, just the
            // flag and the message take effect.
            if (_isRunningHysysEngine)
            {
                _model.KillHysysEngine();
            }
            if (_isRunningMergeNN)
            {
                _model.KillMergeNN();
            }
            SendTrainingStatusMessage("Training is being terminated, please wait ...");
        }

        public void TrainingThreadFunc()
        {
            _showStartTrainingMsg = true;
            // The subscriber list is read once here, so handlers added during the run are not
            // called for this run.
            EventHandler<TrainingResultStatus> handler = TrainingCompleted;
            SendTrainingStatusMessage("Initialize training ...");

            var mergnn = _model.MergeNNStatus; 
            // _stoppedByUser is only ever set, never cleared, in this class. Once StopTrain has
            // been called, every later run on this instance ends here with ErrorOccurred.
            if (_stoppedByUser)
            {
                SendTrainingStatusMessage("Training terminated by user ...");
                if (handler != null) handler(this, TrainingResultStatus.ErrorOccurred);
                return;
            }

            _isRunningHysysEngine = true;
            // A non-empty string from the engine step counts as a failure. If the user stopped the
            // run, the check below reports termination instead.
            var msgError = _model.RunHysysEngine();
            _isRunningHysysEngine = false;
            if (!string.IsNullOrEmpty(msgError) && !_stoppedByUser)
            {
                SendTrainingStatusMessage("Failed to obtain training-set ...");
                if (handler != null) handler(this, TrainingResultStatus.ErrorOccurred);
                return;
            }

            if (_stoppedByUser)
            {
                SendTrainingStatusMessage("Training terminated by user ...");
                if (handler != null) handler(this, TrainingResultStatus.ErrorOccurred);
                return;
            }

            
            _isRunningMergeNN = true;
            SendTrainingStatusMessage("Configuring neural network ...");
            // The MergeNN status read after this step, cast to TrainingResultStatus, is the final
            // result, even when the user stopped the run.
            _model.RunMergeNN();
            mergnn = _model.MergeNNStatus;
            _isRunningMergeNN = false;


            if (_stoppedByUser)
            {
                SendTrainingStatusMessage("Training terminated by user ...");
            }
            else
            {
                SendTrainingStatusMessage("Training run complete ...");
            }
            // Remove the stop file if existed
            var fileName = Path.Combine(_model.WorkingDirectory, _model.CFGFILENAME);
            // The stop file has the configuration file's path with its extension replaced, e.g.
            // "Reactor.cfg" becomes "Reactor.stop". It is deleted whether the run finished or was
            // stopped.
            fileName = Path.ChangeExtension(fileName, "stop");
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            if (handler != null)
                handler(this, (TrainingResultStatus)mergnn);
        }

        public bool Deploy(Dictionary<string, TaggedVariable> taggedVariableDictionary, IEnumerable<TrainedVariable> trainedVariables, string snapshotFolder)
        {
            if (AITrainingLicenseCheck() == false)
                return false;

            // Reuses the model built by Initialize if there is one; otherwise a new model is
            // created just for deployment.
            if (_model == null)
                _model = new HysysAITrainModel(_activeDocument, ModelName);

            if (_model.AddAccessibleVariablesToTrainModel(taggedVariableDictionary, trainedVariables) == false)
                return false;

            _model.AICurrentSnapshotDirectory = snapshotFolder;

            return _model.Deploy();
        }

        public IEnumerable<string> CopyOutputFiles(string destFolder)
        {
            var lst = new List<string>();
            // With no model, returns an empty list and does not create the destination folder.
            if (_model == null)
                return lst;

            // Eight names, three of them derived from others. INPUTDATA "ReactorData.csv" adds
            // "ReactorData-scale.csv". GENOUTDATA "ReactorResults.csv" adds
            // "ReactorResults-comp.csv" and "ReactorResults-misc.csv".
            var relatedFiles = new[] { _model.SAVETONN, _model.INPUTDATA,
                Path.GetFileNameWithoutExtension(_model.INPUTDATA) + "-scale.csv",
                _model.OUTDESCDATA,
                _model.GENOUTDATA,
                Path.GetFileNameWithoutExtension(_model.GENOUTDATA) + "-comp.csv",
                Path.GetFileNameWithoutExtension(_model.GENOUTDATA) + "-misc.csv",
                _model.CFGFILENAME
            };

            if (Directory.Exists(destFolder) == false)
            {
                Directory.CreateDirectory(destFolder);
            }

            // Each file is copied on its own and overwrites any existing copy. A failed copy is
            // logged with its stack trace and skipped, so the returned list names only the files
            // that were copied.
            foreach (var relatedFile in relatedFiles)
            {
                try
                {
                    var srcFileName = Path.Combine(_model.WorkingDirectory, relatedFile);
                    var destFileName = Path.Combine(destFolder, relatedFile);
                    File.Copy(srcFileName, destFileName, true);
                    lst.Add(relatedFile);
                }
                catch (Exception ex)
                {
                    var msg =
                        string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace);
                    SystemEnvironment.Logger.Log(msg, Category.Exception, Priority.High);
                }
            }
            return lst;
        }
        public string DeleteWorkingDirectory()
        {
            if (_model != null)
            {
                return _model.DeleteWorkingDirectory();
            }
            else
            {
                return "AI model was not existed";
            }
        }

        public void CheckLicense()
        {
            // Runs the check on a background task. The result comes only through
            // AILicenseCheckedEvent, raised on that task's thread.
            var task = new Task(AITrainingLicenseCheckTask);
            task.Start();
        }

        private bool AITrainingLicenseCheck()
        {
            if (_activeDocument != null)
            {
                // Passes only when the session value casts to the integer 1. Any other value, or
                // no active document, gives false.
                var activeFeaturesFlags = _activeDocument.IAppSsn.GetSpecValueFromSession("Document.0:Boolean.707");
                if ((int)activeFeaturesFlags != 1)
                    return false;
                else
                    return true;
            }
            return false;
        }

        private void HysysEngineOutputHandler(object sender, DataReceivedEventArgs e)
        {
            // Forwards each non-empty engine output line to the document session. Empty lines are
            // ignored, and so is every line when there is no document.
            if(!string.IsNullOrEmpty(e.Data))
                _activeDocument?.IAppSsn.SendErrorMsgToEngine(e.Data);
        }

        private void MergeNNOutputHandler(object sender, DataReceivedEventArgs e)
        {
            var strOutput = e.Data;

            // Once the user has stopped training, remaining output lines are dropped.
            if (_stoppedByUser || string.IsNullOrEmpty(strOutput))
                return;

            // The sleeps in this method run on the thread that delivers the process output. They
            // pace status updates and delay handling of the lines that follow.
            if(_showStartTrainingMsg)
            {
                _showStartTrainingMsg = false;
                SendTrainingStatusMessage("Starting training run ...");
                Thread.Sleep(1500); //A 1.5 second delay to allow the iteration refreshed before a "running" message
            }

            var showOrigTrainMsg = true;

            var iterHandler = NNIterationStepEvent;
            if (iterHandler != null)
            {
                //"iter x train-err x valid-err x"
                var tokens = strOutput.Split(' ');
                int iter;
                double trainErr, validErr;
                // Needs exactly eight tokens split on single spaces. For example, "iter 12
                // train-err 0.034 valid-err 0.041 x y" gives iteration 12 with errors 0.034 and
                // 0.041. The last two tokens are not checked, and a line of any other shape is
                // sent as a plain message.
                if (tokens != null && tokens.Length == 8 && tokens[0] == "iter" && tokens[2] == "train-err" && tokens[4] == "valid-err" && 
                    int.TryParse(tokens[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out iter) && 
                    double.TryParse(tokens[3], NumberStyles.Number, CultureInfo.InvariantCulture, out trainErr) && 
                    double.TryParse(tokens[5], NumberStyles.Number, CultureInfo.InvariantCulture, out validErr))
                {
                    iterHandler(this, new AspenPlus.AddInContracts.NNIterationStepEventArgs(iter, trainErr, validErr));
                    if(iter == 0) //A 0.5 second delay so each iteration is updated in the status bar smoothly without sudden refreshs
                    {
                        Thread.Sleep(500); 
                    }
                    // A parsed line still goes to the session but not to TrainingMessageEvent,
                    // because iteration subscribers receive it as structured values.
                    showOrigTrainMsg = false;
                }
            }
            SendTrainingStatusMessage(strOutput, showOrigTrainMsg);
            if(showOrigTrainMsg) //A 0.5 second delay so each original output message can be shown in the status bar smoothly 
            {
                Thread.Sleep(500); 
            }
        }

        /// <summary>
        /// Example: one hidden layer of 10 LeakyRELU neurons with parameter 0.01, plus two
        /// LeakyRELU output neurons with 0.1, gives "   nLayer 2", "   Layer 10 LeakyRELU 0.01" and
        /// "   Layer 2 LeakyRELU 0.1 LeakyRELU 0.1". Only LeakyRELU carries a parameter; other
        /// functions are written by enum name alone. The last line has no trailing newline.
        /// </summary>
        private string GetNNLayerString(NeuralNetworkConfiguration nnConfig)
        {
            var builder = new StringBuilder();

            var countLayer = nnConfig.HiddenLayers.Count() + 1; //A output layer for merge-nn
            builder.AppendLine(string.Format("   nLayer {0}", countLayer));
            foreach (var hiddenLayer in nnConfig.HiddenLayers)
            {
                if (hiddenLayer.ActivationFunction == ActivationFunction.LeakyRELU)
                {
                    builder.AppendLine(string.Format("   Layer {0} {1} {2}", hiddenLayer.NumberOfNeurons,
                        hiddenLayer.ActivationFunction, hiddenLayer.ActivationParameter.ToString(CultureInfo.InvariantCulture)));
                }
                else
                {
                    builder.AppendLine(string.Format("   Layer {0} {1}", hiddenLayer.NumberOfNeurons,
                        hiddenLayer.ActivationFunction));
                }
            }
            // The output layer fits on one line: its neuron count, then each neuron's function in
            // order.
            builder.Append(string.Format("   Layer {0}", nnConfig.OutputLayer.Neurons.Count()));
            foreach (var neuron in nnConfig.OutputLayer.Neurons)
            {
                builder.Append(string.Format(" {0}", neuron.ActivationFunction));
                if (neuron.ActivationFunction == ActivationFunction.LeakyRELU)
                {
                    builder.Append(" " + neuron.ActivationParameter.ToString(CultureInfo.InvariantCulture));
                }
            }
            return builder.ToString();
        }

        private void GenerateConditionedCsvFile(string fileName, string csvStr)
        {
            File.WriteAllText(fileName, csvStr);
        }

        /// <summary>
        /// Writes a transposed table with one column per variable and five rows: names, "notrans",
        /// "subdiv", lower limits and upper limits. Variables A(0,10) and B(-1,1) give "A,B",
        /// "notrans,notrans", "subdiv,subdiv", "0,-1" and "10,1". With no variables it writes five
        /// empty lines.
        /// </summary>
        private void GenerateTrainedVariablesCsvFile(string fileName,
            IEnumerable<TrainedVariable> trainedVariables)
        {
            // Trained Variables csv file 
            var csvFileArray = new[] { new List<string>(), new List<string>(), new List<string>(), new List<string>(), new List<string>() };
            foreach (var trainedVariable in trainedVariables)
            {
                csvFileArray[0].Add(trainedVariable.Name ?? "");
                csvFileArray[1].Add("notrans");
                csvFileArray[2].Add("subdiv");
                csvFileArray[3].Add(trainedVariable.LowerLimit.ToString(CultureInfo.InvariantCulture)??"");
                csvFileArray[4].Add(trainedVariable.UpperLimit.ToString(CultureInfo.InvariantCulture)??"");
            }

            using (var sw = new StreamWriter(fileName))
            {
                foreach (var line in csvFileArray)
                {
                    sw.WriteLine(string.Join(",", line));
                }
                sw.Flush();
            }
        }
        private void SendTrainingStatusMessage(string msg, bool showOrigTrainMsg = true)
        {
            // Every message goes to the document session. It is also raised through
            // TrainingMessageEvent only when showOrigTrainMsg is true.
            _activeDocument?.IAppSsn.SendErrorMsgToEngine(msg);

            if (showOrigTrainMsg)
            {
                var trainingMessageEventHandler = TrainingMessageEvent;
                if (trainingMessageEventHandler != null)
                {
                    trainingMessageEventHandler(this, msg);
                }
            }
        }

        /// <summary>
        /// Copy file, which has filePath as full path file name, 
        /// into AI traning working directory
        /// </summary>
        /// <param name="filePath">File has named with full path</param>
        private void CopyFileToWorkingDirectory(string filePath)
        {
            var fileName = Path.GetFileName(filePath);
            // Overwrites any file of the same name already in the working directory.
            File.Copy(filePath, Path.Combine(_model.WorkingDirectory, fileName), true);
        }

        private void AITrainingLicenseCheckTask()
        {
            var isLicesnseValid = AITrainingLicenseCheck();
            var aiLicenseCheckedEventHandler = AILicenseCheckedEvent;
            if (aiLicenseCheckedEventHandler != null)
            {
                aiLicenseCheckedEventHandler(this, new AILicenseCheckedEventArgs(isLicesnseValid));
            }
        }
    }
}
