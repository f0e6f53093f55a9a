using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.ActivationDashboard.EDR;
using RensaVexUnmanagedWrapper;
using Unity;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// Converting an exchanger to a rigorous EDR model: the values and messages each exchanger
    /// type and sizing method send to the engine (DoConvert, which DoEDRConvert runs after its dialog),
    /// the model options of an exchanger the palette adds, imported and reverted (ExchangerInfo.ModelType), and EDR
    /// values shown in the unit and display format of the unit set in use (ExchangerInfo.ConvertUnit).
    /// </summary>
    public class EdrTests
    {
        private const string Options = "<OptList><Option value=\"3\" /><Option value=\"7\" /></OptList>";

        private static int DoConvert(int method, IHysysViewable exchanger, bool clearOutlets = false)
        {
            return (int)typeof(EDRIntegrationUtility).GetMethod("DoConvert", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { method, @"C:\t.edt", @"C:\a.edr", exchanger, clearOutlets });
        }

        /// <summary>The exchanger's viewable, which also notes the messages DoConvert sends it ("moniker:message").</summary>
        public class Exchanger : DispatchProxy
        {
            public IHysysViewable Target;
            public readonly List<string> Sent = new List<string>();

            public static IHysysViewable Of(HysysEngineStore store, string type)
            {
                store.SetText("E-100:InternalTypeName", type);
                var viewable = Create<IHysysViewable, Exchanger>();
                ((Exchanger)(object)viewable).Target = new HysysViewable(store, "E-100");
                return viewable;
            }

            public static List<string> SentBy(IHysysViewable viewable) { return ((Exchanger)(object)viewable).Sent; }

            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name == "SendMessage") Sent.Add(args[0] + ":" + args[1]);
                return method.Invoke(Target, args);
            }
        }

        [Fact]
        public void AirCoolerImportSelectsTheFirstOptionThenSendsTheFile()
        {
            var store = new HysysEngineStore();
            IHysysViewable cooler = Exchanger.Of(store, "AirCoolerOpObject");
            cooler.SetValue(":Enum.500", "<OptList><Option value=\"3\" /></OptList>", ViewableReqType.RValue);

            Assert.Equal(0, DoConvert(2, cooler));

            Assert.Equal(3, store.GetValue("E-100:Enum.500"));
            Assert.Equal("AirCoolerDesign.300:\"ACOLImportFile\"\"C:\\a.edr\"", Assert.Single(Exchanger.SentBy(cooler)));
            // The option list stays apart from the option chosen, so a second import reads it again.
            Assert.Equal(0, DoConvert(2, cooler));
        }

        [Theory]
        [InlineData("HeatExOpObject", "ExchPerf.500:Enum.305")]
        [InlineData("AirCoolerOpObject", ":Enum.500")]
        [InlineData("PlateOpObject", "ExchPerf.500:Enum.305")]
        public void ImportFailsWhenTheOptionListIsEmptyOrNotANumber(string type, string moniker)
        {
            var store = new HysysEngineStore();
            IHysysViewable exchanger = Exchanger.Of(store, type);

            exchanger.SetValue(moniker, "<OptList />", ViewableReqType.RValue);
            Assert.Equal(-1, DoConvert(2, exchanger));

            exchanger.SetValue(moniker, "<OptList><Option value=\"x\" /></OptList>", ViewableReqType.RValue);
            Assert.Equal(-1, DoConvert(2, exchanger));
            Assert.Empty(Exchanger.SentBy(exchanger));
        }

        [Theory]
        [InlineData("HeatExOpObject", "Simple Weighted", "Rigorous Shell and Tube", "ExchPerf.500:Enum.305", "1", true, "ExchPerf.500/ExchangerDesign.300/HTFSplusCalculation.300")]
        [InlineData("AirCoolerOpObject", "Simple End Point", "Rigorous Air Cooled", ":Enum.500", "0", true, "")]
        [InlineData("PlateOpObject", "Simple Weighted", "Rigorous Plate", "ExchPerf.500:Enum.305", "1", false, "ExchPerf.500/EDRPlateCalculation.300/EDRPlateEngine.300")]
        public void ExchangerThePaletteAddsImportsWithTheFirstModelOfItsTypeAndRevertsToItsSimpleEndPoint(string type, string model, string imported, string moniker, string simpleEndPoint, bool revertSimple, string transferUA)
        {
            var store = new HysysEngineStore();
            EngineSession.StartWithNewCase(store, out IntPtr _);
            // A palette button on the active case's main flowsheet: it selects the object type's code and sends ":CreateAndView".
            var viewables = new HysysViewableCreator(store);
            var main = viewables.GetViewableFromMoniker("Document.0/FlowShtObject.1");
            main.SetRealValue(":Selection.400", CControlsHelper.ObjectTypeCode(type));
            main.SendMessage(null, ":CreateAndView");
            IHysysViewable exchanger = viewables.GetViewableFromMoniker("Document.0/UnitOpObject.1");
            // ExchangerInfo's constructor reads the exchanger's status values (WPF-bound), so its model is read on a bare instance.
            Type infoType = typeof(EDRIntegrationUtility).Assembly.GetType("BelneLia.RensaVex.Modules.ActivationDashboard.EDR.ExchangerInfo");
            object info = RuntimeHelpers.GetUninitializedObject(infoType);
            infoType.GetField("_viewable", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(info, exchanger);
            PropertyInfo modelType = infoType.GetProperty("ModelType");
            MethodInfo isRigorous = infoType.GetMethod("IsModelTypeRigorous", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo proposed = infoType.GetMethod("RetrieveRValue", BindingFlags.NonPublic | BindingFlags.Instance);

            store.SetValue("Document.0:Boolean.314", 0);

            Assert.Equal(model, modelType.GetValue(info));
            Assert.Equal(0, DoConvert(2, exchanger));
            Assert.Equal(imported, modelType.GetValue(info));
            Assert.True((bool)isRigorous.Invoke(info, null));
            // The values the import writes mark the case changed, so closing it asks to save.
            Assert.Equal(1, store.GetValue("Document.0:Boolean.314"));

            // The revert (RevertExchanger) with the dialog's default choice, EndPointWithUA: the shell and tube and the air
            // cooler send EDRRevertSimple, then each type sends TransferUA to its own part. An air cooler's EndPoint choice
            // takes the first model it proposes.
            if (revertSimple) exchanger.SendMessage(null, "EDRRevertSimple");
            exchanger.SendMessage(transferUA, "TransferUA");
            Assert.Equal(simpleEndPoint, ((List<string>)proposed.Invoke(info, new object[] { moniker }))[0]);
            Assert.Equal("Simple End Point", modelType.GetValue(info));
            Assert.False((bool)isRigorous.Invoke(info, null));
        }

        [Fact]
        public void ShellTubeTemplateSizingSetsTheFlagAndQuotesTheTemplate()
        {
            var store = new HysysEngineStore();
            IHysysViewable exchanger = Exchanger.Of(store, "HeatExOpObject");

            Assert.Equal(0, DoConvert(4, exchanger));

            Assert.Equal("1", store.GetText("E-100/ExchPerf.500:Boolean.305"));
            Assert.Equal("ExchPerf.500:\"SizeRigExchanger\"\"C:\\t.edt\"", Assert.Single(Exchanger.SentBy(exchanger)));
        }

        [Fact]
        public void PlateImportWritesClearOutletsAsOneOrTwoAndRefusesSizing()
        {
            var store = new HysysEngineStore();
            IHysysViewable plate = Exchanger.Of(store, "PlateOpObject");
            plate.SetValue("ExchPerf.500:Enum.305", Options, ViewableReqType.RValue);

            Assert.Equal(0, DoConvert(2, plate, clearOutlets: true));
            Assert.Equal(1, store.GetValue("E-100/ExchPerf.500:Boolean.352"));
            Assert.Equal(3, store.GetValue("E-100/ExchPerf.500:Enum.305"));
            Assert.Equal("ExchPerf.500/EDRPlateCalculation.300/EDRPlateEngine.300:\"ImportEDRFile\"\"C:\\a.edr\"", Assert.Single(Exchanger.SentBy(plate)));

            Assert.Equal(0, DoConvert(5, plate, clearOutlets: false));
            Assert.Equal(2, store.GetValue("E-100/ExchPerf.500:Boolean.352"));

            Assert.Equal(-1, DoConvert(0, plate));
        }

        [Theory]
        [InlineData(EDRActivateQuantityType.Area, null, "m2", "m2", "1234.560")]
        [InlineData(EDRActivateQuantityType.Area, 1, "m2", "ft2", "13288.693")]
        [InlineData(EDRActivateQuantityType.HeatFlux, 2, "W/m2", "kJ/h-m2", "4.444e+003")]
        public void EdrValueTakesTheUnitAndFormatOfTheUnitSetInUse(EDRActivateQuantityType quantity, int? unitSet, string edrUnit, string caseUnit, string shown)
        {
            var store = new HysysEngineStore();
            var session = EngineSession.StartWithNewCase(store, out IntPtr _);
            var container = new UnityContainer();
            container.RegisterInstance<IHysysViewableCreator>(new HysysViewableCreator(store));
            // The unit-set combo writes the set picked (a position in ConfigMgr.100:Enum.100's list); until then the first is in use.
            if (unitSet != null) session.SendSpecToSession("ConfigMgr.100:Enum.102", unitSet.Value);
            // The constructor reads the exchanger's status values (WPF-bound), so ConvertUnit is called on a bare instance.
            Type type = typeof(EDRIntegrationUtility).Assembly.GetType("BelneLia.RensaVex.Modules.ActivationDashboard.EDR.ExchangerInfo");
            object info = RuntimeHelpers.GetUninitializedObject(type);
            type.GetField("_container", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(info, container);
            var args = new object[] { new EDRActivateVariable(quantity) { Value = 1234.56, Unit = edrUnit }, null };
            var unknown = new object[] { new EDRActivateVariable(quantity) { Value = 1, Unit = "tnav-none" }, null };

            CultureInfo saved = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                type.GetMethod("ConvertUnit").Invoke(info, args);
                type.GetMethod("ConvertUnit").Invoke(info, unknown);
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }

            var converted = (EDRActivateVariable)args[1];
            Assert.Equal(caseUnit, converted.Unit);
            Assert.Equal(shown, converted.FormatedStringValue);
            Assert.Null(unknown[1]);
        }
    }
}
