using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace BelneLia.RensaVex.Modules.NewHysysPalette
{
    /// <summary>
    /// An extended toggle button with hysys specific data, unity container and interfaces handle
    /// </summary>
    public class PaletteGraphicsToggle : ToggleButton, IDisposable
    {
        /// <summary>
        /// Parameterless constructor -- for when used in a Xaml page
        /// </summary>
        public PaletteGraphicsToggle()
        {
        }

        /// <summary>
        /// Construction with specified parameters
        /// </summary>
        /// <param name="model">Palette operation button model</param>
        /// <param name="handle">Interfaces handle</param>
        /// <param name="container">Unity Container</param>
        public PaletteGraphicsToggle(PaletteOperationModel model, long handle, IUnityContainer container)
        {
            UnityContainer = container;
            Handle = handle;
            Model = model;
        }

        #region Public properties

        public IUnityContainer UnityContainer
        {
            get{return GetValue(UnityContainerProperty) as IUnityContainer; }
            set{SetValue(UnityContainerProperty, value);}
        }

        /// <summary>
        /// Nullable so a toggle created from XAML, without a handle, reads back null.
        /// </summary>
        public long? Handle
        {
            get { return GetValue(HandleProperty) as long?; }
            set { SetValue(HandleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the current palette operation model
        /// </summary>
        public PaletteOperationModel Model
        {
            get { return GetValue(ModelProperty) as PaletteOperationModel; }
            set { SetValue(ModelProperty, value); }
        }

        #endregion

        #region UnityContainerProperty

        /// <summary>
        /// Registered with no metadata, so the default is null and changing it raises no callback.
        /// </summary>
        public static DependencyProperty UnityContainerProperty
            = DependencyProperty.Register("UnityContainer", typeof (IUnityContainer), typeof (PaletteGraphicsToggle));

        #endregion

        #region HandleProperty

        public static DependencyProperty HandleProperty
            = DependencyProperty.Register("Handle", typeof(long?), typeof(PaletteGraphicsToggle));

        #endregion

        #region ModelProperty

        /// <summary>
        /// Setting Model is what fills in the button; the three-argument constructor relies on this
        /// callback.
        /// </summary>
        public static DependencyProperty ModelProperty
            = DependencyProperty.Register("Model", typeof(PaletteOperationModel), typeof(PaletteGraphicsToggle),
                new FrameworkPropertyMetadata(null, OnModelPropertyChanged));

        /// <summary>
        /// Handle a change in data model
        /// </summary>
        private static void OnModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PaletteGraphicsToggle).Refresh(e);
        }

        /// <summary>
        /// Handle change of model for this button
        /// </summary>
        private void Refresh(DependencyPropertyChangedEventArgs e)
        {
            // A null model leaves the name, tooltip, size and content from the previous model in
            // place.
            if (null != e.NewValue)
            {
                PaletteOperationModel model = e.NewValue as PaletteOperationModel;
                // Name must be a valid WPF element name, so an ID that is not a valid identifier
                // throws here.
                Name = model.ID;
                ToolTip = model.ToolTip;
                // Width and Height are only overwritten when the model supplies them, so unset
                // values keep whatever was set in XAML or before.
                if (model.Width != null)
                {
                    Width = model.Width.Value;
                }
                if (model.Height != null)
                {
                    Height = model.Height.Value;
                }
                if (model.IconImage != null)
                {
                    // The icon is drawn at a fixed 32 by 32 and stretched to fill it, independent
                    // of the button size.
                    Content = new Image
                    {
                        Source = model.IconImage,
                        Width = 32,
                        Height = 32,
                        Stretch = System.Windows.Media.Stretch.Fill,
                        //Use the following to center it
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                }
                else
                {
                    // With no icon the model's Name text is shown instead.
                    Content = model.Name;
                }
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        // Code that implements https://msdn.microsoft.com/en-us/library/b1yfkh5e(v=vs.110).aspx
        protected void Dispose(bool disposing)
        {
            // Only the container reference is released; Handle and Model stay set.
            if (disposing)
            {
                // Dispose managed resources
                UnityContainer = null;
            }
        }

        #endregion
    }
}
