/*
 * Calls two private HysysAIModel methods by reflection on an instance from GetUninitializedObject,
 * so no constructor runs and only the method under test executes. Both tests switch the current
 * culture to de-DE, whose decimal separator is a comma, to show that numbers are written with a
 * period whatever the culture. The culture is restored in a finally block, and the CSV test also
 * deletes its temporary file there, so a failed assertion leaves neither behind.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using BelneLia.AspenPlus.AddInContracts;
using BelneLia.RensaVex.EmbeddedAI;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// What the AI model writes for the trainer: the trained-variables CSV and the layer lines of
    /// the configuration file (both written by Initialize after its licence check on the WPF-bound document).
    /// </summary>
    public class AiModelTests
    {
        [Fact]
        public void TrainedVariablesCsvHoldsNamesTransformsAndLimitsInvariantly()
        {
            // GetTempFileName creates an empty file, which the method then overwrites.
            string file = Path.GetTempFileName();
            CultureInfo saved = CultureInfo.CurrentCulture;
            // Under de-DE, a culture-sensitive write would give "10,5", which would also be read
            // as two comma-separated fields.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // The second variable has a null name, so the expected CSV shows how a missing
                // name is written.
                var variables = new List<TrainedVariable>
                {
                    new TrainedVariable { Name = "FeedT", LowerLimit = 10.5, UpperLimit = 90 },
                    new TrainedVariable { Name = null, LowerLimit = -1, UpperLimit = 0.25 },
                };
                object model = RuntimeHelpers.GetUninitializedObject(typeof(HysysAIModel));
                typeof(HysysAIModel).GetMethod("GenerateTrainedVariablesCsvFile", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(model, new object[] { file, variables });

                // The CSV is transposed, with one row per attribute and one column per variable.
                // The names row writes the null name as an empty field ("FeedT,"), each variable
                // gets "notrans" and "subdiv", and the limit rows give "10.5,-1" and "90,0.25",
                // with 90 written without a fraction.
                Assert.Equal(new[] { "FeedT,", "notrans,notrans", "subdiv,subdiv", "10.5,-1", "90,0.25" }, File.ReadAllLines(file));
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
                File.Delete(file);
            }
        }

        [Fact]
        public void LayerLinesCountTheOutputLayerAndCarryLeakyReluParametersInvariantly()
        {
            // Two hidden layers plus a two-neuron output layer, with distinct parameters so each
            // can be found in the output.
            var config = new NeuralNetworkConfiguration();
            config.HiddenLayers.Add(new HiddenLayer { NumberOfNeurons = 10, ActivationFunction = ActivationFunction.LeakyRELU, ActivationParameter = 0.01 });
            config.HiddenLayers.Add(new HiddenLayer { NumberOfNeurons = 5, ActivationFunction = ActivationFunction.LeakyRELU, ActivationParameter = 0.2 });
            config.OutputLayer.Neurons.Add(new Neuron { ActivationFunction = ActivationFunction.LeakyRELU, ActivationParameter = 0.5 });
            config.OutputLayer.Neurons.Add(new Neuron { ActivationFunction = ActivationFunction.LeakyRELU, ActivationParameter = 1.5 });
            CultureInfo saved = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                object model = RuntimeHelpers.GetUninitializedObject(typeof(HysysAIModel));
                var layers = (string)typeof(HysysAIModel).GetMethod("GetNNLayerString", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(model, new object[] { config });

                // nLayer 3 counts both hidden layers and the output layer. Each hidden line gives
                // the neuron count, function and parameter, and the output line gives the neuron
                // count 2 followed by one function and parameter pair per neuron. Every line is
                // indented by three spaces.
                Assert.Equal(new[] { "   nLayer 3", "   Layer 10 LeakyRELU 0.01", "   Layer 5 LeakyRELU 0.2", "   Layer 2 LeakyRELU 0.5 LeakyRELU 1.5" },
                    layers.Split(System.Environment.NewLine));
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }
        }
    }
}
