// The partial that XAML compilation would generate for ParameterListDiagramEditorCW.xaml
// (Windows-only): its named elements and InitializeComponent, building what the markup declares.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvreZo.Inverter.BrilaVia.View.Windows
{
    public partial class ParameterListDiagramItemEditorCW
    {
        internal Grid LayoutRoot;
        internal TextBlock errorMessage;

        public void InitializeComponent()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            LayoutRoot = new Grid { Name = "LayoutRoot", Margin = new Thickness(10) };
            LayoutRoot.RowDefinitions.Add(new RowDefinition());
            LayoutRoot.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            errorMessage = new TextBlock { Name = "errorMessage", Foreground = Brushes.Red, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 10) };
            var ok = new Button { Content = "OK", MinWidth = 75, HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += OKButton_Click;
            Grid.SetRow(ok, 1);
            LayoutRoot.Children.Add(errorMessage);
            LayoutRoot.Children.Add(ok);
            Content = LayoutRoot;
        }
    }
}
