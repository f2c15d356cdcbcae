// The partial that XAML compilation would generate for NewDiagramUC (its markup is not in the
// repo): the diagram, the toolbox lists, the menu tree and the toolbox panel bar under the names
// the code uses, and InitializeComponent laying them out.
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace EvreZo.Common.Plugin.DriveCustomization.UserControls
{
    public partial class NewDiagramUC
    {
        internal RadDiagram diagram;
        internal RadListBox toolBoxList;
        internal RadTreeView tvMain;
        internal RadListBox terminalToolBoxList;
        internal RadPanelBar radToolBoxPanelBar;

        public void InitializeComponent()
        {
            diagram = new RadDiagram { Name = "diagram" };
            diagram.MouseDown += diagram_MouseDown;
            diagram.MouseUp += diagram_MouseUp;
            toolBoxList = new RadListBox { Name = "toolBoxList" };
            tvMain = new RadTreeView { Name = "tvMain" };
            terminalToolBoxList = new RadListBox { Name = "terminalToolBoxList" };
            radToolBoxPanelBar = new RadPanelBar { Name = "radToolBoxPanelBar" };
            var toolBox = new StackPanel { Width = 220 };
            toolBox.Children.Add(radToolBoxPanelBar);
            toolBox.Children.Add(tvMain);
            toolBox.Children.Add(toolBoxList);
            toolBox.Children.Add(terminalToolBoxList);
            var panel = new DockPanel();
            DockPanel.SetDock(toolBox, Dock.Left);
            panel.Children.Add(toolBox);
            panel.Children.Add(diagram);
            Content = panel;
        }
    }
}
