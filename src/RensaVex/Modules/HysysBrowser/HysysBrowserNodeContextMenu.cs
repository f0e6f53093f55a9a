/*
 * Supplies the navigator's Delete, Rename and Open SubFlowsheet commands. RegisterNavPaneCommands
 * binds each routed command on the view to an execute action and a can-execute check.
 * AppendContextMenuItemsToNode adds menu items whose parameter is the node and whose target is
 * that view, so clicks route back to those bindings. Every action finds the node's viewable the
 * same way: it invokes "GetViewable" on the resolved data path through the node's provider and
 * treats a failed call or a zero handle as absent. It then messages or edits that viewable.
 */
using BelneLia.AspenCxs.CxsViewModel;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Localization.Properties;
using BelneLia.RensaVex.Modules.Dialogs;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.Visualisation.CommonShell;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace RensaVex.Modules.HysysBrowser
{
	public static class HysysBrowserNodeContextMenu
	{
		/// <summary>
		/// The first constructor argument is the localized display text; the name and owner type
		/// identify the command.
		/// </summary>
		public static readonly RoutedUICommand NavPaneCommand_Delete = new RoutedUICommand(Resources.NavigatorPane_ContextMeu_Delete, "Delete", typeof(HysysBrowserNodeContextMenu));

		public static readonly RoutedUICommand NavPaneCommand_Rename = new RoutedUICommand(Resources.NavigatorPane_ContextMeu_Rename, "Rename", typeof(HysysBrowserNodeContextMenu));

		public static readonly RoutedUICommand NavPaneCommand_OpenSubFlowsheet = new RoutedUICommand(Resources.NavigatorPane_ContextMeu_OpenSubFlowsheet, "Open SubFlowsheet", typeof(HysysBrowserNodeContextMenu));

		public static void RegisterNavPaneCommands(TreeNavigatorView navigatorView)
		{
			if (navigatorView == null)
			{
				throw new ArgumentNullException("navigatorView");
			}
			// Delete and Rename share one can-execute rule; Open SubFlowsheet adds a check on the
			// viewable.
			AppendNavPaneCommandBinding(navigatorView, NavPaneCommand_Delete, NavPaneCommand_Delete_Executed, NavPaneCommand_Action_CanExecute);
			AppendNavPaneCommandBinding(navigatorView, NavPaneCommand_Rename, NavPaneCommand_Rename_Executed, NavPaneCommand_Action_CanExecute);
			AppendNavPaneCommandBinding(navigatorView, NavPaneCommand_OpenSubFlowsheet, NavPaneCommand_OpenSubFlowsheet_Executed, NavPaneCommand_Action_Execute_With_Restriction);
		}

		public static void AppendContextMenuItemsToNode(TreeNavigatorView targetNavigatorView, HysysBrowserNode targetNode, ContextMenu menu)
		{
			if (targetNavigatorView == null)
			{
				throw new ArgumentNullException("targetNavigatorView");
			}
			if (targetNode == null)
			{
				throw new ArgumentNullException("targetNode");
			}
			if (menu == null)
			{
				throw new ArgumentNullException("menu");
			}
			// Items are added only for nodes whose metadata permits actions and whose viewable
			// passes ActionsAllowed; Open SubFlowsheet also needs HasSubFlowsheet.
			if (targetNode.NodeMetadata != null && targetNode.NodeMetadata.IsActionAllowed && ActionsAllowed(targetNode))
			{
				// The separator goes in only when the menu already has items, keeping these
				// entries apart from earlier ones.
				AppendContextMenuItem(targetNavigatorView, targetNode, menu, NavPaneCommand_Delete, insertSeparatorFirst: true);
				AppendContextMenuItem(targetNavigatorView, targetNode, menu, NavPaneCommand_Rename);
				if (targetNode.NodeMetadata.HasSubFlowsheet)
				{
					AppendContextMenuItem(targetNavigatorView, targetNode, menu, NavPaneCommand_OpenSubFlowsheet);
				}
			}
		}

		/// <summary>
		/// Returns true only when the node's viewable exists and reads a nonzero value at
		/// ":Index.4400"; a null node, empty path, missing creator, failed call or zero handle all
		/// give false.
		/// </summary>
		private static bool ActionsAllowed(HysysBrowserNode targetNode)
		{
			bool result = false;
			if (targetNode != null)
			{
				string dataPathResolved = targetNode.DataPathResolved;
				if (string.IsNullOrEmpty(dataPathResolved))
				{
					return result;
				}
				IHysysViewableCreator hysysViewableCreator = UnityContainerExtensions.Resolve<IHysysViewableCreator>(targetNode.UnityContainer, new ResolverOverride[0]);
				if (hysysViewableCreator == null)
				{
					return result;
				}
				CxvActionResult cxvActionResult = targetNode.Provider.InvokeAction(dataPathResolved, "GetViewable");
				long viewableHandle = 0L;
				if (cxvActionResult.Succeeded)
				{
					viewableHandle = (long)cxvActionResult.Result;
				}
				if (viewableHandle != 0 && (int)hysysViewableCreator.GetViewableFromHandle(viewableHandle).GetRealValue(":Index.4400") != 0)
				{
					result = true;
				}
			}
			return result;
		}

		private static void AppendNavPaneCommandBinding(TreeNavigatorView navigatorView, RoutedUICommand command, Action<HysysBrowserNode> executeAction, Func<HysysBrowserNode, bool> canExecuteFunction)
		{
			ExecutedRoutedEventHandler executed = delegate(object sender, ExecutedRoutedEventArgs args)
			{
				HysysBrowserNode obj = args.Parameter as HysysBrowserNode;
				// A parameter of the wrong type reaches the action as null, and each action
				// returns early on null.
				executeAction(obj);
			};
			CanExecuteRoutedEventHandler canExecute = delegate(object sender, CanExecuteRoutedEventArgs args)
			{
				HysysBrowserNode hysysNode = args.Parameter as HysysBrowserNode;
				// A parameter that is not a HysysBrowserNode disables the command without calling
				// the check.
				args.CanExecute = hysysNode != null && canExecuteFunction(hysysNode);
			};
			navigatorView.CommandBindings.Add(new CommandBinding(command, executed, canExecute));
		}

		private static void AppendContextMenuItem(TreeNavigatorView targetNavigatorView, HysysBrowserNode targetNode, ContextMenu menu, RoutedUICommand command, bool insertSeparatorFirst = false)
		{
			if (insertSeparatorFirst && menu.HasItems)
			{
				menu.Items.Add(new Separator());
			}
			menu.Items.Add(new MenuItem
			{
				Command = command,
				CommandParameter = targetNode,
				CommandTarget = targetNavigatorView
			});
		}

		private static void NavPaneCommand_Delete_Executed(HysysBrowserNode targetNode)
		{
			if (targetNode == null)
			{
				return;
			}
			string dataPathResolved = targetNode.DataPathResolved;
			if (string.IsNullOrEmpty(dataPathResolved))
			{
				return;
			}
			IHysysViewableCreator hysysViewableCreator = UnityContainerExtensions.Resolve<IHysysViewableCreator>(targetNode.UnityContainer, new ResolverOverride[0]);
			if (hysysViewableCreator != null)
			{
				CxvActionResult cxvActionResult = targetNode.Provider.InvokeAction(dataPathResolved, "GetViewable");
				long viewableHandle = 0L;
				if (cxvActionResult.Succeeded)
				{
					viewableHandle = (long)cxvActionResult.Result;
				}
				if (viewableHandle != 0)
				{
					// The node is marked deleted only if the viewable accepts the Delete message,
					// but forms are refreshed either way.
					if (hysysViewableCreator.GetViewableFromHandle(viewableHandle).SendMessage(null, "Delete"))
					{
						targetNode.Deleted();
					}
					HysHelperSignalWPFQueue.UpdateAllWPFForms();
				}
			}
		}

		private static void NavPaneCommand_Rename_Executed(HysysBrowserNode targetNode)
		{
			if (targetNode == null)
			{
				return;
			}
			string dataPathResolved = targetNode.DataPathResolved;
			if (string.IsNullOrEmpty(dataPathResolved))
			{
				return;
			}
			string text = targetNode.Text;
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			RenameDialog renameDialog = new RenameDialog(text);
			if (renameDialog.ShowDialog().Value)
			{
				string newID = renameDialog.NewID;
				// Nothing happens when the dialog returns an empty name or the same name as
				// before.
				if (string.IsNullOrEmpty(newID) || !(newID != text))
				{
					return;
				}
				IHysysViewableCreator hysysViewableCreator = UnityContainerExtensions.Resolve<IHysysViewableCreator>(targetNode.UnityContainer, new ResolverOverride[0]);
				if (hysysViewableCreator != null)
				{
					CxvActionResult cxvActionResult = targetNode.Provider.InvokeAction(dataPathResolved, "GetViewable");
					long viewableHandle = 0L;
					if (cxvActionResult.Succeeded)
					{
						viewableHandle = (long)cxvActionResult.Result;
					}
					if (viewableHandle != 0)
					{
						// The new name is written as text to the tagged-name field with bounds
						// checking, then every WPF form is refreshed.
						hysysViewableCreator.GetViewableFromHandle(viewableHandle).SetValue(":TaggedName.0", newID, ViewableReqType.TEXT, ViewableDisableBoundsCheck.CheckBounds);
						HysHelperSignalWPFQueue.UpdateAllWPFForms();
					}
				}
			}
		}

		private static void NavPaneCommand_OpenSubFlowsheet_Executed(HysysBrowserNode targetNode)
		{
			if (targetNode == null)
			{
				return;
			}
			string dataPathResolved = targetNode.DataPathResolved;
			if (string.IsNullOrEmpty(dataPathResolved))
			{
				return;
			}
			IHysysViewableCreator hysysViewableCreator = UnityContainerExtensions.Resolve<IHysysViewableCreator>(targetNode.UnityContainer, new ResolverOverride[0]);
			if (hysysViewableCreator == null)
			{
				return;
			}
			CxvActionResult cxvActionResult = targetNode.Provider.InvokeAction(dataPathResolved, "GetViewable");
			long viewableHandle = 0L;
			if (cxvActionResult.Succeeded)
			{
				viewableHandle = (long)cxvActionResult.Result;
			}
			if (viewableHandle != 0)
			{
				// Sends the show-in-new-tab message addressed to "FlowSht.1"; its return value is
				// ignored.
				hysysViewableCreator.GetViewableFromHandle(viewableHandle).SendMessage("FlowSht.1", "WPFShowNewTab");
			}
		}

		private static bool NavPaneCommand_Action_CanExecute(HysysBrowserNode targetNode)
		{
			// Requires a parent, a resolved path different from the parent's, and metadata that
			// permits actions; a node sharing its parent's path gets no actions.
			if (targetNode != null && targetNode.Parent != null && !(targetNode.DataPathResolved == targetNode.Parent.DataPathResolved) && targetNode.NodeMetadata != null && targetNode.NodeMetadata.IsActionAllowed)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Starts from the shared rule, then disables the command when the viewable's flowsheet
		/// flag reads 1. An empty path or a missing creator enables the command at once. A failed
		/// call or a zero handle falls through to the shared rule, which is true at that point.
		/// </summary>
		private static bool NavPaneCommand_Action_Execute_With_Restriction(HysysBrowserNode targetNode)
		{
			if (NavPaneCommand_Action_CanExecute(targetNode))
			{
				string dataPathResolved = targetNode.DataPathResolved;
				if (string.IsNullOrEmpty(dataPathResolved))
				{
					return true;
				}
				IHysysViewableCreator hysysViewableCreator = UnityContainerExtensions.Resolve<IHysysViewableCreator>(targetNode.UnityContainer, new ResolverOverride[0]);
				if (hysysViewableCreator == null)
				{
					return true;
				}
				CxvActionResult cxvActionResult = targetNode.Provider.InvokeAction(dataPathResolved, "GetViewable");
				long viewableHandle = 0L;
				if (cxvActionResult.Succeeded)
				{
					viewableHandle = (long)cxvActionResult.Result;
				}
				if (viewableHandle != 0)
				{
					// The value comes back as XML text whose first node's first child holds the
					// number. For example, inner text "1" parses to 1.0 and disables the command,
					// while "0" falls to the final check.
					string value = hysysViewableCreator.GetViewableFromHandle(viewableHandle).GetValue("FlowSht.1:Boolean.999", ViewableReqType.VALUE);
					System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
					if (!string.IsNullOrEmpty(value))
					{
						try
						{
							xmlDocument.LoadXml(value);
							if (double.TryParse(xmlDocument.FirstChild.FirstChild.InnerText, out var result) && result != -32767.0 && result == 1.0)
							{
								return false;
							}
						}
						catch (Exception)
						{
							// Malformed XML or a missing child enables the command rather than
							// blocking it.
							return true;
						}
					}
				}
			}
			// Also reached when the shared rule fails, which then gives false.
			return NavPaneCommand_Action_CanExecute(targetNode);
		}
	}
}
