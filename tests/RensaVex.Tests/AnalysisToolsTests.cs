/*
 * Tests several analysis helpers in isolation. Private members are reached by reflection on
 * instances from GetUninitializedObject, and any field a method reads is set directly, because no
 * constructor has run. The energy-analysis check gets its document path from a DispatchProxy
 * messenger, the overlay tests sort plain AcsUoBlock lists with OverlayComparator, and the PSV
 * command strings are built under a de-DE culture that is restored afterwards.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using BelneLia.Adb.Acs;
using BelneLia.RensaVex.Modules.ActivationDashboard;
using BelneLia.RensaVex.Modules.PSV;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// Energy analysis runs only on a case saved as .hsc/.hscz; the economics item list
    /// and the order the overlay takes its top-N blocks in; the PSV command strings and the
    /// names the PSV messager refuses.
    /// </summary>
    public class AnalysisToolsTests
    {
        /// <summary>
        /// The cases show the extension match ignores case (.HSCZ passes) and looks only at the
        /// last extension (.hsc.bak fails), and that a null path gives false rather than an
        /// exception.
        /// </summary>
        [Theory]
        [InlineData(@"C:\cases\plant.hsc", true)]
        [InlineData(@"C:\cases\plant.HSCZ", true)]
        [InlineData(@"C:\cases\plant.hsc.bak", false)]
        [InlineData(null, false)]
        public void EnergyAnalysisAcceptsOnlyHysysCaseFiles(string documentPath, bool valid)
        {
            // IsReady also asks the (stand-in, always off) analysis licence, so the check is called itself.
            var agent = (EnergyAnalysisAgent)RuntimeHelpers.GetUninitializedObject(typeof(EnergyAnalysisAgent));
            var info = DispatchProxy.Create<IHostApplicationInfoMessenger, DocumentInfo>();
            ((DocumentInfo)(object)info).Path = documentPath;
            // The check reads its path through _appInfo, which is empty on an uninitialized agent,
            // so the proxy is put there directly.
            typeof(EnergyAnalysisAgent).GetField("_appInfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(agent, info);

            object result = typeof(EnergyAnalysisAgent).GetMethod("CheckValidExtensionsForEA", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(agent, null);

            Assert.Equal(valid, (bool)result);
        }

        public class DocumentInfo : DispatchProxy
        {
            public string Path;
            protected override object Invoke(MethodInfo method, object[] args)
            {
                // Only the CurrentDocumentPath getter is answered, and every other member of the
                // messenger returns null.
                return method.Name == "get_CurrentDocumentPath" ? Path : null;
            }
        }

        /// <summary>
        /// Three Item elements give three strings in document order, while an empty string gives an
        /// empty list rather than one empty item.
        /// </summary>
        [Theory]
        [InlineData("<Item>E-100</Item><Item>P-100</Item><Item>V-100</Item>", new[] { "E-100", "P-100", "V-100" })]
        [InlineData("", new string[0])]
        public void SelectedUnitOpsStringIsSplitIntoItems(string items, string[] expected)
        {
            // The partial-costing command passes the list on to a WPF progress dialog, so the split is called itself.
            var agent = RuntimeHelpers.GetUninitializedObject(typeof(EconomicAnalysisAgent));
            var list = (List<string>)typeof(EconomicAnalysisAgent).GetMethod("GetDataItemList", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(agent, new object[] { items });

            Assert.Equal(expected, list.ToArray());
        }

        /// <summary>
        /// Each category sorts by one field: utility for Operating Cost (C1, A2, B3), equipment for
        /// Capital Cost (A10, B20, C30), installed for Installed Cost (B100, C200, A300) and weight
        /// (C1, B2, A3). Margin gives the same order as Operating Cost for these blocks.
        /// </summary>
        [Theory]
        [InlineData("Operating Cost", "C,A,B")]
        [InlineData("Capital Cost", "A,B,C")]
        [InlineData("Installed Cost", "B,C,A")]
        [InlineData("Weight", "C,B,A")]
        [InlineData("Margin", "C,A,B")]
        public void OverlayBlocksSortAscendingByTheChosenCategorySoTheTopNAreLast(string category, string order)
        {
            // The values are chosen so that each category produces a different order of the three
            // blocks.
            var blocks = new List<AcsUoBlock>
            {
                Block("C", utility: 1, equipment: 30, installed: 200, weight: 1),
                Block("A", utility: 2, equipment: 10, installed: 300, weight: 3),
                Block("B", utility: 3, equipment: 20, installed: 100, weight: 2),
            };

            blocks.Sort(new OverlayComparator(category));

            Assert.Equal(order, string.Join(",", blocks.Select(b => b.ID)));
        }

        [Fact]
        public void OverlayBlocksWithoutCostsSortFirstSoTheyAreNeverInTheTopN()
        {
            // Block B has only an ID and no costs. Capital Cost puts it before A (10) and C (20).
            var blocks = new List<AcsUoBlock>
            {
                Block("A", utility: 1, equipment: 10, installed: 1, weight: 1),
                new AcsUoBlock(new object()) { ID = "B" },
                Block("C", utility: 1, equipment: 20, installed: 1, weight: 1),
            };

            blocks.Sort(new OverlayComparator("Capital Cost"));

            Assert.Equal("B,A,C", string.Join(",", blocks.Select(b => b.ID)));
        }

        private static AcsUoBlock Block(string id, double utility, double equipment, double installed, double weight)
        {
            // Every test block is built on a bare object, so only the properties set here carry
            // data.
            return new AcsUoBlock(new object())
            {
                ID = id, UtilityCost = utility, EquipmentCost = equipment, InstalledCost = installed, Weight = weight
            };
        }

        [Fact]
        public void FlashCommandsWriteNumbersInvariantly()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            // Under de-DE, culture-sensitive formatting would write 101.325 as "101,325".
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // The command strings are built without an engine or session.
                var commands = new HYSYSPSVCommands();

                // Each command is a keyword followed by its arguments, separated by single spaces,
                // in the order the method takes them.
                Assert.Equal("PVFlash 101.325 0.5", commands.Flash_PVf(101.325, 0.5));
                Assert.Equal("TPFlash 25.5 101.325", commands.Flash_TP(25.5, 101.325));
                Assert.Equal("IsenthalpicFlash 1.5", commands.Flash_ConstH(1.5));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Theory]
        [InlineData("PSV \"1\"")]
        [InlineData("PSV.1")]
        public void NamesWithAQuoteOrPeriodAreRefusedBeforeReachingTheEngine(string name)
        {
            // Refused before the messager touches its engine, shell window or data provider.
            var messager = (PSVMessager)RuntimeHelpers.GetUninitializedObject(typeof(PSVMessager));

            // All three setters refuse the same names and return false. The first argument is the
            // object path and the second is the new name.
            Assert.False(messager.SetViewableName("Top.appModel.PSV-1", name));
            Assert.False(messager.SetScenarioName("Top.appModel.PSV-1.Scenario 1", name));
            Assert.False(messager.SetTankName("Top.appModel.Tank 1", name));
        }
    }
}
