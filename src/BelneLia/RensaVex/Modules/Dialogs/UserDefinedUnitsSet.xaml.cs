/*
 * A WPF window that builds an empty ODF form tied to the ConfigMgr.100 viewable and connects its
 * XAML while Global.formbuilder points at that form. It takes its view model through a ViewModel
 * dependency property, which becomes its DataContext. Unlike the options control, it listens for
 * no update events.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using BelneLia.RensaVex.Infrastructure;
using Odf2Xaml;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// Interaction logic for UserDefinedUnitsSet.xaml
    /// </summary>
    [ProgId("RensaVex.UserDefinedUnitsSet")]
    public partial class UserDefinedUnitsSet : Window
    {
        private IHysysViewable myViewable;
        private FormBuilder builder;

        public UserDefinedUnitsSet(IUnityContainer container)
        {
            UnityContainer = container;

            var hysysViewableCreator = UnityContainer.Resolve<IHysysViewableCreator>();
            var rootViewble = hysysViewableCreator.GetRootViewable();

            myViewable = rootViewble.GetAttachedObject(@"ConfigMgr.100");

            // If we've already loaded resources, don't load them again
            if (Global.resourcedictionary == null)
            {
                // Shared through Global, so the window reuses the dictionary if another control
                // already loaded it.
                Global.resourcedictionary = new ResourceDictionary();
                string executablepath = SystemEnvironment.HysysExecutablePath;
                Global.resourcedictionary.Source = new Uri(@"file:" + executablepath + @"\" + @"Resources.xaml");
            }
            // Set up the interface back to HYSYS
            HysysInterface hi = new HysysInterface();
            hi.SetInterface(myViewable);

            // Build a form around an empty ODF view
            System.Xml.XmlDocument nd = new System.Xml.XmlDocument();
            nd.LoadXml("<Dummy><View name=\"Variables\"><Child/></View></Dummy>");
            System.Xml.XmlNode ndc = nd.SelectSingleNode(@"Dummy/View/Child");
            // The ViewMgr is passed in without a Load call on the dummy document, unlike the
            // options control.
            builder = new FormBuilder(ndc, new ViewMgr(), "Dummy", nd);
            builder.Hysys = hi;

            builder.Build();

            // The result of Attach is discarded.
            builder.Attach(new Grid() { Name = "UserDefinedUnitSet" });

            // The created controls use this link while the XAML is connected
            Global.formbuilder = builder;

            InitializeComponent();

            // Cleared right after InitializeComponent, so the link to this builder exists only
            // while the XAML is connected.
            Global.formbuilder = null;

            this.Loaded += new RoutedEventHandler(UserDefinedUnitsSet_Loaded);
        }

        /// <summary>
        /// Does nothing, so this window's form is not refreshed by UpdateDisplayEvent.
        /// </summary>
        private void UserDefinedUnitsSet_Loaded(object sender, RoutedEventArgs e)
        {
        }

        public static DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(UserDefinedUnitsSetViewModel), typeof(UserDefinedUnitsSet),
            new FrameworkPropertyMetadata(null, OnViewModelPropertyChanged));

        [Dependency]
        public UserDefinedUnitsSetViewModel ViewModel
        {
            get { return GetValue(ViewModelProperty) as UserDefinedUnitsSetViewModel; }
            set { SetValue(ViewModelProperty, value); }
        }

        [Dependency]
        public IUnityContainer UnityContainer { get; set; }

        /// <summary>
        /// A non-null view model becomes the DataContext and gets a View link back to this window.
        /// Setting null changes neither.
        /// </summary>
        static void OnViewModelPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs args)
        {
            UserDefinedUnitsSet view = d as UserDefinedUnitsSet;
            if (args.NewValue != null)
            {
                view.DataContext = args.NewValue;
                (args.NewValue as UserDefinedUnitsSetViewModel).View = view;
            }
        }
    }
}
