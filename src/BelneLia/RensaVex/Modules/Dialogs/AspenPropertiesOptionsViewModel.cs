/*
 * Loads two lists of databank names from the object the container's root viewable attaches under
 * "ConfigMgr.100": the installed names and the selected names, each parsed from an XML string of
 * array/value/text elements. Installed names are exposed read-only, while selected names fill an
 * editable collection plus a private snapshot of the starting selection. Any edit to the selection
 * sets a changed flag. OK sends remove and add messages for the difference between snapshot and
 * selection, publishes a close event with DialogResult true and closes the hosting window; Cancel
 * publishes false and closes without sending anything.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Xml;
using BelneLia.RensaVex.Infrastructure;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;

using BelneLia.LanroVex.MMControls.CompositeEvents;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// A view model for the AspenPropertiesOptions.xaml class.
    /// </summary>
    public class AspenPropertiesOptionsViewModel : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// The OK/Cancel buttons start hidden until a caller sets BtnOkCancelVisible.
        /// </summary>
        private Visibility _btnOkCancelVisible = Visibility.Collapsed;
        /// <summary>
        /// Set by any change to the selected collection and never cleared here; while false,
        /// OnApply sends no messages.
        /// </summary>
        private bool _changed;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the AspenPropertiesOptionsViewModel class.
        /// </summary>
        public AspenPropertiesOptionsViewModel(IUnityContainer container)
        {
            UnityContainer = container;

            //Get Handle
            IHysysViewable ih = UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable().GetAttachedObject("ConfigMgr.100");
            Handle = ih.ViewableHandle();

            // Installed Databanks:
            string xm = ih.GetValue("APEDDBFullList.300.[]");
            ObservableCollection<string> options =  new ObservableCollection<string>();
            // Any exception while parsing is swallowed, so names read before the failure stay in
            // the list and the rest are dropped.
            try
            {
                // Element fragment context lets the string be parsed as a bare XML fragment
                // without a document wrapper.
                using ( XmlTextReader rd = new XmlTextReader(xm, XmlNodeType.Element, null) )
                {
                    // With no resolver, external entities or DTDs referenced by the string are not
                    // fetched.
                    rd.XmlResolver = null;
                    // Without an array element the list stays empty; the first value is read
                    // before the loop, and ReadToFollowing then finds each later value.
                    if (rd.ReadToDescendant("array"))
                    {
                        rd.ReadToDescendant("value");
                        rd.ReadToDescendant("text");
                        options.Add(rd.ReadString());
                        while(rd.ReadToFollowing("value"))
                        {
                            rd.ReadToDescendant("text");
                            options.Add(rd.ReadString());
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            // The read-only wrapper stops the view from adding or removing installed databanks.
            _options = new ReadOnlyObservableCollection<string>(options);

            // Selected Databanks:
            string xms = ih.GetValue("APEDDBSelList.300.[]");
            _selection = new ObservableCollection<string>();
            // Snapshot of the starting selection that OnApply compares against; it is filled
            // alongside _selection and never changed afterwards.
            _original = new Collection<string>();
            try
            {
                using (XmlTextReader rd = new XmlTextReader(xms, XmlNodeType.Element, null))
                {
                    rd.XmlResolver = null;
                    if (rd.ReadToDescendant("array"))
                    {
                        rd.ReadToDescendant("value");
                        rd.ReadToDescendant("text");
                        string x = rd.ReadString();
                        _selection.Add(x);
                        _original.Add(x);
                        while (rd.ReadToFollowing("value"))
                        {
                            rd.ReadToDescendant("text");
                            x = rd.ReadString();
                            _selection.Add(x);
                            _original.Add(x);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Subscribing only after both collections are filled keeps the initial load from
            // marking the dialog as changed.
            _selection.CollectionChanged += _selection_CollectionChanged;
        }

        void _selection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _changed = true;
        }

        #endregion

        #region Private members

        private IUnityContainer UnityContainer { get; set; }

        #endregion

        #region Public members

        public System.Windows.Controls.UserControl View { get; set; }

        #endregion

        #region Protected members

        protected long Handle { get; set; }
        #endregion



        #region INotifyPropertyChanged Members

        /// <summary>
        /// The event that is fired when any child property changes its value
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Call this to fire the <see cref="PropertyChanged"/> event
        /// </summary>
        /// <param name="changed"></param>
        protected void OnPropertyChanged(string changed)
        {
            // Copying to a local means the null check and the call use the same delegate even if a
            // handler unsubscribes in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(changed));
            }
        }

        #endregion

        #region Commands

        private DelegateCommand<object> _commandOnOK;
        private DelegateCommand<object> _commandCancel;

        /// <summary>
        /// Gets the CommandOnOK command.
        /// </summary>
        /// <value>The CommandOnOK command.</value>
        public ICommand CommandOnOK
        {
            get
            {
                // Created on first access and then reused, so bindings always get the same command
                // instance.
                if (_commandOnOK == null)
                {
                    _commandOnOK = new DelegateCommand<object>(ExecuteCommandOnOK);
                }
                return _commandOnOK;
            }
        }

        /// <summary>
        /// Executes the OK command.
        /// </summary>
        /// <param name="arg">The argument.</param>
        private void ExecuteCommandOnOK(object arg)
        {
            // Changes are sent before the close event is published, so listeners see the updated
            // configuration.
            OnApply();

            UnityContainer.Resolve<IEventAggregator>().GetEvent<CloseFormEvent>().Publish(new CloseFormEventArgs { DialogResult = true });

            // View must be set before either command runs; if its parent is not a Window, nothing
            // is closed.
            var window = View.Parent as Window;
            if (window != null) window.Close();
        }

        private ReadOnlyObservableCollection<string> _options;
        private ObservableCollection<string> _selection;

        public void OnApply()
        {
            if (_changed)
            {
                // reflect changes to ConfigMgr 
                IHysysViewable ih = UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable().GetAttachedObject("ConfigMgr.100");

                // Ends as the last index of the common prefix of the two lists, or -1 if they
                // differ at the first entry.
                int firstIndex = -1;
                // Example: original [A,B,C] and selection [A,C,D]. A matches, so firstIndex is 0,
                // and B against C breaks the loop. C and then B are removed, then C and D are
                // added, keeping the new order.
                for (int i = 0; i < _original.Count; ++i)
                {
                    if (!(i < _selection.Count)) break;
                    if (_original[i] != _selection[i]) break;
                    firstIndex = i;
                }

                // Removes every original entry after the common prefix, from last to first.
                for (int idx = _original.Count-1; idx > firstIndex; --idx)
                {
                    // Uses the "2" message while the new selection still has entries and the plain
                    // message when it is empty.
                    if (_selection.Count > 0)
                    {
                        ih.SendMessage("", "RmvSelAPEDDBFromList2 " + _original[idx]);
                    } 
                    else
                    {
                        ih.SendMessage("", "RmvSelAPEDDBFromList " + _original[idx]);
                    }
                }

                // Adds every selected entry after the common prefix, in selection order.
                for (int idx = firstIndex+1; idx < _selection.Count; ++idx)
                    ih.SendMessage("", "AddSelAPEDDBToList " + _selection[idx]);
            }
        }

        private Collection<string> _original;

        /// <summary>
        /// Gets the CommandCancel command.
        /// </summary>
        /// <value>The OnCancel command.</value>
        public ICommand CommandOnCancel
        {
            get
            {
                if (_commandCancel == null)
                {
                    _commandCancel = new DelegateCommand<object>(ExecuteCommandCancel);
                }
                return _commandCancel;
            }
        }

        /// <summary>
        /// Executes the Cancel command.
        /// </summary>
        /// <param name="arg">The argument.</param>
        private void ExecuteCommandCancel(object arg)
        {
            // OnApply is not called here, so edits to the selection are never sent.
            UnityContainer.Resolve<IEventAggregator>().GetEvent<CloseFormEvent>().Publish(new CloseFormEventArgs { DialogResult = false });

            var window = View.Parent as Window;
            if (window != null) window.Close();
        }

        #endregion

        #region Dialog Box Properties

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is the same.
        /// </summary>
        public Visibility BtnOkCancelVisible
        {
            get
            {
                return _btnOkCancelVisible;
            }
            set
            {
                _btnOkCancelVisible = value;
                OnPropertyChanged("BtnOkCancelVisible");
            }
        }

        public ReadOnlyObservableCollection<string> APEDDataBanks_Installed
        {
            get { return _options; }
        }

        /// <summary>
        /// Bound for editing by the view; each add, remove or move sets the changed flag.
        /// </summary>
        public ObservableCollection<string> APEDDataBanks_Selected
        {
            get { return _selection; }
        }

        #endregion
    }
}
