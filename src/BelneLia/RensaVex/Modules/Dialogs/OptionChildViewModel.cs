/*
 * Base view model for one page of an options dialog: assigning a non-null View lets a subclass
 * build its option values through CreateOptions, and assigning null disposes and drops them.
 * Refresh asks each held value to reload itself. The values live in the protected _values list,
 * which subclasses fill and this class disposes and clears.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BelneLia.RensaVex.Infrastructure;


namespace BelneLia.RensaVex.Modules.Dialogs
{
    public class OptionChildViewModel : System.Windows.DependencyObject , INotifyPropertyChanged
    {
        #region Constructors

        private bool _inRefresh;

        public OptionChildViewModel(IUnityContainer container)
        {
            UnityContainer = container;
        }

        #endregion Constructors
        #region Properties
        [Dependency]
        public IUnityContainer UnityContainer { get; set; }

        protected long Handle { get; set; }

        /// <summary>
        /// Filled by subclasses, normally from CreateOptions; the View setter disposes every entry
        /// and empties the list when the view is set to null.
        /// </summary>
        protected List<HysysVariable> _values = new List<HysysVariable>();

        object _view;
        public object View
        {
            get { return _view; }
            set
            {
                // Assigning the same view again is ignored, so CreateOptions does not run twice
                // for one view, and clearing an already null view disposes nothing.
                if (_view != value)
                {
                    _view = value;
                    if (_view != null)
                    {
                        CreateOptions();
                    }
                    else
                    {
                        foreach (HysysVariable val in _values)
                        {
                            val.Dispose();
                        }
                        _values.Clear();
                    }
                }
            }
        }
        #endregion

        #region Public Methods
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Does nothing here; subclasses override it to populate _values once a view is attached.
        /// </summary>
        protected virtual void CreateOptions()
        {
        }

        public virtual void Refresh()
        {
            // The flag is raised only for the span of the loop over _values.
            _inRefresh = true;
            foreach (HysysVariable x in _values)
            {
                x.Refresh();
            }
            _inRefresh = false;
        }
        #endregion Public Methods
    }
}
