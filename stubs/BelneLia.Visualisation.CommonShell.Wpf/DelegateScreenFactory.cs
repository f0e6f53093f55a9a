// Stand-in for the common shell's screen-factory helpers (BelneLia.Visualisation.CommonShell) that the application modules call.
using System;
using System.ComponentModel;
using System.Windows;
using Unity;

namespace BelneLia.Visualisation.CommonShell
{
    /// <summary>A screen factory under a key that creates its screens through the function it is given.</summary>
    public partial class DelegateScreenFactory : ScreenFactory
    {
        public DelegateScreenFactory(string key, Func<IUnityContainer, ScreenSubject, ScreenState, ScreenContentControl> createScreenFunction)
            : base(key, createScreenFunction)
        {
        }
    }

    public partial class ScreenContentControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header", typeof(string), typeof(ScreenContentControl), new FrameworkPropertyMetadata(null));

        /// <summary>The text the shell shows on the screen's tab or pane caption.</summary>
        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
    }

    public abstract partial class CommonShellApplication : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Tells bindings on the application (title, commands, active document) that a property changed.</summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
