/*
 * Registers the equipment-analysis guidance agent in the container as one shared instance, so its
 * constructor runs once per container when the agent is first resolved. That constructor allows
 * injection into BaseUserControl content controls. The agent lets callers put a guidance button on
 * a tab control and tag elements with help ids.
 */
using System;
using Microsoft.Practices.Composite.Modularity;
using BelneLia.EquipmentAnalysis.Infrastructure;
using System.Windows.Controls;
using BelneLia.LanroVex.MMControls;
using BelneLia.EquipmentAnalysis.PSVControlLibrary;
using System.Windows;

namespace BelneLia.RensaVex.Modules.InContextGuidance
{
    public class InContextGuidanceModule : IModule
    {
        private readonly IUnityContainer _unityContainer;

        public InContextGuidanceModule(IUnityContainer unityContainer)
        {
            if (unityContainer == null)
                throw new ArgumentNullException(nameof(unityContainer));

            _unityContainer = unityContainer;
        }

        public void Initialize()
        {
            _unityContainer.RegisterType<IEquipmentAnalysisInContextGuidanceAgent, EquipmentAnalysisInContextGuidanceAgent>(new ContainerControlledLifetimeManager());
        }
    }

    internal class EquipmentAnalysisInContextGuidanceAgent : IEquipmentAnalysisInContextGuidanceAgent
    {
        public EquipmentAnalysisInContextGuidanceAgent()
        {
            MMInContextGuidanceButton.RegisterContentControlToAllowInjection(typeof(BaseUserControl));
        }

        public UIElement CreateInContextGuidanceButtonForTabControl(TabControl target)
        {
            // Auto injection is turned off on the tab control, so the returned button, placed by
            // the caller, is the only one serving it.
            MMInContextGuidanceButton.SetSuppressAutoInjection(target, true);

            return new MMInContextGuidanceButton() { VerticalAlignment = VerticalAlignment.Center };
        }

        public void SetHelpId(UIElement element, int helpId)
        {
            MMInContextGuidance.SetHelpContext(element, "EquipmentAnalysis");
            MMInContextGuidance.SetHelpId(element, helpId);
        }
    }
}
