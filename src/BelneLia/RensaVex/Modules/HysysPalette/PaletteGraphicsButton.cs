/*
 * Builds a WPF palette button from a ButtonLayout and wires it to a HysysMessageCommand that sends
 * the layout's Message. The layout sets the button's name, tooltip and size. Its content is a
 * managed 32x32 image, an image made from a native icon resource, or the layout's Name as text.
 * Each change to UnityContainer, Handle or Layout re-runs UpdateCommands, so the command is only
 * built once all three are usable. CreateFromLayout is the entry point that picks a separator, a
 * toggle or this button for each layout entry, and RefreshCommand lets a host ask the current
 * command to re-query whether it can run.
 */
namespace BelneLia.RensaVex.Modules.HysysPalette
{
  using System;
  using System.Windows;
  using System.Windows.Automation;
  using System.Windows.Controls;
  using System.Windows.Interop;
  using System.Windows.Media;
  using System.Windows.Media.Imaging;
  using Infrastructure;

  using RensaVexUnmanagedWrapper;

  public class PaletteGraphicsButton : Button, IDisposable, IHysysCommandContainer
  {
    #region dependency property declarations
    public static DependencyProperty UnityContainerProperty =
      DependencyProperty.Register("UnityContainer", typeof(IUnityContainer), typeof(PaletteGraphicsButton), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnContainerPropertyChanged)));

    /// <summary>
    /// The default is a boxed long 0, which UpdateCommands treats the same as a missing handle
    /// because it tests GetValueOrDefault() != 0.
    /// </summary>
    public static DependencyProperty HandleProperty =
      DependencyProperty.Register("Handle", typeof(long?), typeof(PaletteGraphicsButton), new FrameworkPropertyMetadata((long)0, new PropertyChangedCallback(OnHandlePropertyChanged)));

    public static DependencyProperty LayoutProperty =
      DependencyProperty.Register("Layout", typeof(ButtonLayout), typeof(PaletteGraphicsButton), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnLayoutPropertyChanged)));
    #endregion

    #region Constructors
    public PaletteGraphicsButton() : base()
    {
    }

    /// <summary>
    /// Container and handle are set before Layout. Each of the first two assignments runs
    /// UpdateCommands, which finds Layout still null and builds nothing. The Layout assignment then
    /// fills in the visuals and builds the command with all three values present.
    /// </summary>
    public PaletteGraphicsButton(ButtonLayout layout, long handle, IUnityContainer container)
    {
      UnityContainer = container;
      Handle = handle;
      Layout = layout;
    }
    #endregion

    #region Class properties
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

    private static void OnContainerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as PaletteGraphicsButton).UpdateCommands();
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

    private static void OnHandlePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as PaletteGraphicsButton).UpdateCommands();
    }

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

    private static void OnLayoutPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as PaletteGraphicsButton).OnLayoutPropertyChanged(e);
    }

    /// <summary>
    /// Only a non-null new layout is applied. Setting Layout to null leaves the earlier name,
    /// content and command in place.
    /// </summary>
    private void OnLayoutPropertyChanged(DependencyPropertyChangedEventArgs e)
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
          if (layout.ManagedIcon)
          {
            Content = new Image() { Source = HysysShell.Images.ImageResources.GetImageSource(layout.Icon), Width = 32, Height = 32, Stretch = Stretch.None, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
          }
          else
          {
            // A native icon is turned into a WPF image sized to the icon's own pixel size, unlike
            // the fixed 32x32 managed image. The System.Drawing wrapper is disposed once the
            // BitmapSource has been created.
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
              // A zero handle means the resource could not be loaded, so the button falls back to
              // showing the layout's Name as text.
              Content = layout.Name;
            }
          }
        }
        else
        {
          Content = layout.Name;
        }
        UpdateCommands();
      }
    }


    /// <summary>
    /// Builds a new command each time all conditions hold, replacing any earlier one. If any
    /// condition fails, including a layout with no Message, an existing command is detached from
    /// the button.
    /// </summary>
    private void UpdateCommands()
    {
      if (null != UnityContainer && Handle.GetValueOrDefault() != 0 && Layout != null && Layout.Message != null)
      {
        _command = new HysysMessageCommand(UnityContainer, Handle.GetValueOrDefault(), "", Layout.Message, "")
        {
          EnabledMoniker = Layout.Enable,
          EnableOnFalse = Layout.EnableOnFalse
        };
        Command = _command;
      }
      else if (null != _command)
      {
        Command = null;
        _command = null;
      }
    }

    private HysysMessageCommand _command;
    #endregion

    #region Factory Creation
    /// <summary>
    /// Returns null for a null layout. Only the exact Separator type becomes a PaletteSeparator.
    /// Sticky layouts become toggles. The automation id comes from layout.Name, while the element
    /// Name is set from ID.
    /// </summary>
    public static UIElement CreateFromLayout(ButtonLayout layout, long handle, IUnityContainer container)
    {
      if (null == layout) return null;
      if (layout.GetType() == typeof(BelneLia.RensaVex.Modules.HysysPalette.Separator))
        return new PaletteSeparator();
      else if (layout.Sticky)
      {
        var tog = new PaletteGraphicsToggle(layout, handle, container);
        AutomationProperties.SetAutomationId(tog, layout.Name);
        return tog;
      }
      else
      {
        var btn = new PaletteGraphicsButton(layout, handle, container);
        AutomationProperties.SetAutomationId(btn, layout.Name);
        return btn;
      }
    }
    #endregion

    #region IDisposable
    public void Dispose()
    {
      Dispose(true);
    }

    /// <summary>
    /// Clearing UnityContainer already runs UpdateCommands through the property callback, which
    /// detaches an existing command. The next two lines then make sure both references are cleared.
    /// </summary>
    protected void Dispose(bool disposing)
    {
      if (disposing)
      {
        UnityContainer = null;
        Command = null;
        _command = null;
      }
    }

#endregion

    #region IHysysRefresh
    /// <summary>
    /// Does nothing while no command is attached.
    /// </summary>
    public void RefreshCommand()
    {
      if (null != _command)
      {
        _command.RaiseCanExecuteChanged();
      }
    }
    #endregion
  }
}
