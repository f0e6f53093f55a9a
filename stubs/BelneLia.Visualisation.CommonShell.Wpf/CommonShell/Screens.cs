// Stand-in for the common shell's screens (BelneLia.Visualisation.CommonShell): subjects, states, content controls and their factories.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Unity;

namespace BelneLia.Visualisation.CommonShell
{
    /// <summary>Describes what a screen shows; two subjects that satisfy each other show the same thing.</summary>
    public partial class ScreenSubject : INotifyPropertyChanged
    {
        private string _title;
        private string _navigationGroupKey;

        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged("Title"); }
        }

        public string NavigationGroupKey
        {
            get { return _navigationGroupKey; }
            set { _navigationGroupKey = value; OnPropertyChanged("NavigationGroupKey"); }
        }

        public virtual bool SatisfiesScreenRequirements(ScreenSubject screenSubject)
        {
            return screenSubject != null && screenSubject.GetType() == GetType() && Equals(screenSubject.Title, Title);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>The saved state of a screen: what it needs to be shown again the same way.</summary>
    public partial class ScreenState
    {
        public ScreenSubject ScreenSubject { get; set; }
        public double Zoom { get; set; } = 1.0;
    }

    /// <summary>Creates the screens of one key.</summary>
    public partial interface IScreenFactory
    {
        string Key { get; }
        ScreenContentControl CreateScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState);
    }

    /// <summary>Maps screen keys to the factories that modules register.</summary>
    public partial interface IScreenFactoryCatalog
    {
        ScreenContentControl CreateScreen(IUnityContainer container, string screenKey, ScreenSubject screenSubject, ScreenState screenState);
        IScreenFactory FindScreenFactory(string key);
        void RegisterScreenFactory(string key, Type screenType);
        void RegisterScreenFactory(string key, Func<IUnityContainer, ScreenSubject, ScreenState, ScreenContentControl> createScreenFunction);
        void RegisterScreenFactory(IScreenFactory factory);
    }

    /// <summary>A factory that creates a screen type through the container, or through a function.</summary>
    public partial class ScreenFactory : IScreenFactory
    {
        private readonly Type _screenType;
        private readonly Func<IUnityContainer, ScreenSubject, ScreenState, ScreenContentControl> _create;

        public ScreenFactory(string key, Type screenType)
        {
            if (key == null) throw new ArgumentNullException("key");
            if (screenType == null) throw new ArgumentNullException("screenType");
            if (!typeof(ScreenContentControl).IsAssignableFrom(screenType))
                throw new ArgumentException("The screen type must derive from ScreenContentControl.", "screenType");
            Key = key;
            _screenType = screenType;
        }

        public ScreenFactory(string key, Func<IUnityContainer, ScreenSubject, ScreenState, ScreenContentControl> createScreenFunction)
        {
            if (key == null) throw new ArgumentNullException("key");
            if (createScreenFunction == null) throw new ArgumentNullException("createScreenFunction");
            Key = key;
            _create = createScreenFunction;
        }

        public string Key { get; private set; }

        public virtual ScreenContentControl CreateScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            if (_create != null)
            {
                return _create(container, screenSubject, screenState);
            }
            ScreenContentControl screen = (ScreenContentControl)container.Resolve(_screenType, null);
            if (screen != null)
            {
                screen.ScreenFactoryKey = Key;
                screen.InitializeScreen(container, screenSubject, screenState);
            }
            return screen;
        }
    }

    /// <summary>The catalog of screen factories: keys are compared without case.</summary>
    public partial class ScreenFactoryCatalog : IScreenFactoryCatalog
    {
        private readonly Dictionary<string, IScreenFactory> _factories = new Dictionary<string, IScreenFactory>(StringComparer.OrdinalIgnoreCase);

        public virtual ScreenContentControl CreateScreen(IUnityContainer container, string screenKey, ScreenSubject screenSubject, ScreenState screenState)
        {
            IScreenFactory factory = FindScreenFactory(screenKey);
            if (factory == null)
            {
                return null;
            }
            ScreenContentControl screen = factory.CreateScreen(container, screenSubject, screenState);
            if (screen != null && screen.ScreenFactoryKey == null)
            {
                screen.ScreenFactoryKey = screenKey;
            }
            return screen;
        }

        public virtual IScreenFactory FindScreenFactory(string key)
        {
            IScreenFactory factory;
            if (key != null && _factories.TryGetValue(key, out factory))
            {
                return factory;
            }
            return null;
        }

        public virtual void RegisterScreenFactory(string key, Type screenType)
        {
            RegisterScreenFactory(new ScreenFactory(key, screenType));
        }

        public virtual void RegisterScreenFactory(string key, Func<IUnityContainer, ScreenSubject, ScreenState, ScreenContentControl> createScreenFunction)
        {
            RegisterScreenFactory(new ScreenFactory(key, createScreenFunction));
        }

        public virtual void RegisterScreenFactory(IScreenFactory factory)
        {
            if (factory == null) throw new ArgumentNullException("factory");
            _factories[factory.Key] = factory;
        }
    }

    /// <summary>A screen: the content shown in a document tab, a pane or a floating window of the shell.</summary>
    public partial class ScreenContentControl : UserControl
    {
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register(
            "Zoom", typeof(double), typeof(ScreenContentControl),
            new FrameworkPropertyMetadata(1.0, (d, e) => ((ScreenContentControl)d).OnZoomChanged((double)e.OldValue, (double)e.NewValue)));

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(string), typeof(ScreenContentControl), new FrameworkPropertyMetadata(null));

        public const double ZoomStep = 0.1;
        public const double MinZoom = 0.2;
        public const double MaxZoom = 5.0;

        private ICommand _zoomInCommand;
        private ICommand _zoomOutCommand;

        public IUnityContainer UnityContainer { get; set; }
        public ScreenSubject ScreenSubject { get; set; }
        public string ScreenFactoryKey { get; set; }
        public bool IsClosed { get; private set; }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        public ICommand ZoomInCommand
        {
            get
            {
                return _zoomInCommand ?? (_zoomInCommand = new ShellCommand(
                    o => Zoom = Math.Min(MaxZoom, Zoom + ZoomStep), o => Zoom < MaxZoom));
            }
        }

        public ICommand ZoomOutCommand
        {
            get
            {
                return _zoomOutCommand ?? (_zoomOutCommand = new ShellCommand(
                    o => Zoom = Math.Max(MinZoom, Zoom - ZoomStep), o => Zoom > MinZoom));
            }
        }

        /// <summary>Keeps the container, subject and saved state the screen is shown with.</summary>
        public virtual void InitializeScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            UnityContainer = container;
            ScreenSubject = screenSubject ?? (screenState != null ? screenState.ScreenSubject : null);
            if (screenState != null && screenState.Zoom > 0)
            {
                Zoom = screenState.Zoom;
            }
            if (ScreenSubject != null && Title == null)
            {
                Title = ScreenSubject.Title;
            }
        }

        public virtual ScreenState SaveState()
        {
            return new ScreenState { ScreenSubject = ScreenSubject, Zoom = Zoom };
        }

        public virtual void OnScreenActivated(bool activated)
        {
        }

        /// <summary>Asks the screen whether it may close; returns false when a handler cancelled.</summary>
        public bool RequestClose()
        {
            CancelEventArgs args = new CancelEventArgs();
            OnClosing(args);
            return !args.Cancel;
        }

        /// <summary>Tells the screen that the shell removed it.</summary>
        public void NotifyClosed()
        {
            if (!IsClosed)
            {
                IsClosed = true;
                OnClosed(EventArgs.Empty);
            }
        }

        public event CancelEventHandler Closing;
        public event EventHandler Closed;

        protected virtual void OnClosing(CancelEventArgs args)
        {
            CancelEventHandler handler = Closing;
            if (handler != null) handler(this, args);
        }

        protected virtual void OnClosed(EventArgs args)
        {
            EventHandler handler = Closed;
            if (handler != null) handler(this, args);
        }

        protected virtual void OnZoomChanged(double oldValue, double newValue)
        {
        }
    }

    /// <summary>The screen the shell shows where no screen is open.</summary>
    public partial class EmptyScreenContentControl : ScreenContentControl
    {
    }

    /// <summary>A command that runs its delegates (used by the shell's own commands).</summary>
    internal sealed class ShellCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public ShellCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) { return _canExecute == null || _canExecute(parameter); }
        public void Execute(object parameter) { _execute(parameter); }
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
