/*
 * A palette toggle whose checked state is two-way bound to a HysysBooleanVariable named by the
 * layout's Target, with that variable's TrueValue and FalseValue taken from the layout's stuck and
 * released values. As with the button, changes to UnityContainer, Handle or Layout rebuild the
 * variables in UpdateCommands. A Layout change first works out _stuck and _released, which
 * UpdateCommands then reads, so that order matters. An optional second variable named by the
 * layout's Visible drives the control's Visibility. Dragging the toggle starts a copy drag of the
 * layout's StuckObject, and a double-click sends the layout's Message with the stuck value
 * appended, followed by CancelSelectedObjectType.
 */
namespace BelneLia.RensaVex.Modules.HysysPalette
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Data;
  using System.Windows.Input;
  using System.Windows.Interop;
  using System.Windows.Media;
  using System.Windows.Media.Imaging;
  using Infrastructure;

  using RensaVexUnmanagedWrapper;

  public class PaletteGraphicsToggle : ToggleButton, IDisposable, IHysysCommandContainer
  {
    public static DependencyProperty UnityContainerProperty =
      DependencyProperty.Register("UnityContainer", typeof(IUnityContainer), typeof(PaletteGraphicsToggle), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnContainerPropertyChanged)));
    private static void OnContainerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as PaletteGraphicsToggle).UpdateCommands();
    }

    public IUnityContainer UnityContainer
    {
      get
      {
        return GetValue(UnityContainerProperty) as IUnityContainer;
      }
      set
      {
        SetValue(UnityContainerProperty, value);
      }
    }

    public static DependencyProperty HandleProperty =
      DependencyProperty.Register("Handle", typeof(long?), typeof(PaletteGraphicsToggle), new FrameworkPropertyMetadata((long)0, new PropertyChangedCallback(OnHandlePropertyChanged)));

    private static void OnHandlePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as PaletteGraphicsToggle).UpdateCommands();
    }

    public long? Handle
    {
      get
      {
        return GetValue(HandleProperty) as long?;
      }
      set
      {
        SetValue(HandleProperty, value);
      }
    }

    /// <summary>
    /// Exposes the current variable. The bindings in UpdateCommands use the variable object as
    /// their Source rather than binding through this property.
    /// </summary>
    public static DependencyProperty VariableProperty =
      DependencyProperty.Register("Variable", typeof(HysysVariable), typeof(PaletteGraphicsToggle), new FrameworkPropertyMetadata(null));

    public HysysVariable Variable
    {
      get
      {
        return GetValue(VariableProperty) as HysysVariable;
      }
      set
      {
        SetValue(VariableProperty, value);
      }
    }

    public static DependencyProperty VisibleVariableProperty =
      DependencyProperty.Register("VisibleVariable", typeof(HysysVariable), typeof(PaletteGraphicsToggle), new FrameworkPropertyMetadata(null));

    public HysysVariable VisibleVariable
    {
      get
      {
        return GetValue(VisibleVariableProperty) as HysysVariable;
      }
      set
      {
        SetValue(VisibleVariableProperty, value);
      }
    }

    public static DependencyProperty LayoutProperty =
      DependencyProperty.Register("Layout", typeof(ButtonLayout), typeof(PaletteGraphicsToggle), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnLayoutPropertyChanged)));

    public ButtonLayout Layout
    {
      get
      {
        return GetValue(LayoutProperty) as ButtonLayout;
      }
      set
      {
        SetValue(LayoutProperty, value);
      }
    }

    /// <summary>
    /// These references are kept so that RefreshCommand can refresh both variables and teardown can
    /// drop them.
    /// </summary>
    private HysysBooleanVariable _variable;
    private HysysBooleanVariable _visibleVariable;

    private static void OnLayoutPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as PaletteGraphicsToggle).UpdateLayout(e);
    }

    private void UpdateLayout(DependencyPropertyChangedEventArgs e)
    {
      if (null != e.NewValue)
      {
        var layout = e.NewValue as ButtonLayout;
        Name = layout.ID;
        ToolTip = layout.ToolTip;
        if (layout.Width.HasValue) Width = layout.Width.Value;
        if (layout.Height.HasValue) Height = layout.Height.Value;

        if (null != layout.Icon)
        {
          if (layout.ExtensionIcon)
          {
            Content = new Image() { Source = HysysShell.Images.ImageResources.GetImageSourceFromFile(layout.Icon), Width = 32, Height = 32, Stretch = Stretch.None, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
          }
          else if (layout.ManagedIcon)
          {
            Content = new Image() { Source = HysysShell.Images.ImageResources.GetImageSource(layout.Icon), Width = 32, Height = 32, Stretch = Stretch.None, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
          }
          else
          {
            var iconHandle = CControlsHelper.IconHandleFromResource(layout.Icon);
            if (IntPtr.Zero != iconHandle)
            {
              using (System.Drawing.Icon systemicon = System.Drawing.Icon.FromHandle(iconHandle))
              {
                ImageSource icon = Imaging.CreateBitmapSourceFromHIcon(
                  systemicon.Handle,
                  new Int32Rect(0, 0, systemicon.Width, systemicon.Height),
                  BitmapSizeOptions.FromEmptyOptions());
                Content = new Image() { Source = icon, Width = systemicon.Width, Height = systemicon.Height };
              }
            }
            else
            {
              Content = layout.Name;
            }
          }
        }
        else
        {
          Content = layout.Name;
        }

        // Defaults are reset for every layout: stuck is 1 and released is 0. An object name takes
        // precedence over a numeric value and is turned into a number by ObjectTypeCode. For
        // example, StuckValue 2.5 with no StuckObject gives _stuck 2.5, and with neither set
        // _stuck stays 1.
        _stuck = 1;
        if (null != layout.StuckObject)
        {
          _stuck = CControlsHelper.ObjectTypeCode(layout.StuckObject);
        }
        else if (layout.StuckValue.HasValue)
        {
          _stuck = layout.StuckValue.Value;
        }

        _released = 0;
        if (null != layout.ReleasedObject)
        {
          _released = CControlsHelper.ObjectTypeCode(layout.ReleasedObject);
        }
        else if (layout.ReleasedValue.HasValue)
        {
          _released = layout.ReleasedValue.Value;
        }

        UpdateCommands();
      }
    }

    /// <summary>
    /// Read by UpdateCommands as the variable's True/False values and by OnMouseDoubleClick as the
    /// appended argument.
    /// </summary>
    private double _stuck = 1.0;
    private double _released = 0.0;

    private void UpdateCommands()
    {
      // Unlike the button, no Message is needed here, only the three inputs.
      if (null != UnityContainer && Handle.GetValueOrDefault() != 0 && Layout != null)
      {
        _variable = new HysysBooleanVariable(UnityContainer, Handle.GetValueOrDefault(), Layout.Target)
        {
          EnabledMoniker = Layout.Enable,
          EnableOnFalse = Layout.EnableOnFalse,
          TrueValue = _stuck,
          FalseValue = _released
        };
        Variable = _variable;
        // IsEnabled follows the variable's Enabled one way. IsChecked is two-way, so a user click
        // writes back to the variable's Value.
        var isEnabled = new Binding() { Source = Variable, Path = new PropertyPath("Enabled"), Mode = BindingMode.OneWay };
        SetBinding(IsEnabledProperty, isEnabled);
        var isChecked = new Binding() { Source = Variable, Path = new PropertyPath("Value"), Mode = BindingMode.TwoWay };
        SetBinding(IsCheckedProperty, isChecked);

        if (!String.IsNullOrEmpty(Layout.Visible))
        {
          // VisibleOnFalse swaps the values. With it set, TrueValue is 0 and FalseValue is 1, so
          // the control shows when the underlying value is at the false setting.
          var visTrue = (Layout.VisibleOnFalse) ? (double)0 : (double)1;
          var visFalse = (Layout.VisibleOnFalse) ? (double)1 : (double)0;
          _visibleVariable = new HysysBooleanVariable(UnityContainer, Handle.GetValueOrDefault(), Layout.Visible)
          {
            TrueValue = visTrue,
            FalseValue = visFalse
          };
          VisibleVariable = _visibleVariable;
          // BooleanToVisibilityConverter maps true to Visible and false to Collapsed.
          // FallbackValue keeps the control visible when the binding cannot produce a value.
          var isVisible = new Binding() { Source = VisibleVariable, Path = new PropertyPath("Value"), Mode = BindingMode.OneWay, FallbackValue = Visibility.Visible, Converter = new BooleanToVisibilityConverter() };
          SetBinding(VisibilityProperty, isVisible);
        }
      }
      else if (null != _variable)
      {
        // Removing the bindings returns IsEnabled, IsChecked and Visibility to their unbound
        // values.
        BindingOperations.ClearBinding(this, IsEnabledProperty);
        BindingOperations.ClearBinding(this, IsCheckedProperty);
        BindingOperations.ClearBinding(this, VisibilityProperty);
        _variable = null;
        _visibleVariable = null;
      }
    }

    /// <summary>
    /// The press position is kept as the drag origin. _tryDrag is set on each press and cleared
    /// once a drag has started.
    /// </summary>
    Point moveTest = new Point();
    bool _tryDrag = false;

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
      moveTest = e.GetPosition(this);
      _tryDrag = true;
      base.OnMouseLeftButtonDown(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      if (_tryDrag && e.LeftButton == MouseButtonState.Pressed)
      {
        var p = e.GetPosition(this);
        // Both axes must pass the system minimum distance. With a minimum of 4 on each axis, a
        // move of (10, 2) does not start a drag, but a move of (10, 6) does.
        if (Math.Abs(moveTest.X - p.X) > SystemParameters.MinimumHorizontalDragDistance &&
          Math.Abs(moveTest.Y - p.Y) > SystemParameters.MinimumVerticalDragDistance)
        {
          // Only layouts with a StuckObject can be dragged. The payload is the object name under
          // the "HysysObjectValue" format, and DoDragDrop does not return until the drag ends.
          if (Layout != null && null != Layout.StuckObject)
          {
            _tryDrag = false;
            DataObject dragData = new DataObject("HysysObjectValue", Layout.StuckObject);
            DragDrop.DoDragDrop(this, dragData, DragDropEffects.Copy);
          }
        }
      }
      base.OnMouseMove(e);
    }

    protected override void OnPreviewGiveFeedback(GiveFeedbackEventArgs e)
    {
      // For copy drags the feedback is marked handled and the default drag cursors are turned off.
      if (e.Effects == DragDropEffects.Copy)
      {
        e.UseDefaultCursors = false;
        e.Handled = true;
      }
      base.OnPreviewGiveFeedback(e);
    }

    /// <summary>
    /// A double-click sends Message plus the stuck value. For example, Message "Add" with _stuck 2
    /// sends "Add 2", followed by a separate CancelSelectedObjectType message.
    /// </summary>
    protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
    {
      if (IsEnabled && !String.IsNullOrEmpty(Layout.Message))
      {
        e.Handled = true;
        var cmd = new HysysMessageCommand(UnityContainer, Handle.GetValueOrDefault(), "", Layout.Message + " " + _stuck.ToString(), "")
        {
          EnabledMoniker = Layout.Enable,
          EnableOnFalse = Layout.EnableOnFalse
        };
        cmd.Execute(null);
        var cmd2 = new HysysMessageCommand(UnityContainer, Handle.GetValueOrDefault(), "", @"CancelSelectedObjectType", "");
        cmd2.Execute(null);
      }
      base.OnMouseDoubleClick(e);
    }

    public PaletteGraphicsToggle()
    {
    }

    /// <summary>
    /// Follows the same assignment order as the button, with Layout last so that its callback sees
    /// container and handle already set.
    /// </summary>
    public PaletteGraphicsToggle(ButtonLayout layout, long handle, IUnityContainer container)
    {
      UnityContainer = container;
      Handle = handle;
      Layout = layout;
    }

    #region IDisposable
    public void Dispose()
    {
      Dispose(true);
    }

    /// <summary>
    /// Clearing UnityContainer already runs UpdateCommands, which clears the bindings when a
    /// variable exists. The explicit clears also cover the case where no variable was ever built.
    /// </summary>
    protected void Dispose(bool disposing)
    {
      if (disposing)
      {
        UnityContainer = null;
        BindingOperations.ClearBinding(this, IsEnabledProperty);
        BindingOperations.ClearBinding(this, IsCheckedProperty);
        BindingOperations.ClearBinding(this, VisibilityProperty);
        _variable = null;
        _visibleVariable = null;
      }
    }
    #endregion

    #region IHysysRefresh
    /// <summary>
    /// Refreshes whichever of the two variables currently exist.
    /// </summary>
    public void RefreshCommand()
    {
      if (null != _variable)
      {
        _variable.Refresh();
      }
      if (null != _visibleVariable)
      {
        _visibleVariable.Refresh();
      }
    }
    #endregion
  }
}
