/*
 * Provides a heat exchanger browser node that is shown only while its steady-state rating method
 * text starts with "Rig". Initialize reads that value once through a provider watch and then
 * subscribes, so later changes flip the flag and re-run visibility; Unload reverses the
 * subscription. Opening the node resolves a design factory and asks the provider for the
 * exchanger's viewable to fetch its name and persist moniker. It then shows a browser screen
 * docked on the left that is built from them.
 */
using BelneLia.AspenCxs;
using BelneLia.AspenCxs.CxsViewModel;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.Visualisation.CommonShell;
using Belnelia.ExchangerDesign.Infrastructure;
using System;

namespace RensaVex.Modules.HysysBrowser
{
	public class HysysBrowserHeatExchangerNode : HysysBrowserNode, IDisposable
	{
		/// <summary>
		/// Defaults to true, so if the first read returns no values the node stays eligible for
		/// display.
		/// </summary>
		private bool _isEDR = true;

		private ICxsDataWatch _isEDRWatch;

		protected override Type DefaultFormType => null;

		public HysysBrowserHeatExchangerNode(IUnityContainer container)
			: base(container)
		{
			base.ScreenFactoryKey = EDRScreenFactoryKeys.EDRBrowserFactoryKey;
		}

		public override void Initialize(HysysBrowserNode parent, BrowserNodeMetadata metadata, string dataPath, CxsBatchRequestData prefetchData)
		{
			base.Initialize(parent, metadata, dataPath, prefetchData);
			_isEDRWatch = Provider.CreateWatch();
			_isEDRWatch.AddWatch(dataPath + ".Steady State Rating Method", "value");
			object[] values = _isEDRWatch.Values;
			// A null or empty result leaves _isEDR at its default of true and leaves visibility
			// untouched.
			if (values != null && values.Length != 0 && values != null && values.Length != 0)
			{
				string text = ((values[0] == null) ? null : values[0].ToString());
				// Any text beginning with "Rig" keeps the node; null or any other text hides it
				// immediately.
				if (text != null && text.StartsWith("Rig"))
				{
					_isEDR = true;
				}
				else
				{
					_isEDR = false;
					IsVisible = false;
				}
			}
			// Subscribed after the initial read, so the handler is not needed to set the starting
			// state.
			_isEDRWatch.ValuesChanged += _isEDRWatch_ValuesChanged;
		}

		public override void Unload()
		{
			if (_isEDRWatch != null)
			{
				_isEDRWatch.ValuesChanged -= _isEDRWatch_ValuesChanged;
				_isEDRWatch.Unload();
				// Nulling the field lets a repeated Unload skip this block.
				_isEDRWatch = null;
			}
			base.Unload();
		}

		protected void _isEDRWatch_ValuesChanged(object sender, EventArgs e)
		{
			object[] values = _isEDRWatch.Values;
			if (values != null && values.Length != 0)
			{
				if (values[0] != null && values[0].ToString().StartsWith("Rig"))
				{
					_isEDR = true;
				}
				else
				{
					_isEDR = false;
				}
				// Runs only when values exist; an empty update leaves the flag and visibility
				// unchanged.
				InitializeVisibility();
			}
		}

		protected override void InternalExecuteShowScreen(ShowScreenOptions options)
		{
			IExchangerDesignFactory exchangerDesignFactory = UnityContainerExtensions.Resolve<IExchangerDesignFactory>(base.UnityContainer, new ResolverOverride[0]);
			if (exchangerDesignFactory != null)
			{
				string dataPathResolved = DataPathResolved;
				string textValue = null;
				string textValue2 = null;
				// Any failure while fetching the viewable is swallowed, so the screen still opens
				// with a null name and moniker.
				try
				{
					IHysysViewableCreator hysysViewableCreator = UnityContainerExtensions.Resolve<IHysysViewableCreator>(base.UnityContainer, new ResolverOverride[0]);
					CxvActionResult cxvActionResult = Provider.InvokeAction(dataPathResolved, "GetViewable");
					long viewableHandle = 0L;
					if (cxvActionResult.Succeeded)
					{
						viewableHandle = (long)cxvActionResult.Result;
						// A zero handle means no viewable, so the name and moniker stay null.
						if (viewableHandle != 0)
						{
							IHysysViewable viewableFromHandle = hysysViewableCreator.GetViewableFromHandle(viewableHandle);
							textValue = viewableFromHandle.GetTextValue("Name");
							textValue2 = viewableFromHandle.GetTextValue("PersistMoniker");
							viewableFromHandle.SendMessage("ExchPerf.500/ExchangerDesign.300/HTFSplusCalculation.300", "Initialze EDRBRowser");
						}
					}
				}
				catch (Exception)
				{
				}
				ScreenSubject programScreenSubject = exchangerDesignFactory.CreateScreenSubject(ShowFormEventArgs.Header, "Browser", "Tasc", textValue, textValue2, false);
				programScreenSubject.NavigationGroupKey = NavigationGroupKey;
				UnityContainerExtensions.Resolve<IShellMainWindow>(base.UnityContainer, new ResolverOverride[0]).ShowScreen(new ShowScreenEventArgs
				{
					ReuseExisting = ShowScreenReuseOptions.PreferReuseType,
					ScreenFactoryKey = EDRScreenFactoryKeys.EDRBrowserFactoryKey,
					InitialLocation = ScreenLocation.DockLeft,
					ScreenSubject = programScreenSubject
				});
			}
		}

		/// <summary>
		/// The header is the parent's header text, two spaces, then this node's read-only text.
		/// </summary>
		protected override ShowFormEventArgs BuildShowFormEventArgs()
		{
			return new ShowFormEventArgs
			{
				Header = Parent.HeaderText + "  " + base.TextReadOnly
			};
		}

		protected override void SetVisible(ViewsFilterOption option)
		{
			if (!_isEDR)
			{
				IsVisible = false;
			}
			else
			{
				base.SetVisible(option);
			}
		}
	}
}
