/*
 * Two tests build a new case in a HysysEngineStore by writing spec text through its session, then
 * either start modules via Start's Unity container and module manager, or make a shell object with
 * GetUninitializedObject and fill its private fields through Set and call its methods through
 * Invoke. The overlay test reads items after publishing an active-document change. The PSV tests
 * read names and trees back, and PsvMessagerOnNewCase registers a CxsCase with the global
 * ServiceLocator, which its caller must reset.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using BelneLia.AspenCxs;
using BelneLia.EconomicsAnalysis;
using BelneLia.EquipmentAnalysis.Infrastructure;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Modules.ActivationDashboard;
using BelneLia.RensaVex.Modules.PSV;
using CommonServiceLocator;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.UnityExtensions;
using Unity;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// The companion products the shell's tools reach, started as the module catalog starts them: the economics
    /// overlay over the active case's flowsheet and the block inside its template, and the PSV name the messager
    /// reads back and the PSV navigator's trees of the active case.
    /// </summary>
    public class OutsideToolsTests
    {
        /// <summary>
        /// Registers the event aggregator, session and viewable creator before Run, so that modules
        /// loaded from the catalog can resolve them from this container; the container is returned
        /// for later resolves and events.
        /// </summary>
        private static IUnityContainer Start(HysysEngineStore store, HysysAppSession session, params ModuleInfo[] modules)
        {
            var container = new UnityContainer();
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.RegisterInstance<IHysysAppSession>(session);
            container.RegisterInstance<IHysysViewableCreator>(new HysysViewableCreator(store));
            var catalog = new ModuleCatalog();
            foreach (ModuleInfo module in modules) catalog.AddModule(module);
            new ModuleManager(container, catalog, null).Run();
            return container;
        }

        [Fact]
        public void OverlayOnTheMainFlowsheetShowsTheTemplateForTheBlockInsideIt()
        {
            var store = new HysysEngineStore();
            var session = EngineSession.StartWithNewCase(store, out IntPtr _);
            session.SendSpecTextToSession("Document.0/UnitOpObject.1:Name", "TPL1");
            session.SendSpecTextToSession("Document.0/UnitOpObject.1:InternalTypeName", "TemplateBaseOpObject");
            session.SendSpecTextToSession("Document.0/UnitOpObject.1/FlowSht.1/UnitOpObject.2:Name", "K-100");
            // Only the economics module is loaded, found by its assembly-qualified type name.
            var container = Start(store, session, new ModuleInfo("BelneLia.EconomicsAnalysis", typeof(EconomicsAnalysisModule).AssemblyQualifiedName));
            // The document name matches the one EngineSession gives the new case.
            container.Resolve<IEventAggregator>().GetEvent<ActiveDocumentChangedEvent>().Publish(new ActiveDocumentChangedEventArgs("plant.hsc"));

            // The overlay's own window and licence state need WPF, so its data-share reading is called itself.
            var overlay = RuntimeHelpers.GetUninitializedObject(typeof(EconomicsOverlay));
            // The overlay reads the case's data share from this top object, taken from the
            // session's active document.
            Set(overlay, "_acsTop", session.GetActiveDocAdbTop());
            Set(overlay, "_oc", new OverlayComparator("Capital Cost"));
            Set(overlay, "_overlayname", "Main");
            // ReadAspenDataShareData has to run first, since GetEEOverlayItems returns items built
            // from what it read.
            Invoke(overlay, "ReadAspenDataShareData");
            var items = (IEnumerable<EquipmentCostItem>)Invoke(overlay, "GetEEOverlayItems");

            // K-100 sits inside TPL1's flowsheet, yet the single expected item is labelled "TPL1
            // (TPL1)", so the block is reported under its template.
            Assert.Equal("TPL1 (TPL1)", Assert.Single(items).Unit);
        }

        /// <summary>
        /// GetField returns null for a wrong field name, and SetValue then throws, so a renamed
        /// field fails the test at once.
        /// </summary>
        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        /// <summary>
        /// Passing null as the arguments means only a parameterless method can be called this way.
        /// </summary>
        private static object Invoke(object target, string method)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, null);
        }

        [Fact]
        public void PsvRenameGoesToTheEngineAndReadsBackUnlessAnotherPsvHasTheName()
        {
            // Fresh GUIDs keep both paths and the name unique, so no earlier use of the store can
            // already hold the name.
            string path = "Top.appModelV8.Safety." + Guid.NewGuid().ToString("N");
            string other = "Top.appModelV8.Safety." + Guid.NewGuid().ToString("N");
            string name = "PSV-" + Guid.NewGuid().ToString("N");
            var messager = (PSVMessager)RuntimeHelpers.GetUninitializedObject(typeof(PSVMessager));

            // The messager is never constructed, so renaming needs none of its constructor's
            // state.
            Assert.True(messager.SetViewableName(path, name));

            Assert.Equal(name, messager.GetViewableName(path));
            // A separate viewable creator reads the same name, which shows the rename reached the
            // engine and not only the messager.
            Assert.Equal(name, new HysysViewableCreator().GetViewableFromMoniker(path).GetTextValue("Name"));
            // The name now belongs to the first path, so giving it to a second PSV is refused.
            Assert.False(messager.SetViewableName(other, name));
        }

        [Fact]
        public void PsvTreesHoldTheCasesUnitOperationsAndItsMaterialStreams()
        {
            var messager = PsvMessagerOnNewCase();

            var unitOperations = messager.UnitOperationsTreeView;
            var unattachedStreams = messager.UnattachedStreamsTreeView;
            // The locator is reset before any assertion, so a failing assertion does not leave it
            // pointing at this case.
            ServiceLocator.SetLocatorProvider(null);

            // Only the pump is a unit operation, keyed by its full path ending in its name, with
            // no child nodes.
            Assert.Equal("Top.appModel.FlowSheetObjects.UnitOps.P-100", Assert.Single(unitOperations).Key);
            Assert.Empty(unitOperations[0].Children);
            // Feed is the one material stream; the energy stream Q-100 does not appear among the
            // unattached streams.
            Assert.Equal(new[] { "Top.appModel.FlowSheetObjects.Streams.Feed" }, unattachedStreams.Select(stream => stream.Key));
        }

        // A new case holding P-100, the material stream Feed and the energy stream Q-100, the current case of the service
        // locator (reset it after use).
        private static PSVMessager PsvMessagerOnNewCase()
        {
            // caseDispatch is the new case's dispatch pointer, turned into the running case object
            // below.
            var session = EngineSession.StartWithNewCase(new HysysEngineStore(), out IntPtr caseDispatch);
            session.SendSpecTextToSession("Document.0/UnitOpObject.1:InternalTypeName", "PumpOpObject");
            session.SendSpecTextToSession("Document.0/UnitOpObject.1:Name", "P-100");
            session.SendSpecTextToSession("Document.0/StreamObject.1:InternalTypeName", "MaterialStreamObject");
            session.SendSpecTextToSession("Document.0/StreamObject.1:Name", "Feed");
            session.SendSpecTextToSession("Document.0/StreamObject.2:InternalTypeName", "EnergyStreamObject");
            session.SendSpecTextToSession("Document.0/StreamObject.2:Name", "Q-100");
            // The shell's document attaches the case library to the case and registers it as the current case.
            ComWrappers.TryGetObject(caseDispatch, out object runningCase);
            var cxsCase = new CxsCase();
            cxsCase.AttachToRunningCase(runningCase);
            var container = new UnityContainer();
            container.RegisterInstance(cxsCase);
            // The provider resolves from a container holding this CxsCase, so code that asks the
            // service locator for the case gets this one until the caller resets it.
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocatorAdapter(container));
            // The constructor needs the shell window, so the messager's own lists are set as it sets them.
            var messager = (PSVMessager)RuntimeHelpers.GetUninitializedObject(typeof(PSVMessager));
            // The block names start empty and the stream map has no entries.
            Set(messager, "_allBlockNames", new List<string>());
            Set(messager, "_blockOutMaterialStreamsMap", new Dictionary<string, IEnumerable<StreamInformation>>());
            return messager;
        }
    }
}
