/*
 * Shows a docked palette of buttons for one flowsheet. It resolves the flowsheet's handle from the
 * palette subject, looking it up by name when needed. It then builds control, stream and category
 * buttons from the subject's configuration resource and adds extension unit operations to a
 * "Custom" category. Initialization subscribes to UpdateDisplayEvent, which refreshes button
 * commands and category visibility; OnClosed unsubscribes and disposes the buttons. On Loaded the
 * screen hooks the enclosing PaneToolWindow's size changes and pins its own size. After the pin
 * settles, the next pane resize releases the size back to automatic and unhooks.
 */
using BelneLia.RensaVex.Infrastructure;
using RensaVexUnmanagedWrapper;
using BelneLia.LanroVex.MMControls.CompositeEvents;
using BelneLia.Visualisation.CommonShell;
using Infragistics.Windows;
using Infragistics.Windows.DockManager;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PaletteScreenSubject = BelneLia.RensaVex.Modules.NewHysysPalette.PaletteScreenSubject;

namespace BelneLia.RensaVex.Modules.HysysPalette
{
	/// <summary>
	/// Interaction logic for HysysPaletteScreen.xaml
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public partial class HysysPaletteScreen : HysysScreenControl
	{
		#region Private Fields

		/// <summary>
		/// Built by LoadLayout from the subject's configuration; QueryExtensions reads its "Custom"
		/// category and adds items to it before the categories are wrapped.
		/// </summary>
		private PaletteLayout _layout;
		/// <summary>
		/// Set at SystemIdle priority after Loaded has pinned the size; while true, the next pane
		/// SizeChanged sets Width/Height back to NaN and detaches the handler.
		/// </summary>
		bool isfreezensize = false;

		#endregion

		#region Properties

		#region DependencyProperty Categories

		/// <summary>
		/// CategoriesProperty dependency property
		/// </summary>
		public static DependencyProperty CategoriesProperty
			= DependencyProperty.Register("Categories", typeof(Collection<CategoryContainer>), typeof(HysysPaletteScreen), new FrameworkPropertyMetadata(null));
		/// <summary>
		/// Gets or sets the collection of palette category
		/// </summary>
		/// <value>
		/// All the palette containers.
		/// </value>
		public Collection<CategoryContainer> Categories
		{
			get { return (Collection<CategoryContainer>)GetValue(CategoriesProperty); }
			set { SetValue(CategoriesProperty, value); }
		}
		#endregion

		#region DependencyProperty Handle
		/// <summary>
		/// Defaults to 0L, and 0 means no flowsheet has been resolved; InitializeScreen stops
		/// before loading any layout while the handle is still 0.
		/// </summary>
		public static DependencyProperty HandleProperty = DependencyProperty.Register("Handle", typeof(long?),
			typeof(HysysPaletteScreen), new FrameworkPropertyMetadata(0L));

		public long? Handle
		{
			get { return GetValue(HandleProperty) as long?; }
			set { SetValue(HandleProperty, value); }
		}
		#endregion

		#region DependencyProperty Orientation
		/// <summary>
		/// AffectsMeasure makes an orientation change trigger a new measure pass, and the callback
		/// also moves the two panels.
		/// </summary>
		public static DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation",
			typeof(System.Windows.Controls.Orientation), typeof(HysysPaletteScreen), new FrameworkPropertyMetadata(System.Windows.Controls.Orientation.Vertical,
			FrameworkPropertyMetadataOptions.AffectsMeasure, new PropertyChangedCallback(OnOrientationChanged)));
		/// <summary>
		/// Gets or sets the orientation.
		/// </summary>
		/// <value>
		/// The orientation.
		/// </value>
		public System.Windows.Controls.Orientation Orientation
		{
			set { SetValue(OrientationProperty, value); }
			get { return (System.Windows.Controls.Orientation)GetValue(OrientationProperty); }
		}

		private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as HysysPaletteScreen).OnOrientationChanged(e);
		}

		/// <summary>
		/// Horizontal copies Width into Height and places leftPanel left of blocksTab; vertical
		/// copies Height into Width and stacks them top and bottom. For example, a 200-wide palette
		/// switched to horizontal gets Height 200.
		/// </summary>
		private void OnOrientationChanged(DependencyPropertyChangedEventArgs e)
		{
			if (e.OldValue != null)
			{
				if ((e.NewValue as System.Nullable<System.Windows.Controls.Orientation>) == System.Windows.Controls.Orientation.Horizontal)
				{
					this.Height = this.Width;
					DockPanel.SetDock(leftPanel, Dock.Left);
					DockPanel.SetDock(blocksTab, Dock.Right);
				}
				else
				{
					this.Width = this.Height;
					DockPanel.SetDock(leftPanel, Dock.Top);
					DockPanel.SetDock(blocksTab, Dock.Bottom);
				}
			}
		}
		#endregion

		#region RelayCommand

		/// <summary>
		/// Created lazily on the first read of CloseCommand; later reads return the same instance.
		/// </summary>
		DelegateCommand<object> _closeCommand = null;
		public ICommand CloseCommand
		{
			get
			{
				if (_closeCommand == null)
				{
					_closeCommand = new DelegateCommand<object>(Close_Executed);
				}

				return _closeCommand;
			}
		}

		#endregion
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="HysysPaletteScreen"/> class.
		/// </summary>
		public HysysPaletteScreen()
			: base()
		{
			this.InitializeComponent();
		}

		#region Methods

		/// <summary>
		/// Creates the screen.
		/// </summary>
		/// <param name="container">The container.</param>
		/// <param name="screenSubject">The screen subject.</param>
		/// <param name="screenState">State of the screen.</param>
		/// <returns></returns>
		public static HysysPaletteScreen CreateScreen(
					 IUnityContainer container,
					 ScreenSubject screenSubject,
					 ScreenState screenState)
		{
			// Resolved through the container so its dependencies are injected; InitializeScreen
			// must run before the screen is used.
			HysysPaletteScreen screen = container.Resolve<HysysPaletteScreen>();
			screen.InitializeScreen(container, screenSubject, screenState);
			return screen;
		}

		/// <summary>
		/// Initializes the screen.
		/// </summary>
		/// <param name="container">The container.</param>
		/// <param name="screenSubject">The screen subject.</param>
		/// <param name="screenState">State of the screen.</param>
		public override void InitializeScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
		{
			// A palette is a tool window, so it is kept out of the document host and not treated
			// as a document screen.
			UnityContainer = container;
			AllowInDocumentHost = false;
			IsDocumentScreen = false;

			// The check is for the exact type, so a subclass of PaletteScreenSubject skips handle
			// lookup and layout loading but still subscribes and runs base initialization.
			if (screenSubject != null && screenSubject.GetType() == typeof(PaletteScreenSubject))
			{
				PaletteScreenSubject pss = screenSubject as PaletteScreenSubject;
				Handle = pss.Handle;

				if (Handle == 0)
				{
					if (!string.IsNullOrEmpty(pss.OwnerKey))
					{
						// The "Flowsheet " prefix is removed before the lookup; for example,
						// OwnerKey "Flowsheet Main" looks up "Main", and a key without the prefix
						// is used as it is.
						string preffix = "Flowsheet ";
						string flowsheetName = pss.OwnerKey;
						if (pss.OwnerKey.StartsWith(preffix))
						{
							flowsheetName = flowsheetName.Substring(preffix.Length);
						}
						var appSession = UnityContainer.Resolve<IHysysAppSession>();
						Handle = appSession.FlowsheetObjectByName(flowsheetName);
						// The resolved handle is written back to the subject, with null stored as
						// 0, so UpdateLayout later compares against the real handle.
						pss.Handle = Handle ?? 0;
					}

					// Returning here leaves the screen without a layout, the UpdateDisplayEvent
					// subscription, base initialization, or the Loaded/Unloaded handlers.
					if (Handle == 0)
					{
						return;
					}
				}

				LoadLayout(pss);
			}

			// This subscription is matched by the Unsubscribe in OnClosed.
			UnityContainer.Resolve<IEventAggregator>().GetEvent<UpdateDisplayEvent>().Subscribe(OnUpdateDisplayEvent);

			base.InitializeScreen(container, screenSubject, screenState);
			this.Loaded += new RoutedEventHandler(HysysPaletteScreen_Loaded);
			this.Unloaded += new RoutedEventHandler(HysysPaletteScreen_Unloaded);
		}

		private void HysysPaletteScreen_Unloaded(object sender, RoutedEventArgs e)
		{
			// Detaches the size handler from the enclosing pane, which may still be attached if no
			// size change happened after the pin.
			var paneTool = GetParentByType(this, typeof(PaneToolWindow)) as PaneToolWindow;
			if (paneTool != null)
			{
				paneTool.SizeChanged -= new SizeChangedEventHandler(HysysPaletteScreen_SizeChanged);
			}
		}

		private void HysysPaletteScreen_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (isfreezensize == true)
			{
				Width = double.NaN;
				Height = double.NaN;
				var paneTool = sender as PaneToolWindow;
				if (paneTool != null)
				{
					paneTool.SizeChanged -= new SizeChangedEventHandler(HysysPaletteScreen_SizeChanged);
				}
			}
		}
		/// <summary>
		/// Walks up the visual tree recursively and returns the first ancestor whose type equals
		/// parenttype or derives from it. It returns null for a null or non-visual start and when
		/// the root is reached without a match.
		/// </summary>
		public static DependencyObject GetParentByType(DependencyObject orginctrl, Type parenttype)
		{
			if (orginctrl == null)
			{
				return null;
			}
			if (!((orginctrl is System.Windows.Media.Visual) || (orginctrl is System.Windows.Media.Media3D.Visual3D)))
			{
				return null;
			}
			DependencyObject curparent = System.Windows.Media.VisualTreeHelper.GetParent(orginctrl);
			if (curparent == null)
			{
				return null;
			}

			if (curparent.GetType().IsSubclassOf(parenttype) || curparent.GetType().Equals(parenttype))
			{
				return curparent;
			}
			else
			{
				return GetParentByType(curparent, parenttype);
			}
		}
		private void HysysPaletteScreen_Loaded(object sender, RoutedEventArgs e)
		{
			var parent = GetParentByType(this, typeof(PaneToolWindow));
			if (parent is FrameworkElement)
			{
				(parent as FrameworkElement).SizeChanged += new SizeChangedEventHandler(HysysPaletteScreen_SizeChanged);
				// Despite their names, dsHeight holds the width and dsWidth holds the height, and
				// the lambda assigns them back crosswise. The net effect pins the current actual
				// size, so 180×400 stays 180×400.
				double dsHeight = ActualWidth;
				double dsWidth = ActualHeight;
				// The size is pinned at Normal priority after the current pass. The nested
				// SystemIdle post sets the flag afterwards, so any size change handled before that
				// callback runs sees false and is ignored.
				Dispatcher.BeginInvoke(new Action(() =>
				{
					this.Height = dsWidth;
					this.Width = dsHeight;
					Dispatcher.BeginInvoke(new Action(() =>
					{
						isfreezensize = true;
					}), System.Windows.Threading.DispatcherPriority.SystemIdle);
				}), System.Windows.Threading.DispatcherPriority.Normal);
			}
		}

		/// <summary>
		/// Updates the layout.
		/// </summary>
		/// <param name="newpss">The newpss.</param>
		/// <remarks>
		/// Only close and reopen was possible, i.e., when the user clicked the palette button again, the old palette is closed, and the new palette is opened
		/// Not the same instance re-use
		/// </remarks>
		public void UpdateLayout(PaletteScreenSubject newpss)
		{
			// Acts only when the handle differs; a subject with the same handle is ignored even if
			// its configuration differs.
			if (newpss.Handle != (this.ScreenSubject as PaletteScreenSubject).Handle)
			{
				// A new handle of 0 keeps the screen's current Handle, but the subject is still
				// replaced and the layout reloaded, so the new buttons get handle 0 from newpss.
				if (newpss.Handle != 0)
				{
					this.Handle = newpss.Handle;
				}

				this.ScreenSubject = newpss;

				LoadLayout(newpss);

				// The reload replaces Categories, so a tab is selected explicitly when none is
				// selected.
				if (blocksTab.SelectedIndex == -1)
				{
					blocksTab.SelectedIndex = 0;
				}
			}
		}

		/// <summary>
		/// Loads the layout.
		/// </summary>
		/// <param name="pss">The palette screen subject.</param>
		public void LoadLayout(PaletteScreenSubject pss)
		{
			controlPanel.Children.Clear();
			streamPanel.Children.Clear();

			// If no layout is produced, the panels stay empty and Categories keeps its previous
			// value.
			_layout = PaletteLayout.CreateFromResource(pss.Configuration);

			if (_layout != null)
			{
				if (_layout.Controls != null)
				{
					foreach (ButtonLayout layout in _layout.Controls)
					{
						// Buttons take the subject's handle, while the category containers below
						// take the screen's Handle.
						controlPanel.Children.Add(PaletteGraphicsButton.CreateFromLayout(layout, pss.Handle, this.UnityContainer));
					}
				}

				if (_layout.Streams != null)
				{
					foreach (ButtonLayout layout in _layout.Streams)
					{
						streamPanel.Children.Add(PaletteGraphicsButton.CreateFromLayout(layout, pss.Handle, this.UnityContainer));
					}
				}

				// Must run before the categories are wrapped so the "Custom" container includes
				// the extension buttons.
				QueryExtensions();

				Collection<CategoryContainer> categories = new Collection<CategoryContainer>();
				foreach (Category cat in _layout.Categories)
				{
					// A null Handle is passed as 0.
					CategoryContainer container = new CategoryContainer(cat, this.UnityContainer, Handle.GetValueOrDefault(0L));
					categories.Add(container);
				}
				Categories = categories;
			}
		}

		/// <summary>
		/// Queries the extensions.
		/// </summary>
		private void QueryExtensions()
		{
			if (_layout != null)
			{
				// SingleOrDefault throws if more than one category has the ID "Custom"; the Single
				// call below returns the same category.
				Category custom = _layout.Categories.SingleOrDefault(cat => cat.ID == "Custom");
				if (custom != null)
				{
					Category extension = _layout.Categories.Single(cat => cat.ID == "Custom");
					PaletteLayout extLayout = PaletteLayout.CreateFromResource("Extensions_xml");
					Category perminentExtCategory = null;
					if (extLayout != null)
					{
						// The first category of the Extensions_xml resource holds permanent
						// extension buttons. Each StuckObject that maps to a different, non-empty
						// linked name is rewritten, together with ReleasedObject.
						perminentExtCategory = extLayout.Categories[0];
						foreach(ButtonLayout extPermanent in perminentExtCategory.Items)
						{
							if (extPermanent.StuckObject != null)
							{
								string url = CControlsHelper.LinkedObject(extPermanent.StuckObject);
								if(!string.IsNullOrEmpty(url) && url != extPermanent.StuckObject )
								{
									extPermanent.StuckObject = url;
									extPermanent.ReleasedObject = url;
								}
							}
						}			
					}
					IHysysAppSession appSession = this.UnityContainer.Resolve<IHysysAppSession>();
					if (appSession != null)
					{
						// Two arrays indexed in parallel through nExt: false gives the type names
						// and true gives the UI names shown as tooltips and sent to the session.
						string[] extTypes = appSession.GetDerivedTypes("ExtensionUnitOperationObject", false);
						string[] extTypeUIs = appSession.GetDerivedTypes("ExtensionUnitOperationObject", true);

						// nExt is incremented before the empty-name check, so skipping an empty
						// entry keeps both arrays aligned.
						int nExt = -1;
						foreach (string strExtUnitOp in extTypes)
						{
							nExt++;
							if (!string.IsNullOrEmpty(strExtUnitOp))
							{
								// An existing permanent button whose StuckObject matches this type
								// is reused instead of building a new one.
								ButtonLayout bl = perminentExtCategory == null ? null : perminentExtCategory.Items.FirstOrDefault<ButtonLayout>(_ => _.StuckObject == strExtUnitOp);
								if (bl != null)
								{
									extension.Items.Add(bl);
								}
								else
								{
									string iconPath = null;

									try
									{
										// Sends the UI name to the session, reads back the
										// extension's location, and then erases the logged script
										// command.
										appSession.SendSpecTextToSession("ExtensionName.100", extTypeUIs[nExt]);
										string strLocation = appSession.GetSpecTextValueFromSession("ExtensionLocation.100");
										appSession.WPFEraseLoggedScriptCommand();
										if (!string.IsNullOrEmpty(strLocation))
										{
											foreach (string ext in new string[] { "ico", "png", "bmp", "jpg", "jpeg" })
											{
												string iconfile = Path.ChangeExtension(strLocation, ext);
												string preffix = "file:///";
												if (iconfile.IndexOf(preffix) == 0)
												{
													iconfile = iconfile.Substring(preffix.Length);
												}
												if (File.Exists(iconfile))
												{
													iconPath = iconfile;
													break;
												}
											}
										}
									}
									catch (Exception ex)
									{
										// A failure for one extension is logged, and that
										// extension falls back to the default icon while the loop
										// continues.
										string strMethodName = "HysysPaletteScreen.QueryExtensions at extension " + strExtUnitOp;
										ExceptionHelper.Log(ex, UnityContainer, SystemEnvironment.ApplicationName, strMethodName, true);
										iconPath = null;
									}
									// Without an icon file the button uses the managed
									// UserModel-32.ico; with one it is sized 36×36 and uses the
									// file.
									if (iconPath == null)
									{
										extension.Items.Add(
																new ButtonLayout
																{
																	Target = ":Selection.400",
																	ToolTip = extTypeUIs[nExt],
																	Message = ":CreateAndView",
																	Icon = "UserModel-32.ico",
																	ManagedIcon = true,
																	SupportsDrag = true,
																	Sticky = true,
																	StuckObject = strExtUnitOp,
																	ReleasedObject = strExtUnitOp
																}
														 );
									}
									else
									{
										extension.Items.Add(
																new ButtonLayout
																{
																	Target = ":Selection.400",
																	ToolTip = extTypeUIs[nExt],
																	Width = 36,
																	Height = 36,
																	Message = ":CreateAndView",
																	Icon = iconPath,
																	ExtensionIcon = true, //Settings this to true is needed so that it uses the "icon path" specified
																	SupportsDrag = true,
																	Sticky = true,
																	StuckObject = strExtUnitOp,
																	ReleasedObject = strExtUnitOp
																}
														 );
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Undoes the subscription made in InitializeScreen and disposes every descendant button
		/// before base closing.
		/// </summary>
		protected override void OnClosed(EventArgs args)
		{
			//Unsubscribe from the event and dispose the buttons to avoid reference leaks
			this.UnityContainer.Resolve<IEventAggregator>().GetEvent<UpdateDisplayEvent>().Unsubscribe(OnUpdateDisplayEvent);

			Utilities.GetDescendantFromType<ButtonBase>(this, true, DisposeButtons);

			base.OnClosed(args);
		}

		/// <summary>
		/// Disposes only the buttons that implement IDisposable.
		/// </summary>
		private static bool DisposeButtons(ButtonBase target)
		{
			if (target is IDisposable)
				(target as IDisposable).Dispose();
			return false;
		}

		/// <summary>
		/// Button commands are refreshed first, then each category updates its visibility, and
		/// finally the selected tab is checked against the new visibility.
		/// </summary>
		protected void OnUpdateDisplayEvent(UpdateDisplayEventArgs arg)
		{
			//First enumerate buttons to refesh commands to the IsEnabled state
			Utilities.GetDescendantFromType<ButtonBase>(this, true, RefreshButtons);

			//Call all Category Containers to refresh, which updates their IsVisible state
			foreach (CategoryContainer container in this.Categories ?? Enumerable.Empty<CategoryContainer>())
			{
				container.Refresh();
			}

			//Make sure the current selected tab is visible, if not select the first visible tab
			if (blocksTab.SelectedItem is CategoryContainer)
			{
				//if changed to invisible block, Shift
				if (!(blocksTab.SelectedItem as CategoryContainer).IsVisible.GetValueOrDefault(true))
				{
					// A null IsVisible counts as visible; if no category is visible, the selection
					// becomes null.
					blocksTab.SelectedItem = Categories.FirstOrDefault<CategoryContainer>
						(cat => cat.IsVisible.GetValueOrDefault(true));
				}
			}
		}

		/// <summary>
		/// Refreshes all the Hysys Commands.
		/// </summary>
		/// <param name="target">The target control.</param>
		/// <returns></returns>
		private static bool RefreshButtons(ButtonBase target)
		{
			// Only buttons that implement IHysysCommandContainer have their command refreshed.
			if (target is IHysysCommandContainer)
				(target as IHysysCommandContainer).RefreshCommand();

			return false;
		}

		/// <summary>
		/// Closes through the shell's CloseScreen with this screen as the argument instead of
		/// removing the control directly.
		/// </summary>
		private void Close_Executed(object arg)
		{
			// This is the same as clicking the button to open the palette to close it
			IShellMainWindow iShell = this.UnityContainer.Resolve<IShellMainWindow>();
			if (iShell != null)
			{ iShell.CloseScreen(this); }
		}
		#endregion
	}
}
