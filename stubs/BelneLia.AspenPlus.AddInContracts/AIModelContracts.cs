// Stand-in for the AI model contracts of the add-in contracts (BelneLia.AspenPlus.AddInContracts): the variables, the network configuration and the training events an AI add-in hands the host.
using System;
using System.Collections.Generic;

namespace BelneLia.AspenPlus.AddInContracts
{
    /// <summary>How a tagged variable enters the model.</summary>
    public enum TaggedVariableType
    {
        Independent,
        Custom,
    }

    /// <summary>A simulation variable tagged for training: an input or an output of the model.</summary>
    public partial class TaggedVariable
    {
        public string Name { get; set; }
        public string CxsPath { get; set; }
        public string Description { get; set; }
        public bool IsInput { get; set; }
        public TaggedVariableType VariableType { get; set; }
        public string Units { get; set; }
        public string UnitType { get; set; }
        public string UnitTypeDisplayName { get; set; }
        public double LowerLimit { get; set; }
        public double UpperLimit { get; set; }
    }

    /// <summary>A variable the network is trained to estimate.</summary>
    public partial class TrainedVariable
    {
        public string Name { get; set; }
        public string CxsPath { get; set; }
        public string Description { get; set; }
        public string Units { get; set; }
        public string UnitType { get; set; }
        public string UnitTypeDisplayName { get; set; }
        public double LowerLimit { get; set; }
        public double UpperLimit { get; set; }
        public double Initial { get; set; }
        public bool Initial_UserEntered { get; set; }
    }

    /// <summary>Whether training starts from the network of the last run (0 starts anew).</summary>
    public enum StartOption
    {
        StartFromLastRun = 1,
    }

    /// <summary>The outcome of a training run, numbered as the trainer's status codes.</summary>
    public enum TrainingResultStatus
    {
        ErrorOccurred = 1,
    }

    /// <summary>A neuron's activation function; its name is written into the trainer's configuration.</summary>
    public enum ActivationFunction
    {
        LeakyRELU,
    }

    /// <summary>The loss the trainer fits with; written as its number.</summary>
    public enum FitType
    {
    }

    public partial class HiddenLayer
    {
        public int NumberOfNeurons { get; set; }
        public ActivationFunction ActivationFunction { get; set; }
        public double ActivationParameter { get; set; }
    }

    public partial class Neuron
    {
        public ActivationFunction ActivationFunction { get; set; }
        public double ActivationParameter { get; set; }
    }

    public partial class OutputLayer
    {
        private readonly List<Neuron> _neurons = new List<Neuron>();
        public IList<Neuron> Neurons { get { return _neurons; } }
    }

    /// <summary>The settings of a training run, as the add-in hands them to the host.</summary>
    public partial class NeuralNetworkConfiguration
    {
        private readonly List<HiddenLayer> _hiddenLayers = new List<HiddenLayer>();
        private readonly OutputLayer _outputLayer = new OutputLayer();

        public IList<HiddenLayer> HiddenLayers { get { return _hiddenLayers; } }
        public OutputLayer OutputLayer { get { return _outputLayer; } }
        public bool ParallelComputing { get; set; }
        public double TrainingSetFraction { get; set; }
        public int NumberOfEpochs { get; set; }
        public double LearningRate { get; set; }
        public bool AdaptiveLearningRate { get; set; }
        public int BatchSize { get; set; }
        public FitType FitType { get; set; }
        public bool FitScale { get; set; }
        public double HuberDelta { get; set; }
        public int Cycles { get; set; }
        public double DecayRate { get; set; }
        public double RRStop { get; set; }
        public int NumberOfStopsToTerminate { get; set; }
        public double LRMultiplier { get; set; }
        public bool ShuffleTrainingSetOnEachPass { get; set; }
        public int VIPTrials { get; set; }
        public double Momentum { get; set; }
        public double AdamBeta1 { get; set; }
        public double AdamBeta2 { get; set; }
        public double AdamEps { get; set; }
        public double ValidWeight { get; set; }
        public int NumTry { get; set; }
        public int TryCycle { get; set; }
        public StartOption StartOption { get; set; }
        public string FnnFileForLastRun { get; set; }
    }

    /// <summary>One iteration reported by the trainer: its number and the training and validation errors.</summary>
    public partial class NNIterationStepEventArgs : EventArgs
    {
        public NNIterationStepEventArgs(int iteration, double trainingError, double validationError)
        {
        }
    }

    /// <summary>The result of the AI licence check.</summary>
    public partial class AILicenseCheckedEventArgs : EventArgs
    {
        public AILicenseCheckedEventArgs(bool isLicenseValid)
        {
        }
    }
}
