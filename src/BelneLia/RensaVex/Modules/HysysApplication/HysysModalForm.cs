using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Microsoft.Practices.Composite.Events;

using BelneLia.AspenCxs.CxsViewModel;

using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;

using BelneLia.LanroVex.MMControls;
using BelneLia.LanroVex.MMControls.CompositeEvents;
using BelneLia.LanroVex.MMControls.Dialogs;

using BelneLia.Visualisation.CommonShell;
using HysysShell.Images;
using BelneLia.RensaVex.Localization;

namespace BelneLia.RensaVex.Modules.HysysApplication
{
    /// <summary>
    /// Describes a screen that shows a Hysys form.
    /// </summary>
    public class HysysFormScreenSubject : ScreenSubject
    {
        #region Dependency Properties

        /// <summary>
        /// Gets or sets the arguments that will be used to show the Hysys form.
        /// </summary>
        [DefaultValue(null)]
        public ShowFormEventArgs ShowFormArgs { get; set; }

        /// <summary>
        /// Gets or sets the key for the specific type of Hysys form content to be shown.
        /// </summary>
        [DefaultValue(null)]
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the string to format the title of the Hysys form.
        /// </summary>
        [DefaultValue(null)]
        public string TitleFormat { get; set; }

        /// <summary>
        /// Gets or sets the moniker string of the title string in case the 'TitleFormat' is defined.
        /// </summary>
        /// <remarks>
        /// Base moniker pair 'TitleFormat' (Format String) and 'FormTitleMoniker' (Moniker of the content
        /// that the format string is supposed to show) for support for dynamic title of the given Hex Form based on its type and current item.
        /// </remarks>
        [DefaultValue(null)]
        public string FormTitleMoniker { get; set; }

        /// <summary>
        /// Gets or sets whether the flowsheet is under a Petroleum Property Manager.
        /// </summary>
        [DefaultValue(false)]
        public bool IsOil { get; set; }

        /// <summary>
        /// Gets or sets whether the form is a calibration form.
        /// </summary>
        [DefaultValue(false)]
        public bool IsCalibration { get; set; }
        #endregion

        #region Infrastructure members

        /// <summary>
        /// Verifies that the parameter supplied is a screen subject of the same type with the same key.
        /// </summary>
        /// <param name="screenSubject">The parameter that will be verified.</param>
        /// <returns>True when the two keys are equal, false otherwise.</returns>
        public override bool SatisfiesScreenRequirements(ScreenSubject screenSubject)
        {
            // Any subject that is not this type becomes null here, so the check below returns
            // false for it.
            HysysFormScreenSubject HysysFormScreenDescriptor = screenSubject as HysysFormScreenSubject;
            // A null argument gets past the cast and is rejected by this check, which returns
            // false.
            if (HysysFormScreenDescriptor != null)
            {
                // check for Key
                if (string.Compare(Key, HysysFormScreenDescriptor.Key) == 0)
                    return true;
            }

            return false;
        }
        #endregion
    }
    /// <summary>
    /// Interaction logic for HysysModalForm.xaml
    /// </summary>
    public partial class HysysModalForm : Window
    {
        /// <summary>
        /// Set by Initialize; every member below assumes Initialize has run first.
        /// </summary>
        private IHysysDocument _document;            // hysys document that contains the case being connected to
        private DisplayFormEventArgs _displayEventArgs;

        /// <summary>
        /// A child of UnityContainer that holds this form's case, shared parameters, data provider
        /// and its own event aggregator, so those registrations stay off the application container.
        /// </summary>
        private IUnityContainer _formContainer;

        /// <summary>
        /// Initialize a new instance of the HysysModalForm.
        /// </summary>
        /// <param name="container">The Unity container in which the ModalForm is created.</param>
        public HysysModalForm(IUnityContainer container)
        {
            this.UnityContainer = container;
            InitializeComponent();
        }

        public IUnityContainer UnityContainer { get; private set; }

        /// <summary>
        /// Initialize the cases and values of the ModalForm
        /// </summary>
        /// <param name="document"></param>
        /// <param name="eventArgs"></param>
        public bool Initialize(IHysysDocument document, DisplayFormEventArgs eventArgs)
        {
            _document = document;
            _displayEventArgs = eventArgs;

            this.ResizeMode = eventArgs.ResizeMode;

            // Create a child container specific for the new form
            IUnityContainer parentContainer = this.UnityContainer;
            // Everything the form's content resolves must come from this child container, so the
            // content has to be resolved after all the registrations below.
            _formContainer = parentContainer.CreateChildContainer();

            // Register the hysys case externally.  Do not destroy the case when the container is destroyed.
            _formContainer.RegisterInstance(_document.Case, new ExternallyControlledLifetimeManager());

            // Register a container-level singleton CxvSharedParameters
            _formContainer.RegisterType(typeof(CxvSharedParameters), new ContainerControlledLifetimeManager());
            // Resolved now so the display parameters can be copied in before the content is
            // created and reads them.
            var cxvSharedParameters = _formContainer.Resolve<CxvSharedParameters>();

            // Register the cached singleton CxsDataProvider
            _formContainer.RegisterType(typeof(CxsDataProvider), new ContainerControlledLifetimeManager());

            // Map the event aggregator events that need to handled by the hex form.
            SubscribeToAggregateEvents();

            // Add parameters to the SharedParameters
            var parameters = _displayEventArgs.Parameters;
            // With no parameters the shared parameter list stays empty.
            if (parameters != null)
            {
                foreach (string key in parameters.Keys)
                {
                    // Each key becomes one named parameter, in the dictionary's enumeration order.
                    cxvSharedParameters.Parameters.Add(new CxvParameter() { Name = key, Value = parameters[key] });
                }
            }

            // Look up the Content element's type
            Type formType = null;

            // An explicit form type takes precedence; only when it is absent is the ProgId looked
            // up in the catalog.
            if (_displayEventArgs.FormType == null)
            {
                MMFormsCatalog catalog = this.UnityContainer.Resolve<MMFormsCatalog>();
                formType = catalog.LookupControlType(_displayEventArgs.FormProgId);
            }
            else
            {
                formType = _displayEventArgs.FormType;
            }

            // With no type found the window stays empty, and the caller should not show it.
            if (formType == null)
            {
                return (false);
            }

            // Create the Content element from resolving the type registered in the module's catalog of forms
            var content = _formContainer.Resolve(formType) as FrameworkElement;

            // Make it the content of the window
            this.Content = content;

            // Look up task completion status and update the window display
            if (_displayEventArgs.CompleteDataPaths != null && _displayEventArgs.CompleteDataPaths.Length > 0)
            {
                // expecting to update the icon when the form content is loaded
                content.Loaded += new RoutedEventHandler(content_Loaded);
            }
            else
            {
                // With no completion paths there is nothing to check, so the plain form icon is
                // used.
                Icon = ImageResources.FormNode;
            }

            // Size the window to the content where the content and the preferred size leave it open.
            if (double.IsNaN(content.Width) && double.IsNaN(content.Height)
                && !_displayEventArgs.PreferredWidth.HasValue && !_displayEventArgs.PreferredHeight.HasValue)
            {
                // Content sizing is only used along an axis where neither the content nor the
                // caller fixes a size. For example, a fixed content width with open height and no
                // preferred height gives SizeToContent.Height.
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            }
            else if (double.IsNaN(content.Width) && !_displayEventArgs.PreferredWidth.HasValue)
            {
                SizeToContent = System.Windows.SizeToContent.Width;
            }
            else if (double.IsNaN(content.Height) && !_displayEventArgs.PreferredHeight.HasValue)
            {
                SizeToContent = System.Windows.SizeToContent.Height;
            }

            // A margin of 8 is applied on every side, but MinWidth and MinHeight below are copied
            // without it.
            content.Margin = new Thickness(8);
            MinWidth = content.MinWidth;
            MinHeight = content.MinHeight;

            // With no preferred size the window opens at the content's minimum. Where
            // SizeToContent is active, WPF measures the content and overrides these values.
            if (_displayEventArgs.PreferredWidth.HasValue)
                Width = _displayEventArgs.PreferredWidth.Value;
            else
                Width = content.MinWidth;
            if (_displayEventArgs.PreferredHeight.HasValue)
                Height = _displayEventArgs.PreferredHeight.Value;
            else
                Height = content.MinHeight;

            // An empty ShortName leaves the title set in XAML.
            if (!String.IsNullOrEmpty(_displayEventArgs.ShortName))
                Title = _displayEventArgs.ShortName;

            if (!String.IsNullOrEmpty(_displayEventArgs.HelpFile))
                MMHelp.SetHelpFile(content, _displayEventArgs.HelpFile);

            if (_displayEventArgs.HelpId.HasValue)
                MMHelp.SetHelpId(content, _displayEventArgs.HelpId.Value);

            // Gives the window its own focus scope so that OnContainerStoreValueEvent can clear
            // focus within this window alone.
            FocusManager.SetIsFocusScope(this, true);

            return (true);
        }

        #region Message Processing

        /// <summary>
        /// Subscribe to aggregate events for handling in the form.
        /// </summary>
        private void SubscribeToAggregateEvents()
        {
            // This is the application-wide aggregator. The form-level aggregator registered next
            // only lives in the child container.
            var appAggregator = this.UnityContainer.Resolve<IEventAggregator>();
            appAggregator.GetEvent<StoreValueEvent>().Subscribe(OnContainerStoreValueEvent);

            // Register the form's own Event Aggregator in the Container
            _formContainer.RegisterType<IEventAggregator, Visualisation.CommonShell.RoutingEventAggregator>(
                new ContainerControlledLifetimeManager());
            // Every event below is subscribed on the form aggregator, so only publications made
            // inside this form reach these handlers.
            IEventAggregator aggregator = _formContainer.Resolve<IEventAggregator>();

            // cxs events
            aggregator.GetEvent<BatchSetCompletedEvent>().Subscribe(OnBatchSetCompleted);

            // mm events
            aggregator.GetEvent<CloseFormEvent>().Subscribe(OnCloseFormEvent);
            aggregator.GetEvent<UpdateAllEvent>().Subscribe(OnUpdateAllEvent);
            aggregator.GetEvent<NextButtonClickedEvent>().Subscribe(OnNextButtonClickedEvent);
            aggregator.GetEvent<DisplayFormEvent>().Subscribe(OnDisplayFormEvent);
            aggregator.GetEvent<UpdateDisplayEvent>().Subscribe(OnUpdateDisplayEvent);
            aggregator.GetEvent<GetUserInputEvent>().Subscribe(OnGetUserInputEvent);
            aggregator.GetEvent<GoToNodeEvent>().Subscribe(OnGoToNodeEvent);
            aggregator.GetEvent<ShowMessageBoxEvent>().Subscribe(OnShowMessageBoxEvent);
        }

        /// <summary>
        /// Handle the event when a new set of inputs are loaded.
        /// </summary>
        /// <param name="args"></param>
        private void OnBatchSetCompleted(BatchSetCompletedEventArgs args)
        {
            // Published with a null sender, so OnUpdateDisplayEvent refreshes the data cache and
            // forwards the update to the views.
            this.RaiseUpdateDisplayEvent(UpdateDisplayEventArgs.Empty);
            this.OnUpdateAllEvent(new UpdateAllEventArgs());

            // Completion may have changed after a batch of inputs, so the icon is checked again.
            UpdateIcon();
        }

        /// <summary>
        /// Set form's result property and close the form.
        /// </summary>
        /// <param name="args">Event data.</param>
        private void OnCloseFormEvent(CloseFormEventArgs args)
        {
            // DialogResult can only be set while the window is shown with ShowDialog; on a
            // modeless window WPF throws.
            this.DialogResult = args.DialogResult;
            Close();
        }

        /// <summary>
        /// Handle update all event.
        /// </summary>
        /// <param name="args">Event data.</param>
        private void OnUpdateAllEvent(UpdateAllEventArgs args)
        {
        }

        /// <summary>
        /// Handle next button event.
        /// </summary>
        /// <param name="args">Event data.</param>
        private void OnNextButtonClickedEvent(NextButtonClickedEventArgs args)
        {
            // Only the two tab content types support NextHit; for any other content the event is
            // ignored.
            if (this.Content is MMTabPage)
            {
                string message;
                // In practice, 0 with a message shows the completion status, -1 closes the window,
                // and any other result does nothing.
                int hitResult = ((MMTabPage)this.Content).NextHit(out message, _displayEventArgs.CompleteDataPaths);
                if (hitResult == 0 && message != null)
                {
                    OnShowMessageDialog(message, HysysApplicationResources.CompletionStatus);
                }
                else if (hitResult == -1)
                {
                    this.Close();
                }
            }
            else if (this.Content is MMTabTemplate)
            {
                string message;
                int hitResult = ((MMTabTemplate)this.Content).NextHit(out message);
                if (hitResult == 0 && message != null)
                {
                    OnShowMessageDialog(message, HysysApplicationResources.CompletionStatus);
                }
                else if (hitResult == -1)
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Handle display form event.
        /// </summary>
        /// <param name="args">Event data.</param>
        private void OnDisplayFormEvent(DisplayFormEventArgs args)
        {
        }

        /// <summary>
        /// An update from a recipient of a changed property in the case.
        /// </summary>
        /// <param name="args"></param>
        private void OnUpdateDisplayEvent(UpdateDisplayEventArgs args)
        {
            // Ignores updates this window raised itself, so that forwarding them cannot loop.
            if (args.Sender != this)
            {
                // The cache is refreshed before the views are told to update, so they read current
                // values.
                CxsDataProvider provider = this._formContainer.Resolve<CxsDataProvider>();
                provider.UpdateDataCache();

                // Redirect to the module's event
                IEventAggregator formAggregator = this._formContainer.Resolve<IEventAggregator>();
                formAggregator.GetEvent<ViewUpdateDisplayEvent>().Publish(args);
            }
        }

        /// <summary>
        /// Handle GetUserInputEvent
        /// </summary>
        /// <param name="args">GetUserInputEventArgs passed from views.</param>
        private void OnGetUserInputEvent(GetUserInputEventArgs args)
        {
            GetUserInputEventArgs getUserInputEventArgs = args;
            // Cleared first so a subscriber sees null if the dialog fails to return a result.
            getUserInputEventArgs.DialogResult = null;

            // InputMask must be a defined maskType value. Enum.ToObject does not check this, so
            // undefined values pass through as they are.
            OneIdDialog.maskType mask = (OneIdDialog.maskType)Enum.ToObject(typeof(OneIdDialog.maskType), args.InputMask);
            OneIdDialog dlg = new OneIdDialog(UnityContainer, args.Message, args.InputValue as string, null, mask);
            // The prompt is owned by this window's owner, not by this window.
            dlg.Owner = this.Owner;

            if (args.Title != null)
                dlg.Title = args.Title;

            args.DialogResult = dlg.ShowDialog();
            if (args.DialogResult.HasValue)
            {
                // InputValue changes only when the user confirms; cancelling keeps the value that
                // was passed in.
                if (args.DialogResult.Value)
                {
                    args.InputValue = dlg.NewID;
                }
            }
        }

        private void OnShowMessageDialog(string content, string title)
        {
        }

        /// <summary>
        /// Handle go to node event.
        /// </summary>
        /// <param name="arg">Args.</param>
        private void OnGoToNodeEvent(GoToNodeEventArgs arg)
        {
            if (!string.IsNullOrEmpty(arg.Path))
            {
                // A path of the form "group!path" is split into a group and a node path. Any other
                // number of '!' separators sends the whole string as the path.
                string[] paths = arg.Path.Split(new char[] { '!' });
                if (paths.Count() == 2)
                {
                    var args = new NavigateToEventArgs()
                    {
                        Path = paths[1],
                        Group = paths[0]
                    };

                    // Publish event to move tree to node
                    var aggregator = this._formContainer.Resolve<IEventAggregator>();
                    aggregator.GetEvent<NavigateToEvent>().Publish(args);
                }
                else
                {
                    var args = new NavigateToEventArgs()
                    {
                        Path = arg.Path
                    };

                    // Publish event to move tree to node
                    var aggregator = this._formContainer.Resolve<IEventAggregator>();
                    aggregator.GetEvent<NavigateToEvent>().Publish(args);
                }
            }
        }


        /// <summary>
        /// Publishes on the form aggregator, which runs this window's own OnUpdateDisplayEvent.
        /// </summary>
        public void RaiseUpdateDisplayEvent(UpdateDisplayEventArgs args)
        {
            IEventAggregator aggregator = this._formContainer.Resolve<IEventAggregator>();
            aggregator.GetEvent<UpdateDisplayEvent>().Publish(args);
        }

        private void OnContainerStoreValueEvent(StoreValueEventArgs args)
        {
            // Clearing focus makes a focused editor lose focus, which can push its pending value
            // before the store goes ahead.
            if (FocusManager.GetFocusedElement(this) != null)
                FocusManager.SetFocusedElement(this, null);
        }

        private void OnShowMessageBoxEvent(ShowMessageBoxEventArgs args)
        {
            // Message boxes raised inside the form are re-published on the application aggregator
            // so the shell can show them.
            IEventAggregator aggregator = this.UnityContainer.Resolve<IEventAggregator>();
            aggregator.GetEvent<ShowMessageBoxEvent>().Publish(args);
        }

        #endregion

        private void UpdateIcon()
        {
            ImageSource icon = ImageResources.FormNode;

            // Without completion paths the icon stays FormNode. A null result from CheckComplete
            // also keeps FormNode.
            if (_displayEventArgs.CompleteDataPaths != null && _displayEventArgs.CompleteDataPaths.Length > 0)
            {
                if (this.Content is MMTabPage)
                {
                    bool? completeValue = ((MMTabPage)this.Content).CheckComplete(_displayEventArgs.CompleteDataPaths);
                    if (completeValue != null)
                    {
                        if (completeValue.Value)
                            icon = ImageResources.InputComplete;
                        else
                            icon = ImageResources.InputRequired;
                    }
                }
            }

            Icon = icon;
        }

        /// <summary>
        /// Runs after the content has loaded so that CheckComplete can see the content's data.
        /// </summary>
        private void content_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateIcon();
        }
    }
}
