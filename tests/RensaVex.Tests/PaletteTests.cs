/*
 * Tests of palette layouts built in memory: Layout supplies three categories and five operations
 * through Op, and each new-palette test calls Filter with a flowsheet type and a category, or sets
 * FilteringText, then compares operation names in the order the layout returns them. The last two
 * tests read the old palette's layout from the "Column_xml" resource and from an XML string.
 */
using System.Linq;
using BelneLia.RensaVex.Modules.NewHysysPalette;
using Xunit;
using OldPaletteLayout = BelneLia.RensaVex.Modules.HysysPalette.PaletteLayout;

namespace RensaVex.Tests
{
    /// <summary>
    /// The new palette's layout: which buttons a flowsheet type and category show and in what
    /// order, and the search box; the old palette's layout as a column flowsheet's palette reads it.
    /// </summary>
    public class PaletteTests
    {
        /// <summary>
        /// Defaults leave an operation last in priority order and without a special control type.
        /// </summary>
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
            // The categories are added out of priority order, so the sorted FilteredCategories
            // below show the layout doing the ordering.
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

            // On Main, Tank's position gives Vessels, so the result is Drum (priority 3) then Tank
            // (priority 5); Tower is a Columns operation and is left out.
            layout.Filter("Main", "Vessels");

            Assert.Equal(new[] { "Drum", "Tank" }, Names(layout.FilteredPaletteOperations));
            // Columns is listed through Tower, and the order follows Priority 0, 1, 2.
            Assert.Equal(new[] { "All", "Vessels", "Columns" }, layout.FilteredCategories.ToArray());
            // Operations with a special control type go to the stream or control lists and never
            // to the filtered list.
            Assert.Equal(new[] { "Material" }, Names(layout.StreamPaletteOperations));
            Assert.Equal(new[] { "Select" }, Names(layout.ControlPaletteOperations));

            layout.Filter("Main", "All");
            // All shows each Main operation without a special control, ordered 1, 3, 5.
            Assert.Equal(new[] { "Tower", "Drum", "Tank" }, Names(layout.FilteredPaletteOperations));

            layout.Filter("Column", "Columns");
            // On Column, Tank's second position gives Columns; Vessels belongs only to Main and
            // drops out of the categories, while All is still listed.
            Assert.Equal(new[] { "Tank" }, Names(layout.FilteredPaletteOperations));
            Assert.Equal(new[] { "All", "Columns" }, layout.FilteredCategories.ToArray());
        }

        [Fact]
        public void SearchTextKeepsTooltipOrDescriptionMatchesAndClearingRestoresTheCategory()
        {
            PaletteLayout layout = Layout();
            layout.AllPaletteOperations.First(o => o.Name == "Tower").Description = "Distillation column";
            layout.Filter("Main", "All");

            // The match ignores case: "DRUM" finds the Drum tooltip.
            layout.FilteringText = "DRUM";
            Assert.Equal(new[] { "Drum" }, Names(layout.FilteredPaletteOperations));

            // Only Tower matches, through its description; Tank's category text "Columns" is not
            // searched.
            layout.FilteringText = "column";
            Assert.Equal(new[] { "Tower" }, Names(layout.FilteredPaletteOperations));

            // An empty text brings back the full list of the category chosen by the last Filter.
            layout.FilteringText = "";
            Assert.Equal(new[] { "Tower", "Drum", "Tank" }, Names(layout.FilteredPaletteOperations));
        }

        [Fact]
        public void ColumnFlowsheetPaletteHasTheOneTabTheExtensionsJoin()
        {
            OldPaletteLayout layout = OldPaletteLayout.CreateFromResource("Column_xml");

            // The palette screen adds the extensions' buttons to the single category with the ID "Custom".
            Assert.Single(layout.Categories, category => category.ID == "Custom");
        }

        [Fact]
        public void ASeparatorBetweenTheButtonsOfTheOldPaletteIsReadAsASeparator()
        {
            OldPaletteLayout layout = OldPaletteLayout.CreateFromXML("<PaletteLayout><Categories><Category ID=\"Columns\"><Items>"
                + "<ButtonLayout Name=\"Distillation\" /><Separator /><ButtonLayout Name=\"Fractionator\" /></Items></Category></Categories></PaletteLayout>");

            // Items keep their XML order, and the empty Separator element becomes an item of its
            // own type.
            Assert.Equal(new[] { "ButtonLayout", "Separator", "ButtonLayout" }, layout.Categories[0].Items.Select(item => item.GetType().Name));
        }
    }
}
