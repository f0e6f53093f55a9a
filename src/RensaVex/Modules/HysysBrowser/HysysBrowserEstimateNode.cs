/*
 * Shows a node only while a watched run type reads "PCES". SetVisible hides the node otherwise,
 * the value-changed handler recomputes the flag and re-runs visibility, and disposal detaches and
 * unloads the watch.
 */
using BelneLia.AspenCxs;
using BelneLia.AspenCxs.CxsViewModel;
using BelneLia.RensaVex.Infrastructure;
using System;

namespace RensaVex.Modules.HysysBrowser
{
	public class HysysBrowserEstimateNode : HysysBrowserNode, IDisposable
	{
		private ICxsDataWatch _watchRuntype;

		/// <summary>
		/// Starts false, so the node stays hidden until the handler sees "PCES".
		/// </summary>
		private bool _isEstimate;

		public HysysBrowserEstimateNode(IUnityContainer container)
			: base(container)
		{
		}

		protected override void SetVisible(ViewsFilterOption option)
		{
			if (!IsRunTypeAllowed())
			{
				IsVisible = false;
			}
			else
			{
				base.SetVisible(option);
			}
		}

		public override void Initialize(HysysBrowserNode parent, BrowserNodeMetadata metadata, string dataPath, CxsBatchRequestData prefetchData)
		{
			base.Initialize(parent, metadata, dataPath, prefetchData);
		}

		private bool IsRunTypeAllowed()
		{
			return _isEstimate;
		}

		private void _watchRuntype_ValuesChanged(object sender, EventArgs e)
		{
			// Only the first watched value counts, and the match is exact, so any other text
			// clears the flag.
			_isEstimate = CxsConverter.ValueToString(((object[])_watchRuntype.Values)[0]) == "PCES";
			InitializeVisibility();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_watchRuntype != null)
				{
					_watchRuntype.ValuesChanged -= _watchRuntype_ValuesChanged;
					_watchRuntype.Unload();
				}
				base.Dispose(disposing);
			}
		}
	}
}
