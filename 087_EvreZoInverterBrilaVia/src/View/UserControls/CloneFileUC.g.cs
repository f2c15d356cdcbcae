// The partial that XAML compilation would generate for CloneFileUC.xaml (Windows-only): its named
// elements and InitializeComponent, building what the markup declares.
using System.Windows.Controls;

namespace EvreZo.Inverter.BrilaVia.View.UserControls
{
    public partial class CloneFileUC
    {
        internal RichTextBox headerRtb;
        internal ListView listViewParameters;
        internal RichTextBox richTextReport;

        public void InitializeComponent()
        {
            headerRtb = new RichTextBox { Name = "headerRtb", IsReadOnly = true };
            listViewParameters = new ListView { Name = "listViewParameters" };
            richTextReport = new RichTextBox { Name = "richTextReport", IsReadOnly = true, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = System.Windows.GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRow(listViewParameters, 1);
            Grid.SetRow(richTextReport, 2);
            grid.Children.Add(headerRtb);
            grid.Children.Add(listViewParameters);
            grid.Children.Add(richTextReport);
            Content = grid;
        }
    }
}
