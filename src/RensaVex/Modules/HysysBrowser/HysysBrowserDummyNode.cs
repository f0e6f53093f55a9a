/*
 * Serves as a placeholder tree node: Initialize only links it to its parent and borrows the
 * parent's provider, skipping base initialization.
 */
using BelneLia.AspenCxs;
using System;

namespace RensaVex.Modules.HysysBrowser
{
	public class HysysBrowserDummyNode : HysysBrowserNode, IDisposable
	{
		public HysysBrowserDummyNode(IUnityContainer container)
			: base(container)
		{
		}

		public override void Initialize(HysysBrowserNode parent, BrowserNodeMetadata metadata, string dataPath, CxsBatchRequestData prefetchData)
		{
			Parent = parent;
			Provider = parent.Provider;
		}
	}
}
