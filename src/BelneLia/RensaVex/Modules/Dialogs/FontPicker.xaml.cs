#region Using directives

using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Practices.Composite.Presentation.Commands;
using System.Linq;

#endregion

namespace BelneLia.RensaVex.Modules.Dialogs
{
	/// <summary>
	/// Provides the basic font picker dialog
	/// </summary>
	public partial class FontPicker : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// List of recently used fonts
        /// </summary>
        public static Collection<string> commonFamilyList = new Collection<string>();

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="FontPicker"/> class.
        /// </summary>
		/// <param name="container">The unity container</param>
		public FontPicker(IUnityContainer container)
		{
		    // These three collections run in parallel: entry i of BaseFamilyFixed and
		    // BaseFamilySymbol describes entry i of BaseFamilyList, so every family added to one
		    // must be added to all three.
		    BaseFamilyList = new Collection<string>();
		    BaseFamilyFixed = new Collection<bool>();
		    BaseFamilySymbol = new Collection<bool>();

			FamilyLookup = new Dictionary<string, FontFamily>();
			foreach (FontFamily family in Fonts.SystemFontFamilies)
			{
				// Uses the family name in the current UI culture, falling back to the
				// invariant-culture name and then the US English name; a family with none of these
				// is skipped entirely and never appears in any list.
				var name = family.FamilyNames.ContainsKey(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)) ? family.FamilyNames[XmlLanguage.GetLanguage((CultureInfo.CurrentCulture.IetfLanguageTag))] : (family.FamilyNames.ContainsKey(XmlLanguage.GetLanguage(CultureInfo.InvariantCulture.IetfLanguageTag)) ? family.FamilyNames[XmlLanguage.GetLanguage(CultureInfo.InvariantCulture.IetfLanguageTag)] : (family.FamilyNames.ContainsKey(XmlLanguage.GetLanguage("en-us")) ? family.FamilyNames[XmlLanguage.GetLanguage("en-us")] : null));
				if (name != null)
				{
					this.BaseFamilyList.Add(name);
					// FamilyList shares the same collection as BaseFamilyList until OnSelectFamily
					// assigns it a new one.
					FamilyList = BaseFamilyList;

					var fixedWidth = false;

					// The first typeface stands in for the whole family when testing for fixed
					// width.
					var familyTypeface = family.FamilyTypefaces[0];
					var typeface = new Typeface(family, familyTypeface.Style, familyTypeface.Weight, familyTypeface.Stretch);

					// A narrow run and a wide run of equal length come out the same width only in
					// a monospaced face.
					var test = new FormattedText("...111",
								CultureInfo.InvariantCulture,
								FlowDirection.LeftToRight,
								typeface,
								16.0,
								Brushes.Black);

					var formattedTest = new FormattedText("WWWZZZ",
							CultureInfo.InvariantCulture,
							FlowDirection.LeftToRight,
							typeface,
							16.0,
							Brushes.Black);
					// The tolerance is double.Epsilon scaled by the width, so in practice only
					// identical widths count as fixed.
					if (Math.Abs(test.Width - formattedTest.Width) < double.Epsilon * test.Width)
					{
						fixedWidth = true;
					}

					this.BaseFamilyFixed.Add(fixedWidth);
					// Every family is recorded as non-symbol, but the entry is still added to keep
					// the indexes aligned.
					this.BaseFamilySymbol.Add(false);

					// Dictionary.Add throws if two families resolve to the same name.
					FamilyLookup.Add(name, family);
				}
			}

			
			// Copies the static array so that changes to SizeList cannot alter CommonSizes.
			SizeList = new Collection<double>(CommonSizes.ToList());

			// Runs after the lists are filled; FamilyList and SizeList raise no change
			// notification here, so bindings must find them already populated.
			InitializeComponent();
	    }

        #endregion

        /// <summary>
        /// Gets or sets the selected family.
        /// </summary>
        /// <value>The selected family.</value>
        public string SelectedFamily
        {
              get { return _selectedFamily; }
              set
              {
                // The list rebuild runs only on a real change, but OK's enabled state is
                // re-evaluated on every assignment.
                if (_selectedFamily != value)
                {
                    _selectedFamily = value;
                    OnSelectFamily();
                }
                ((DelegateCommand<object>)OKCommand).RaiseCanExecuteChanged();
              }
        }

        /// <summary>
        /// Stores the list of font families.
        /// </summary>
        public Collection<string> FamilyList{ get;set; }

        /// <summary>
        /// The base list of matching families.
        /// </summary>
	    private Collection<string> BaseFamilyList { get; set; }

        /// <summary>
        /// Looks up the fontfamily from the family name.
        /// </summary>
	    private Dictionary<string, FontFamily> FamilyLookup { get; set; }

        /// <summary>
        /// List of fixed-width fonts in the base family list.
        /// </summary>
	    private Collection<bool> BaseFamilyFixed { get; set; }

        /// <summary>
        /// List of symbol fonts in the base family list.
        /// </summary>
	    private Collection<bool> BaseFamilySymbol { get; set; }

        /// <summary>
        /// Called when select family.
        /// </summary>
	    private void OnSelectFamily()
		{
			if (SelectedFamily != null)
			{
                // The recent list is static, so it is shared by every picker in the process. It
                // holds at most five names, newest first, and reselecting a name already in it
                // does not move it. Example: with A,B,C,D,E held, choosing F gives F,A,B,C,D.
                if (!commonFamilyList.Contains(SelectedFamily))
                {
                    if (commonFamilyList.Count == 5)
                        commonFamilyList.RemoveAt(4);
                    commonFamilyList.Insert(0, SelectedFamily);
                }

                // Recent families come first, then the remaining base families in base order, with
                // no name listed twice.
                Collection<string> newFamilyList = new Collection<string>();
                foreach (string familyName in commonFamilyList)
                    newFamilyList.Add(familyName);

                // i must advance for every base entry, including skipped ones, so that it keeps
                // indexing BaseFamilyFixed in step.
                int i = 0;
                foreach (string familyName in this.BaseFamilyList)
                {
                    if (!commonFamilyList.Contains(familyName))
                    {
                        // Skip families that are not fixed-width when only fixed-width ones are wanted.
                        if (!(this.FixedOnly && !this.BaseFamilyFixed[i])
                            )
                        {
                            newFamilyList.Add(familyName);
                        }
                    }
                    i++;
                }

			    // This is a new collection rather than an edit of the old one, so the binding only
			    // updates through the notification that follows.
			    FamilyList = newFamilyList;

			    OnPropertyChanged("FamilyList");

			    // A name missing from the lookup leaves the style and weight lists as they were.
			    if (FamilyLookup.ContainsKey(SelectedFamily))
			    {
			        var selectedFamily = FamilyLookup[SelectedFamily];

			        var styleList = new Collection<string>();
			        var weightList = new Collection<string>();

			        foreach (var familyTypeface in selectedFamily.FamilyTypefaces)
			        {
			            if (!styleList.Contains(familyTypeface.Style.ToString()))
			            {
			                styleList.Add(familyTypeface.Style.ToString());
			            }
			            if (!weightList.Contains(familyTypeface.Weight.ToString()))
			            {
			                weightList.Add(familyTypeface.Weight.ToString());
			            }
			        }

			        // Keeps the current style if the new family offers it, otherwise takes the
			        // first. A family with no typefaces gives null, which disables OK.
			        if (!styleList.Contains(SelectedStyle))
			        {
			            SelectedStyle = styleList.Count > 0 ? styleList[0] : null;
			        }

			        StyleList = styleList;

			        OnPropertyChanged("StyleList");

			        if (!weightList.Contains(SelectedWeight))
			        {
			            SelectedWeight = weightList.Count > 0 ? weightList[0] : null;
			        }

			        WeightList = weightList;

			        OnPropertyChanged("WeightList");
			    }
			}

			OnPropertyChanged("SelectedFamily");
		}

        /// <summary>
        /// Called when fixed width changes.
        /// </summary>
	    private void OnFixedOnlyChanged()
        {
            // When no family is selected, OnSelectFamily does not rebuild the list, so toggling
            // this changes nothing until a family is chosen.
            OnSelectFamily();
        }

        /// <summary>
        /// Gets or sets the size list.
        /// </summary>
        /// <value>The size list.</value>
        public Collection<double> SizeList { get; set; }

	    private static readonly double[] CommonSizes = {3.0, 4.0, 5.0, 6.0, 6.5, 7, 7.5, 8.0, 8.5, 9.0, 9.5, 10.0, 10.5, 11, 11.5, 12, 12.5, 13, 13.5, 14, 15, 16, 17, 18, 19, 20, 22, 24, 26, 28, 30, 32, 34, 36, 38, 40, 44, 48, 52, 56, 60, 64, 68, 72, 76, 80, 88, 96, 104, 112, 120, 128, 136, 144};

        /// <summary>
        /// Gets or sets the size of the selected.
        /// </summary>
        /// <value>The size of the selected.</value>
        public double SelectedSize
        {
            get { return _size; }
            set
            {
                // This is an exact double comparison, so any difference at all counts as a change.
                if (_size != value)
                {
                    _size = value;
                    OnPropertyChanged("SelectedSize");
                }
                ((DelegateCommand<object>)OKCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [fixed only].
        /// </summary>
        /// <value><c>true</c> if [fixed only]; otherwise, <c>false</c>.</value>
        public bool FixedOnly
        {
            get { return _fixedOnly; }
                set
                {
                    if (_fixedOnly != value)
                    {
                        _fixedOnly = value;
                        OnFixedOnlyChanged();
                    }
                }
        }

        /// <summary>
        /// Gets or sets the weight list.
        /// </summary>
        /// <value>The weight list.</value>
        public Collection<string> WeightList { get; set; }

        /// <summary>
        /// Gets or sets the weight of the selected.
        /// </summary>
        /// <value>The weight of the selected.</value>
        public string SelectedWeight
        {
            get { return _selectedWeight; }
                set
                {
                    if (_selectedWeight != value)
                    {
                        _selectedWeight = value;
                        OnPropertyChanged("SelectedWeight");
                    }
                    ((DelegateCommand<object>)OKCommand).RaiseCanExecuteChanged();
                }
        }

        /// <summary>
        /// Gets or sets the style list.
        /// </summary>
        /// <value>The style list.</value>
        public Collection<string> StyleList { get; set; }

        /// <summary>
        /// Gets or sets the style of the selected.
        /// </summary>
        /// <value>The style of the selected.</value>
        public string SelectedStyle
        {
            get { return _selectedStyle; }
                set
                {
                    if (_selectedStyle != value)
                    {
                        _selectedStyle = value;
                        OnPropertyChanged("SelectedStyle");
                    }
                ((DelegateCommand<object>)OKCommand).RaiseCanExecuteChanged();
                }
        }

        /// <summary>
        /// Gets the OK command.
        /// </summary>
        /// <value>The OK command.</value>
        public ICommand OKCommand
		{
            get
            {
                // Created once and reused, because the property setters cast OKCommand to
                // DelegateCommand<object> to raise CanExecuteChanged on this same instance.
                if (_okcommand == null)
                    _okcommand = new DelegateCommand<object>(OnOK, CanOnOK);
                return _okcommand;
            }
		}

        /// <summary>
        /// Called when OK.
        /// </summary>
        /// <param name="arg">The arg.</param>
        private void OnOK(object arg)
		{
            // Setting DialogResult works only on a window opened with ShowDialog; anywhere else
            // WPF throws InvalidOperationException.
            this.DialogResult = true;

			Close();
		}

        /// <summary>
        /// Called when can OK
        /// </summary>
        /// <param name="arg">The arg.</param>
        /// <returns></returns>
        private bool CanOnOK(object arg)
		{
            // The size is not checked; only family, weight and style must be non-empty.
            return !string.IsNullOrEmpty(SelectedFamily) && (!string.IsNullOrEmpty(SelectedWeight)) && (!string.IsNullOrEmpty(SelectedStyle));
		}

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>The cancel command.</value>
        public ICommand CancelCommand
		{
			// Returns a new command on each read, and it has no CanExecute, so Cancel is always
			// enabled.
			get { return new DelegateCommand<object>(OnCancel); }
		}

        /// <summary>
        /// Called when cancel.
        /// </summary>
        /// <param name="arg">The arg.</param>
		private void OnCancel(object arg)
		{
			this.DialogResult = false;

			Close();
		}

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Used to raise property changes on the control.
        /// </summary>
        /// <param name="name">The name.</param>
		private void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(name));
		}

        #region Local data

        /// <summary>
        /// Stores the size used
        /// </summary>
	    private double _size = 12.0;

        /// <summary>
        /// Gets or sets the selected font family name
        /// </summary>
	    private string _selectedFamily;

        /// <summary>
        /// Gets or sets whether to show fixed-width fonts only.
        /// </summary>
	    private bool _fixedOnly;

        /// <summary>
        /// Gets or sets the name of the selected font weight.
        /// </summary>
	    private string _selectedWeight;

        /// <summary>
        /// Gets or sets the name of the selected font style.
        /// </summary>
	    private string _selectedStyle;

        /// <summary>
        /// Stores the OK command.
        /// </summary>
	    private DelegateCommand<object> _okcommand;
        #endregion
    }
}
