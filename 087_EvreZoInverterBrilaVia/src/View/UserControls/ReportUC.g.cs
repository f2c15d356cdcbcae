// The partial that XAML compilation would generate for ReportUC.xaml (Windows-only): its named
// elements and InitializeComponent, building what the markup declares (the parameter groups as
// expanders that report their state to Expander_Changed).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace EvreZo.Inverter.BrilaVia.View.UserControls
{
    public partial class ReportUC
    {
        internal CheckBox ShowHidden;
        internal CheckBox ShowReserved;
        internal RichTextBox headerRtb;
        internal ListView listViewParameters;
        internal RichTextBox richTextReport;

        public void InitializeComponent()
        {
            ShowHidden = new CheckBox { Name = "ShowHidden", Content = "Show hidden", Margin = new Thickness(4) };
            ShowHidden.SetBinding(CheckBox.IsCheckedProperty, new Binding("ShowHidden"));
            ShowReserved = new CheckBox { Name = "ShowReserved", Content = "Show reserved", Margin = new Thickness(4) };
            ShowReserved.SetBinding(CheckBox.IsCheckedProperty, new Binding("ShowReserved"));
            var checks = new StackPanel { Orientation = Orientation.Horizontal };
            checks.Children.Add(ShowHidden);
            checks.Children.Add(ShowReserved);
            DockPanel.SetDock(checks, Dock.Top);

            headerRtb = new RichTextBox { Name = "headerRtb", IsReadOnly = true };
            DockPanel.SetDock(headerRtb, Dock.Top);

            listViewParameters = new ListView { Name = "listViewParameters" };
            listViewParameters.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Parameters"));
            var expander = new FrameworkElementFactory(typeof(Expander));
            expander.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("Name"));
            expander.AddHandler(Expander.ExpandedEvent, new RoutedEventHandler(Expander_Changed));
            expander.AddHandler(Expander.CollapsedEvent, new RoutedEventHandler(Expander_Changed));
            expander.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            var groupItemStyle = new Style(typeof(GroupItem));
            groupItemStyle.Setters.Add(new Setter(Control.TemplateProperty,
                new ControlTemplate(typeof(GroupItem)) { VisualTree = expander }));
            listViewParameters.GroupStyle.Add(new GroupStyle { ContainerStyle = groupItemStyle });
            var gridView = new GridView();
            foreach (var column in new[] { "Number", "Name", "Value", "DriveValue" })
            {
                gridView.Columns.Add(new GridViewColumn
                {
                    Header = column == "DriveValue" ? "Drive Value" : column,
                    DisplayMemberBinding = new Binding(column)
                });
            }
            listViewParameters.View = gridView;

            richTextReport = new RichTextBox { Name = "richTextReport", IsReadOnly = true, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRow(richTextReport, 1);
            grid.Children.Add(listViewParameters);
            grid.Children.Add(richTextReport);

            var dock = new DockPanel();
            dock.Children.Add(checks);
            dock.Children.Add(headerRtb);
            dock.Children.Add(grid);
            Content = dock;
        }
    }
}
