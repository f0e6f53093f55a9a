using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.ActivationDashboard;
using Unity;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// What the shell reads back from the engine's case: the exchangers the EDR list gathers from the case's main
    /// flowsheet and its templates, by the names the engine gives them.
    /// </summary>
    public class EngineCaseTests
    {
        [Theory]
        [InlineData("HeatExOpObject", new[] { "E-100", "TPL1" })]
        [InlineData("MixerOpObject", new[] { "TPL1" })]
        public void EdrListNamesTheCasesExchangersAndTemplatesByTheirNames(string firstOperation, string[] names)
        {
            var store = new HysysEngineStore();
            var session = EngineSession.StartWithNewCase(store, out IntPtr _);
            session.SendSpecTextToSession("Document.0/UnitOpObject.1:InternalTypeName", firstOperation);
            session.SendSpecTextToSession("Document.0/UnitOpObject.1:Name", "E-100");
            session.SendSpecTextToSession("Document.0/UnitOpObject.2:InternalTypeName", "TemplateBaseOpObject");
            session.SendSpecTextToSession("Document.0/UnitOpObject.2:Name", "TPL1");
            session.SendSpecTextToSession("Document.0/UnitOpObject.2/FlowSht.1/UnitOpObject.1:InternalTypeName", "AirCoolerOpObject");
            session.SendSpecTextToSession("Document.0/UnitOpObject.3:InternalTypeName", "PumpOpObject");
            var container = new UnityContainer();
            container.RegisterInstance<IHysysAppSession>(session);
            container.RegisterInstance<IHysysViewableCreator>(new HysysViewableCreator(store));
            // The constructor registers the exchanger program's version, which is not part of this build.
            var agent = (EdrActivationAgent)RuntimeHelpers.GetUninitializedObject(typeof(EdrActivationAgent));
            typeof(EdrActivationAgent).GetField("_container", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(agent, container);

            Assert.Equal(names, agent.GetExchangerNames());
        }
    }
}
