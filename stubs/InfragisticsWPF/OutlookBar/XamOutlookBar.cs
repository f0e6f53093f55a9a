// Stand-in for Infragistics' XamOutlookBar: the navigation bar a navigator's template holds; it shows the selected group's content above a header button per group, and a header click asks SelectedGroupChanging before selecting that group.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Infragistics.Windows.OutlookBar
{
    /// <summary>An Outlook-style navigation bar: the selected group's content above a header button per group.</summary>
    public partial class XamOutlookBar : Control
    {
        public static readonly DependencyProperty SelectedGroupProperty = DependencyProperty.Register(
            "SelectedGroup", typeof(OutlookBarGroup), typeof(XamOutlookBar), new FrameworkPropertyMetadata(null, OnSelectedGroupChanged));

        private readonly ObservableCollection<OutlookBarGroup> _groups = new ObservableCollection<OutlookBarGroup>();

        public XamOutlookBar()
        {
            Template = (ControlTemplate)System.Windows.Markup.XamlReader.Parse(
                "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' TargetType='Control'><DockPanel>" +
                "<ItemsControl DockPanel.Dock='Bottom' ItemsSource='{Binding Groups, RelativeSource={RelativeSource TemplatedParent}}'/>" +
                "<ContentPresenter Content='{Binding SelectedGroup.Content, RelativeSource={RelativeSource TemplatedParent}}'/>" +
                "</DockPanel></ControlTemplate>");
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnHeaderClick));
        }

        public ObservableCollection<OutlookBarGroup> Groups
        {
            get { return _groups; }
        }

        public OutlookBarGroup SelectedGroup
        {
            get { return (OutlookBarGroup)GetValue(SelectedGroupProperty); }
            set { SetValue(SelectedGroupProperty, value); }
        }

        /// <summary>Raised when a header is clicked, before its group is selected; a handler may cancel.</summary>
        public event EventHandler<SelectedGroupChangingEventArgs> SelectedGroupChanging;

        private void OnHeaderClick(object sender, RoutedEventArgs e)
        {
            // Only a group's header button is templated by the group; clicks inside the shown content pass by.
            OutlookBarGroup group = (e.OriginalSource as FrameworkElement)?.TemplatedParent as OutlookBarGroup;
            if (group == null || ReferenceEquals(group, SelectedGroup))
            {
                return;
            }
            SelectedGroupChangingEventArgs args = new SelectedGroupChangingEventArgs(SelectedGroup, group);
            EventHandler<SelectedGroupChangingEventArgs> handler = SelectedGroupChanging;
            if (handler != null) handler(this, args);
            if (!args.Cancel)
            {
                SelectedGroup = group;
            }
        }

        /// <summary>The selected group's header is shown in bold.</summary>
        private static void OnSelectedGroupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            foreach (OutlookBarGroup group in ((XamOutlookBar)d)._groups)
            {
                group.FontWeight = ReferenceEquals(group, e.NewValue) ? FontWeights.Bold : FontWeights.Normal;
            }
        }
    }

    /// <summary>A group of the bar: its header is a button; its content shows in the bar while it is selected.</summary>
    public partial class OutlookBarGroup : HeaderedContentControl
    {
        public OutlookBarGroup()
        {
            Template = (ControlTemplate)System.Windows.Markup.XamlReader.Parse(
                "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' TargetType='HeaderedContentControl'>" +
                "<Button Content='{TemplateBinding Header}' HorizontalContentAlignment='Left' Padding='6,4'/></ControlTemplate>");
        }
    }

    /// <summary>The group selected now and the one a header click asks for.</summary>
    public partial class SelectedGroupChangingEventArgs : CancelEventArgs
    {
        public SelectedGroupChangingEventArgs(OutlookBarGroup oldGroup, OutlookBarGroup newGroup)
        {
            OldGroup = oldGroup;
            NewGroup = newGroup;
        }

        public OutlookBarGroup OldGroup { get; private set; }
        public OutlookBarGroup NewGroup { get; private set; }
    }
}
