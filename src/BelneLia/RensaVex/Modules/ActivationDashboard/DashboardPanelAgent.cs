/*
 * Connects the host simulation application to the activation dashboard. It reports the application
 * version and type, decides whether dashboard state should be persisted, and turns the host's
 * active-document changes into case-opened and case-closed events. The constructor resolves the
 * event aggregator and subscribes immediately, so notifications start as soon as the agent is
 * built. The state and persistence checks resolve the shell application from the container on
 * every read.
 */
using System;
using System.Globalization;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.Visualisation.CommonShell;
using HysysShell;
using Microsoft.Practices.Composite.Events;

namespace BelneLia.RensaVex.Modules.ActivationDashboard
{
    public class DashboardPanelAgent : IDashboardPanelAgent
    {
        private readonly IUnityContainer _unityContainer;

        /// <summary>
        /// Parses the internal version string as a double using the invariant culture, then
        /// truncates it to an integer, so "12.1" gives 12. A string that cannot be parsed gives
        /// null.
        /// </summary>
        public int? CurrentApplicationVersion
        {
            get
            {
                double result = 0;
                if (double.TryParse(SystemEnvironment.InternalVersionString, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                {
                    return (int)result;
                }

                return null;
            }
        }

        public ApplicationType ApplicationType
        {
            get { return ApplicationType.RensaVex; }
        }

        /// <summary>
        /// True only when a document is open and the relevant navigator group is the simulation
        /// group, compared case-insensitively. Any other case gives false, including a shell that
        /// is not the concrete host type, a missing window, or no selected group.
        /// </summary>
        public bool ShouldPersistState
        {
            get
            {
                var app = _unityContainer.Resolve<IShellApplication>() as HysysApplication.HysysApplication;
                if (app == null)
                {
                    return false;
                }

                if (app.ActiveDocument == null)
                {
                    return false;
                }

                var window = app.ActiveWindow as HysysShellWindow;
                if (window != null && window.NavigatorBar != null && window.NavigatorBar.SelectedGroup != null)
                {
                    // While the selected navigator group has just changed, the group being left is
                    // checked instead of the new one.
                    if (window._selectedNavGroupJustChanged)
                    {
                        return string.Equals(window._previousGroup, NavigationGroupKeys.SimulationGroup, StringComparison.InvariantCultureIgnoreCase);
                    }
                        return string.Equals(window.NavigatorBar.SelectedGroup.Key, NavigationGroupKeys.SimulationGroup, StringComparison.InvariantCultureIgnoreCase);
                }

                return false;
            }
        }

        public event EventHandler SimulatorInputChanged;
        public event EventHandler SimulatorRunCompleted;
        public event EventHandler SimulatorCaseOpened;
        public event EventHandler SimulatorCaseClosed;

        public DashboardPanelAgent(IUnityContainer unityContainer)
        {
            if (unityContainer == null)
            {
                throw new ArgumentNullException(nameof(unityContainer));
            }
            _unityContainer = unityContainer;

            SubscribeEvents();
        }

        private void SubscribeEvents()
        {
            // Subscribing in the constructor means the agent reacts to document changes for as
            // long as the subscription lasts.
            var eventAggregator = _unityContainer.Resolve<IEventAggregator>();
            eventAggregator.GetEvent<ActiveDocumentChangedEvent>().Subscribe(OnActiveDocumentChanged);
        }

        private void OnActiveDocumentChanged(ActiveDocumentChangedEventArgs e)
        {
            var app = _unityContainer.Resolve<IShellApplication>() as IHysysApplication;

            // Any non-null active document raises case-opened, including a switch from one open
            // document to another. A null document raises case-closed.
            if (app.ActiveDocument != null)
            {
                OnSimulatorCaseOpened();
            }

            else
            {
                OnSimulatorCaseClosed();
            }
        }

        /// <summary>
        /// The null-conditional invoke makes raising with no subscribers do nothing. The raisers
        /// are virtual, so subclasses can change how they fire.
        /// </summary>
        protected virtual void OnSimulatorInputChanged()
        {
            SimulatorInputChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnSimulatorRunCompleted()
        {
            SimulatorRunCompleted?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnSimulatorCaseOpened()
        {
            SimulatorCaseOpened?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnSimulatorCaseClosed()
        {
            SimulatorCaseClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
