// Stand-in for the engineering flowsheet overlays (BelneLia.Engineering.FlowsheetOverlay): overlay contracts, their events, and plain overlay hosts.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Presentation.Events;
using Unity;

namespace BelneLia.Engineering.FlowsheetOverlay
{
    /// <summary>Where a flowsheet object is drawn.</summary>
    public partial interface IOverlayLocationInfo
    {
        Rect Rect { get; }
    }

    /// <summary>A flowsheet that overlays can draw on.</summary>
    public partial interface IFlowsheetOverlay
    {
        Canvas GetOverlay();
        IDictionary<string, IOverlayLocationInfo> GetLocationInfo();
        IDictionary<string, IOverlayLocationInfo> GetBlocksLocationInfo(List<string> blockNames);
        IDictionary<string, string> MapBlockNamesToHandles(List<string> blockNames);
        Size GetFlowsheetDesiredSize();
        Rect GetActivePaneBounds();
    }

    /// <summary>The open flowsheets that overlays can draw on, by name.</summary>
    public partial interface IFlowsheetOverlayManager
    {
        IFlowsheetOverlay GetOverlay(string name);
        IList<string> Names { get; }
    }

    /// <summary>The kinds of overlay that can be active (0 is none).</summary>
    public enum ActivateOverlaysType
    {
        EE = 1
    }

    /// <summary>Payload of OverlayActivationDeactivationEvent: whether an overlay kind is being activated.</summary>
    public partial class OverlayActivationDeactivationEventArgs : EventArgs
    {
        public readonly bool _isActivating;
        public readonly ActivateOverlaysType _activeOverlayType;

        public OverlayActivationDeactivationEventArgs(bool isActivating, ActivateOverlaysType activeOverlayType)
        {
            _isActivating = isActivating;
            _activeOverlayType = activeOverlayType;
        }
    }

    public partial class OverlayActivationDeactivationEvent : CompositePresentationEvent<OverlayActivationDeactivationEventArgs>
    {
    }

    /// <summary>Payload of OverlayRefreshEvent: the flowsheet path to redraw.</summary>
    public partial class OverlayRefreshEventArgs : EventArgs
    {
        public OverlayRefreshEventArgs(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    public partial class OverlayRefreshEvent : CompositePresentationEvent<OverlayRefreshEventArgs>
    {
    }

    /// <summary>Supplies the flyover content an overlay shows for a flowsheet object.</summary>
    public partial interface IFlyover
    {
    }

    /// <summary>Conditional formatting of flowsheet objects: displaying the formatting is host work.</summary>
    public partial class ConditionalFormatting
    {
        public void Load(IUnityContainer container, object provider) { }

        public void DisplayFormatting(IFlyover flyover, bool display) { }

        public void Unload() { }
    }

    /// <summary>
    /// A transparent window laid over a flowsheet host, owned by the window that shows the flowsheet: shown over the
    /// host's bounds once both are set, it follows the host as it moves or resizes and hides when the host unloads.
    /// </summary>
    public partial class FlowSheetTransparentOverlay : Window, IDisposable
    {
        private FrameworkElement _flowsheet;

        public FlowSheetTransparentOverlay()
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = null;
            ShowInTaskbar = false;
            ShowActivated = false;
        }

        public FrameworkElement Flowsheet
        {
            get { return _flowsheet; }
            set
            {
                if (_flowsheet != null)
                {
                    _flowsheet.LayoutUpdated -= OnFlowsheetMoved;
                    _flowsheet.Unloaded -= OnFlowsheetUnloaded;
                }
                _flowsheet = value;
                if (_flowsheet != null)
                {
                    _flowsheet.LayoutUpdated += OnFlowsheetMoved;
                    _flowsheet.Unloaded += OnFlowsheetUnloaded;
                }
                FollowFlowsheet();
            }
        }

        public void UpdateParentWindow(Window parent)
        {
            if (!ReferenceEquals(Owner, parent) && !ReferenceEquals(parent, this))
            {
                if (Owner != null) Owner.LocationChanged -= OnFlowsheetMoved;
                Owner = parent;
                if (parent != null) parent.LocationChanged += OnFlowsheetMoved;
            }
            FollowFlowsheet();
        }

        /// <summary>Lays the window over the flowsheet's bounds on the screen (shown while the flowsheet is shown in its owner); hides it otherwise.</summary>
        private void FollowFlowsheet()
        {
            PresentationSource source = _flowsheet != null && Owner != null && _flowsheet.IsVisible ? PresentationSource.FromVisual(_flowsheet) : null;
            if (source == null)
            {
                Hide();
                return;
            }
            Point topLeft = source.CompositionTarget.TransformFromDevice.Transform(_flowsheet.PointToScreen(new Point(0, 0)));
            Left = topLeft.X;
            Top = topLeft.Y;
            Width = _flowsheet.ActualWidth;
            Height = _flowsheet.ActualHeight;
            if (!IsVisible) Show();
        }

        private void OnFlowsheetMoved(object sender, EventArgs e)
        {
            FollowFlowsheet();
        }

        private void OnFlowsheetUnloaded(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        public void Dispose()
        {
            UpdateParentWindow(null);
            Flowsheet = null;
            Close();
        }
    }
}
