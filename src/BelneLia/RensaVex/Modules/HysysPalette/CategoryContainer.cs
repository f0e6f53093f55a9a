namespace BelneLia.RensaVex.Modules.HysysPalette
{
	using System.Windows;
	using System.Windows.Controls;
	using Infrastructure;


	/// <summary>
	/// One tab of the palette: the buttons of a category. The tab is shown while the category's
	/// Visible flag reads true (false with VisibleOnFalse) and enabled while its Enable flag does;
	/// a category without a flag is always shown (enabled). Refresh reads the flags again.
	/// </summary>
	public class CategoryContainer : TabItem
	{
		private readonly HysysBooleanVariable _visibleVariable;
		private readonly HysysBooleanVariable _enableVariable;

		public CategoryContainer(Category category, IUnityContainer container, long handle)
		{
			Category = category;
			Header = category.Name;
			ToolTip = category.ToolTip;

			WrapPanel panel = new WrapPanel();
			foreach (ButtonLayout layout in category.Items)
			{
				UIElement element = PaletteGraphicsButton.CreateFromLayout(layout, handle, container);
				if (element != null)
				{
					panel.Children.Add(element);
				}
			}
			Content = panel;

			if (!string.IsNullOrEmpty(category.Visible))
			{
				_visibleVariable = new HysysBooleanVariable(container, handle, category.Visible)
				{
					TrueValue = category.VisibleOnFalse ? 0 : 1,
					FalseValue = category.VisibleOnFalse ? 1 : 0
				};
			}
			if (!string.IsNullOrEmpty(category.Enable))
			{
				_enableVariable = new HysysBooleanVariable(container, handle, category.Enable)
				{
					TrueValue = category.EnableOnFalse ? 0 : 1,
					FalseValue = category.EnableOnFalse ? 1 : 0
				};
			}
			Refresh();
		}

		/// <summary>
		/// The category the tab shows.
		/// </summary>
		public Category Category { get; private set; }

		/// <summary>
		/// Whether the category is shown; null when it has no Visible flag or the flag has no value.
		/// </summary>
		public new bool? IsVisible { get; private set; }

		/// <summary>
		/// Reads the Visible and Enable flags again and shows or hides, enables or disables the tab.
		/// </summary>
		public void Refresh()
		{
			IsVisible = _visibleVariable == null ? null : _visibleVariable.Value as bool?;
			Visibility = IsVisible.GetValueOrDefault(true) ? Visibility.Visible : Visibility.Collapsed;
			bool? isEnabled = _enableVariable == null ? null : _enableVariable.Value as bool?;
			IsEnabled = isEnabled.GetValueOrDefault(true);
		}
	}
}
