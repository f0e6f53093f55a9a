using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.NewHysysPalette;
using Unity;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// J32: the new palette's layout: which buttons a flowsheet type and category show and in what
    /// order, the search box, and the buttons added for the engine's extension unit operations.
    /// </summary>
    public class PaletteTests
    {
        private static PaletteOperationModel Op(string name, string flowsheets, string categories, byte priority = 255, string special = "")
        {
            return new PaletteOperationModel
            {
                Name = name, ToolTip = name, FlowsheetFilters = flowsheets, CategoryFilters = categories,
                DisplayPriority = priority, SpecialControlType = special
            };
        }

        private static PaletteLayout Layout()
        {
            var layout = new PaletteLayout();
            layout.Categories.Add(new CategoryFilter { FilterName = "Columns", Priority = 2 });
            layout.Categories.Add(new CategoryFilter { FilterName = "All", Priority = 0 });
            layout.Categories.Add(new CategoryFilter { FilterName = "Vessels", Priority = 1 });
            // Listed for two flowsheet types, with the category at the same position in each list.
            layout.AllPaletteOperations.Add(Op("Tank", "Main,Column", "Vessels,Columns", 5));
            layout.AllPaletteOperations.Add(Op("Tower", "Main", "Columns", 1));
            layout.AllPaletteOperations.Add(Op("Drum", "Main", "Vessels", 3));
            layout.AllPaletteOperations.Add(Op("Material", "Main", "All", 0, "streamControl"));
            layout.AllPaletteOperations.Add(Op("Select", "Main", "All", 0, "selectControl"));
            return layout;
        }

        private static string[] Names(System.Collections.Generic.IEnumerable<PaletteOperationModel> ops)
        {
            return ops.Select(o => o.Name).ToArray();
        }

        [Fact]
        public void FilterPicksTheCategoryAtTheFlowsheetsPositionAndOrdersByPriority()
        {
            PaletteLayout layout = Layout();

            layout.Filter("Main", "Vessels");

            Assert.Equal(new[] { "Drum", "Tank" }, Names(layout.FilteredPaletteOperations));
            Assert.Equal(new[] { "All", "Vessels", "Columns" }, layout.FilteredCategories.ToArray());
            Assert.Equal(new[] { "Material" }, Names(layout.StreamPaletteOperations));
            Assert.Equal(new[] { "Select" }, Names(layout.ControlPaletteOperations));

            layout.Filter("Main", "All");
            Assert.Equal(new[] { "Tower", "Drum", "Tank" }, Names(layout.FilteredPaletteOperations));

            layout.Filter("Column", "Columns");
            Assert.Equal(new[] { "Tank" }, Names(layout.FilteredPaletteOperations));
            Assert.Equal(new[] { "All", "Columns" }, layout.FilteredCategories.ToArray());
        }

        [Fact]
        public void SearchTextKeepsTooltipOrDescriptionMatchesAndClearingRestoresTheCategory()
        {
            PaletteLayout layout = Layout();
            layout.AllPaletteOperations.First(o => o.Name == "Tower").Description = "Distillation column";
            layout.Filter("Main", "All");

            layout.FilteringText = "DRUM";
            Assert.Equal(new[] { "Drum" }, Names(layout.FilteredPaletteOperations));

            layout.FilteringText = "column";
            Assert.Equal(new[] { "Tower" }, Names(layout.FilteredPaletteOperations));

            layout.FilteringText = "";
            Assert.Equal(new[] { "Tower", "Drum", "Tank" }, Names(layout.FilteredPaletteOperations));
        }

        [Fact]
        public void ExtensionOpGetsAButtonWithTheIconBesideItsFileUrl()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tnav-palette-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string dll = Path.Combine(dir, "My-Op 2.dll");
                File.WriteAllText(Path.ChangeExtension(dll, "png"), "");
                var engine = EngineProxy.Create(dll);
                var container = new UnityContainer();
                container.RegisterInstance<IHysysAppSession>((IHysysAppSession)(object)engine);
                var layout = new PaletteLayout();
                layout.AllPaletteOperations.Add(Op("Tank", "Main", "Vessels"));
                typeof(PaletteLayout).GetProperty("Container", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(layout, container);

                // PostDeserialize runs this before it sets up the (WPF) images of each button.
                typeof(PaletteLayout).GetMethod("AddCustomUnitOps", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(layout, new object[] { "Main", layout.AllPaletteOperations });

                PaletteOperationModel added = layout.AllPaletteOperations.Single(o => o.StuckObject == "MYEXTOP");
                Assert.Equal(Path.ChangeExtension(dll, "png"), added.Icon);
                Assert.True(added.ExtensionIcon);
                Assert.Equal("My Extension", added.ToolTip);
                Assert.Equal("MyOp2", added.Name);
                Assert.Equal("Main", added.FlowsheetFilters);
                Assert.Equal("ExternalModels", added.CategoryFilters);
                Assert.Equal("ExtensionName.100 My Extension", engine.Sent.Single());
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>An engine session that knows one extension unit operation, located by a file URL.</summary>
        public class EngineProxy : DispatchProxy
        {
            public string Location;
            public System.Collections.Generic.List<string> Sent = new System.Collections.Generic.List<string>();

            public static EngineProxy Create(string dllPath)
            {
                object proxy = DispatchProxy.Create<IHysysAppSession, EngineProxy>();
                var engine = (EngineProxy)proxy;
                engine.Location = "file:///" + dllPath;
                return engine;
            }

            protected override object Invoke(MethodInfo method, object[] args)
            {
                switch (method.Name)
                {
                    case "GetDerivedTypes":
                        return (bool)args[1] ? new[] { "My Extension" } : new[] { "MYEXTOP" };
                    case "SendSpecTextToSession":
                        Sent.Add(args[0] + " " + args[1]);
                        return null;
                    case "GetSpecTextValueFromSession":
                        return (string)args[0] == "ExtensionLocation.100" ? Location : null;
                }
                return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            }
        }
    }
}
