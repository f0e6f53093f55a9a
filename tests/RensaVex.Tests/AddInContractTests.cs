/*
 * Checks two add-in contract classes, each built over a Unity container that holds only the
 * instance its test registers. The first test writes through an HysysAOLIntegration and reads the
 * result back from the same HysysAppSession. The second test gives HysysSimulationServices a
 * DispatchProxy shell whose active document can be swapped between calls. Each proxy answers one
 * member by name and returns null for every other call.
 */
using System.Reflection;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.AddInContracts;
using BelneLia.Visualisation.CommonShell;
using Unity;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// The contracts the case gives add-ins. A transfer from the online add-in marks the case
    /// changed under the dirty flag the shell reads before closing or saving (Boolean.314).
    /// </summary>
    public class AddInContractTests
    {
        [Fact]
        public void OnlineTransferMarksTheActiveCaseDirty()
        {
            // The session wraps a fresh engine store and is never started, so the assertion reads
            // exactly what ModifiedCase wrote.
            var session = new HysysAppSession(new HysysEngineStore());
            var container = new UnityContainer();
            container.RegisterInstance<IHysysAppSession>(session);

            new HysysAOLIntegration(container).ModifiedCase();

            // One call to ModifiedCase is expected to leave the spec at 1.0.
            Assert.Equal(1.0, session.GetSpecValueFromSession("Document.0:Boolean.314"));
        }

        [Fact]
        public void SimulationServicesAnswerForNoCaseOnceTheLastCaseCloses()
        {
            // DispatchProxy.Create takes a single interface type, so IShellHysysApplication joins
            // both shell interfaces and one proxy can be registered as either.
            var shell = DispatchProxy.Create<IShellHysysApplication, ShellWithDocument>();
            ((ShellWithDocument)(object)shell).Document = DispatchProxy.Create<IHysysDocument, DocumentWithContent>();
            var container = new UnityContainer();
            container.RegisterInstance<IShellApplication>(shell);
            var services = new HysysSimulationServices(container);
            // With a document present, the services return that document's GetXMLContent4ACE text
            // unchanged.
            Assert.Equal("<ace/>", services.GetCurrentAssociatedInformation());

            ((ShellWithDocument)(object)shell).Document = null;

            // The same services instance now returns an empty string, so the active document is
            // read on each call and not held from the first one.
            Assert.Equal("", services.GetCurrentAssociatedInformation());
        }

        public interface IShellHysysApplication : IShellApplication, IHysysApplication
        {
        }

        public class ShellWithDocument : DispatchProxy
        {
            public IHysysDocument Document;
            protected override object Invoke(MethodInfo method, object[] args)
            {
                // A property getter reaches Invoke as a method named get_ActiveDocument, so a
                // match on that name serves the property and every other member returns null.
                return method.Name == "get_ActiveDocument" ? Document : null;
            }
        }

        public class DocumentWithContent : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args)
            {
                return method.Name == "GetXMLContent4ACE" ? "<ace/>" : null;
            }
        }
    }
}
