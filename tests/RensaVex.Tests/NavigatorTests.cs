/*
 * Builds the navigator's metadata catalog through a Unity container that holds only an
 * HysysAppSession over a fresh engine store, then checks its registrations for consistency. The
 * first test walks every matching rule and resolves each parent id back to a registered node. The
 * other tests check how duplicate keys were resolved, how the separator is keyed, how form screen
 * subjects match, and what the static pane-name helpers accept and produce.
 */
using System.Linq;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.Visualisation.CommonShell;
using RensaVex.Modules.HysysBrowser;
using Unity;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// The navigator's metadata catalog as the module builds it (every built-in registration) and
    /// the form subject its nodes match open screens by, and the pane names the assay subtree gives
    /// its panes.
    /// </summary>
    public class NavigatorTests
    {
        /// <summary>
        /// Every test gets its own catalog, so no registration state is shared between tests.
        /// </summary>
        private static HysysBrowserMetadataCatalog NewCatalog()
        {
            var container = new UnityContainer();
            container.RegisterInstance<IHysysAppSession>(new HysysAppSession(new HysysEngineStore()));
            return new HysysBrowserMetadataCatalog(container);
        }

        [Fact]
        public void EveryMatchingRuleNamesAParentTheTreeCanBuild()
        {
            HysysBrowserMetadataCatalog catalog = NewCatalog();
            // The catalog is read once into a list, so later lookups don't re-enumerate it.
            var all = catalog.EnumerateNodeMetadata().ToList();

            Assert.NotNull(catalog.GetNodeMetadata("RootNode"));
            Assert.NotNull(catalog.GetNodeMetadata("PropertiesRootNode"));
            foreach (BrowserNodeMetadata metadata in all.Where(m => m.MatchingRules != null))
            {
                foreach (BrowserChildNodeMatchingRule rule in metadata.MatchingRules)
                {
                    string parent = rule.ParentNodeId;
                    Assert.False(string.IsNullOrEmpty(parent), metadata.NodeId);
                    // A parent without a period that isn't registered is accepted, and so is any
                    // registered parent.
                    if (catalog.GetNodeMetadata(parent) != null || !parent.Contains('.'))
                    {
                        continue; // registered, or a type key the tree makes from the child's type
                    }
                    // Otherwise the parent is a child built under a registered node ("id.leaf").
                    string owner = parent.Substring(0, parent.LastIndexOf('.'));
                    // Strips one ".segment" at a time until a registered id is found or no period
                    // is left. For example, "X.a.b" tries "X.a" and then "X".
                    while (catalog.GetNodeMetadata(owner) == null && owner.Contains('.'))
                    {
                        owner = owner.Substring(0, owner.LastIndexOf('.'));
                    }
                    BrowserNodeMetadata ownerMetadata = catalog.GetNodeMetadata(owner);
                    // If the loop ended on an unregistered first segment, the test fails and names
                    // both the parent and the child.
                    Assert.True(ownerMetadata != null, parent + " (parent of " + metadata.NodeId + ") hangs off no registered node");
                    if (ownerMetadata.HasSpecialChildren)
                    {
                        // A special-children node only gets the children its SpecialChildrenPath lists.
                        string rest = parent.Substring(owner.Length);
                        Assert.True(ownerMetadata.SpecialChildrenPath.Any(p => p.StartsWith(rest + ".")),
                            parent + " is not under any SpecialChildrenPath of " + owner);
                    }
                }
            }
        }

        [Fact]
        public void KeysRegisteredTwiceKeepTheRicherMetadata()
        {
            HysysBrowserMetadataCatalog catalog = NewCatalog();

            // The fractionator (also registered as a plain component splitter) keeps its sub-flowsheet.
            BrowserNodeMetadata fract = catalog.GetNodeMetadata("FRACTOPOBJECT");
            Assert.True(fract.HasSubFlowsheet);
            Assert.True(fract.HasSpecialChildren);
            // The UnitOps child's first matching rule hangs off the sub-flowsheet child of the
            // fractionator.
            Assert.Equal("FRACTOPOBJECT.My SubFlowsheet", catalog.GetNodeMetadata("FRACTOPOBJECT.UnitOps").MatchingRules[0].ParentNodeId);
        }

        [Fact]
        public void SeparatorIsKeyedByTheEngineTypeName()
        {
            HysysBrowserMetadataCatalog catalog = NewCatalog();

            // IsType requires exactly BrowserBlockNodeMetadata, not a subclass.
            Assert.IsType<BrowserBlockNodeMetadata>(catalog.GetNodeMetadata("SEPOPOBJECT"));
            // An unknown key returns null rather than throwing.
            Assert.Null(catalog.GetNodeMetadata("NOSUCHOBJECT"));
        }

        [Fact]
        public void AFormSubjectMatchesOnlyAFormSubjectWithItsKey()
        {
            var form = new HysysFormScreenSubject { Key = "42DefaultView" };

            Assert.True(form.SatisfiesScreenRequirements(new HysysFormScreenSubject { Key = "42DefaultView" }));
            // A plain ScreenSubject never matches, even though the form's key is set.
            Assert.False(form.SatisfiesScreenRequirements(new ScreenSubject()));
        }

        /// <summary>
        /// The cases cover a leading underscore (legal), a leading digit, a hyphen and null, each
        /// of which is illegal. Null gives false rather than an exception.
        /// </summary>
        [Theory]
        [InlineData("_1a", true)]
        [InlineData("1abc", false)]
        [InlineData("a-b", false)]
        [InlineData(null, false)]
        public void PaneNameMustStartWithLetterOrUnderscoreAndHoldOnlyLettersDigitsUnderscores(string name, bool legal)
        {
            Assert.Equal(legal, HysysPropertiesNavigatorViewModel.AFAM_IsLegalPaneName(name));
        }

        [Fact]
        public void AssayUuidIsMadeIntoALegalPaneName()
        {
            // "1a-b.c" starts with a digit, so it is prefixed with "_". The '-' and '.' become
            // their hex codes "0x2d" and "0x2e", which gives "_1a0x2db0x2ec".
            string made = HysysPropertiesNavigatorViewModel.AFAM_MakeLegalPaneName("1a-b.c");

            Assert.Equal("_1a0x2db0x2ec", made);
            Assert.True(HysysPropertiesNavigatorViewModel.AFAM_IsLegalPaneName(made));
            // A name that is already legal comes back unchanged.
            Assert.Equal("Assay_1", HysysPropertiesNavigatorViewModel.AFAM_MakeLegalPaneName("Assay_1"));
        }
    }
}
