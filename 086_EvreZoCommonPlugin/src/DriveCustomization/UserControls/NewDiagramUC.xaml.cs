/*
 * Hosts a Telerik RadDiagram editor that takes drags from four toolbox controls and adds a new
 * node for each drop. When a drag starts, OnDragInitialized looks at the sender and its selected
 * item and puts a proxy with a new Guid into the drag data: a parameter list, single parameter,
 * terminal, picture or comment. OnDrop finds that proxy by its type name, snaps its position to
 * the diagram grid and adds it to the diagram's ContainerGraphSource. The constructor wires these
 * handlers and an A* router. A middle-button press pans while held, and moving the mouse into the
 * diagram marks the editor in the ApplicationVM data context as dirty.
 */
#region Using

using EvreZo.Common.Plugin.DriveCustomization.Models;
using EvreZo.Common.Plugin.DriveCustomization.ViewModels;
using EvreZo.Common.SoftParameters;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Diagrams;
using Telerik.Windows.Controls.Diagrams.Extensions.ViewModels;
using Telerik.Windows.Diagrams.Core;
using Telerik.Windows.DragDrop;

#endregion

namespace EvreZo.Common.Plugin.DriveCustomization.UserControls
{
    /// <summary>
    /// Interaction logic for NewDiagramUC.xaml
    /// </summary>
    public partial class NewDiagramUC : UserControl
    {
        #region Constructors

        public NewDiagramUC()
        {
            // InitializeComponent has to run first, because it creates the named elements
            // (diagram, toolBoxList, tvMain and the others) that the handler and router setup
            // below reference.
            InitializeComponent();

            diagram.MouseEnter += Diagram_MouseEnter;

            // One AStarRouter with wall optimization is given to both Router and FreeRouter, so
            // connections are routed by the same A* instance whether or not they are attached to
            // shapes.
            var router = new AStarRouter(diagram)
            {
                WallOptimization = true
            };

            diagram.RoutingService.Router = router;
            diagram.RoutingService.FreeRouter = router;

            //Drag Drop Functions
            DragDropManager.AddDragInitializeHandler(this.toolBoxList, OnDragInitialized);
            // Every toolbox source shares OnDragInitialized, which tells them apart by the
            // sender's type and name; only the diagram gets the drop handler.
            DragDropManager.AddDragInitializeHandler(this.tvMain, OnDragInitialized);
            DragDropManager.AddDragInitializeHandler(this.terminalToolBoxList, OnDragInitialized);
            DragDropManager.AddDragInitializeHandler(this.radToolBoxPanelBar, OnDragInitialized);
            DragDropManager.AddDropHandler(this.diagram, OnDrop);
        }

        /// <summary>
        /// Entering the diagram with the mouse counts as an edit, so the editor is flagged dirty
        /// even if nothing changes afterwards.
        /// </summary>
        private void Diagram_MouseEnter(object sender, MouseEventArgs e)
        {
            SetIsDirty();
        }

        void OnDrop(object sender, Telerik.Windows.DragDrop.DragEventArgs e)
        {
            // Marking the drop handled stops further drop handlers from processing the same
            // payload.
            e.Handled = true;

            //Get all available formats to support cutom objects drag drop
            var data = e.Data as DataObject;
            var dataFormats = data.GetFormats().ToList();
            // GetTransformedPoint turns the pointer position on the diagram control into diagram
            // coordinates, so pan and zoom are taken into account before snapping.
            System.Windows.Point position = (sender as RadDiagram).GetTransformedPoint(e.GetPosition(diagram));

            if (dataFormats.Contains(typeof(ParameterListDiagramItemProxy).FullName))
            {
                //Get ParameterListDiagramItem drop data
                var itemSource = data.GetData(typeof(ParameterListDiagramItemProxy)) as ParameterListDiagramItemProxy;
                // Subtracting the remainder moves the point down to a multiple of the snap size,
                // e.g. X = 137 with SnapX = 20 gives 137 - 17 = 120; for negative coordinates the
                // C# remainder is negative, so X = -13 gives 0, rounding toward zero.
                itemSource.Position = new Point(position.X - (position.X % diagram.SnapX), position.Y - (position.Y % diagram.SnapY));
                ((sender as RadDiagram).GraphSource as ContainerGraphSource).AddNode(itemSource);
            }

            // Each format is tested in its own if rather than else-if, so a payload that carried
            // more than one proxy format would add one node for each.
            if (dataFormats.Contains(typeof(ParameterDiagramItemProxy).FullName))
            {
                //Get ParameterDiagramItem drop data
                var itemSource = data.GetData(typeof(ParameterDiagramItemProxy)) as ParameterDiagramItemProxy;
                itemSource.Position = new Point(position.X - (position.X % diagram.SnapX), position.Y - (position.Y % diagram.SnapY));
                ((sender as RadDiagram).GraphSource as ContainerGraphSource).AddNode(itemSource);
            }

            if (dataFormats.Contains(typeof(TerminalDiagramItemProxy).FullName))
            {
                //Get TerminalDiagramItem drop data
                var itemSource = data.GetData(typeof(TerminalDiagramItemProxy)) as TerminalDiagramItemProxy;
                itemSource.Position = new Point(position.X - (position.X % diagram.SnapX), position.Y - (position.Y % diagram.SnapY));
                ((sender as RadDiagram).GraphSource as ContainerGraphSource).AddNode(itemSource);
            }

            if (dataFormats.Contains(typeof(PictureDiagramItemProxy).FullName))
            {
                //Get PictureDiagramItem drop data
                var itemSource = data.GetData(typeof(PictureDiagramItemProxy)) as PictureDiagramItemProxy;
                itemSource.Position = new Point(position.X - (position.X % diagram.SnapX), position.Y - (position.Y % diagram.SnapY));
                ((sender as RadDiagram).GraphSource as ContainerGraphSource).AddNode(itemSource);
            }

            if (dataFormats.Contains(typeof(CommentDiagramItemProxy).FullName))
            {
                //Get CommentDiagramItem drop data
                var itemSource = data.GetData(typeof(CommentDiagramItemProxy)) as CommentDiagramItemProxy;
                itemSource.Position = new Point(position.X - (position.X % diagram.SnapX), position.Y - (position.Y % diagram.SnapY));
                ((sender as RadDiagram).GraphSource as ContainerGraphSource).AddNode(itemSource);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Fills e.Data with a new proxy taken from the source's current selection; when no branch
        /// matches, or the selection is empty, e.Data stays unset while the allowed effects are
        /// still set at the end.
        /// </summary>
        private void OnDragInitialized(object sender, DragInitializeEventArgs e)
        {
            // The panel bar is tested before the general RadTreeView branch, and the cast below
            // reads it as a RadTreeView, so putting that branch first would catch panel bar drags
            // too.
            if (sender is RadPanelBar)
            {
                var selectedItem = ((RadTreeView)sender).SelectedItem as IDiagramToolBoxItem;

                if (selectedItem != null)
                {
                    switch (selectedItem.ToolBoxItemType)
                    {
                        // A group whose first child is a parameter becomes a list proxy holding
                        // every child's DataElementNode; only the first child is checked to decide
                        // this.
                        case ToolBoxItemType.ParameterGroup:
                            var selectedItemMenu = selectedItem as SoftMenuNew;

                            if (selectedItemMenu != null && selectedItemMenu.Children != null && selectedItemMenu.Children.Count > 0 && selectedItemMenu.Children[0].IsParameter)
                            {
                                var dragData = new ParameterListDiagramItemProxy()
                                {
                                    Guid = Guid.NewGuid(),
                                    Name = selectedItemMenu.Name,
                                    ParentMenuId = selectedItemMenu.Id
                                };
                                foreach (var child in selectedItemMenu.Children)
                                {
                                    dragData.ParameterChildren.Add(child.DataElementNode);
                                }
                                dragData.ToolBoxItemGuid = selectedItemMenu.SoftMenuGuid;
                                e.Data = dragData;
                            }

                            // This runs after the list check, so when the menu item is itself a
                            // parameter its single-parameter proxy replaces any list proxy set
                            // just above.
                            if (selectedItemMenu.IsParameter)
                            {
                                var paraDragData = new ParameterDiagramItemProxy()
                                {
                                    Guid = Guid.NewGuid(),
                                    Name = selectedItemMenu.Name,
                                    Parameter = selectedItemMenu.DataElementNode,
                                    ToolBoxItemGuid = selectedItemMenu.SoftMenuGuid
                                };
                                e.Data = paraDragData;
                            }

                            break;
                        // Plain parameter, comment and picture entries carry only a new Guid and
                        // the toolbox item's name.
                        case ToolBoxItemType.Parameter:
                            var dragData1 = new ParameterDiagramItemProxy()
                            {
                                Guid = Guid.NewGuid(),
                                Name = selectedItem.Name
                            };
                            e.Data = dragData1;
                            break;
                        case ToolBoxItemType.Comment:
                            var commentDragData = new CommentDiagramItemProxy()
                            {
                                Guid = Guid.NewGuid(),
                                Name = selectedItem.Name
                            };
                            e.Data = commentDragData;
                            break;
                        case ToolBoxItemType.Picture:
                            var pictureDragData = new PictureDiagramItemProxy()
                            {
                                Guid = Guid.NewGuid(),
                                Name = selectedItem.Name
                            };
                            e.Data = pictureDragData;
                            break;
                        // Base and option terminal blocks build the same proxy and copy
                        // IsOutputTerminal only when the item is a ToolBoxItem; otherwise the
                        // proxy keeps its default for that flag.
                        case ToolBoxItemType.BaseTerminalBlock:

                            var baseTerminalDragData = new TerminalDiagramItemProxy()
                            {
                                Guid = Guid.NewGuid(),
                                Name = selectedItem.Name
                            };
                            var baseTerminalToolBoxItem = selectedItem as ToolBoxItem;
                            if (baseTerminalToolBoxItem != null)
                            {
                                baseTerminalDragData.IsOutputTerminal = baseTerminalToolBoxItem.IsOutputTerminal;
                            }
                            e.Data = baseTerminalDragData;

                            break;
                        case ToolBoxItemType.OptionTerminalBlock:

                            var optionTerminalDragData = new TerminalDiagramItemProxy()
                            {
                                Guid = Guid.NewGuid(),
                                Name = selectedItem.Name
                            };
                            var optionTerminalToolBoxItem = selectedItem as ToolBoxItem;
                            if (optionTerminalToolBoxItem != null)
                            {
                                optionTerminalDragData.IsOutputTerminal = optionTerminalToolBoxItem.IsOutputTerminal;
                            }
                            e.Data = optionTerminalDragData;

                            break;
                    }
                }
            }
            else if (sender is RadListBox)
            {
                RadListBox listBoxTmp1 = sender as RadListBox;

                // The terminal list is recognised by its element name; its items are turned into
                // strings with ToString, and the proxy is assigned only when something is
                // selected.
                if (listBoxTmp1.Name == "terminalToolBoxList")
                {
                    var selectedItemString = terminalToolBoxList.SelectedItem?.ToString();
                    var dragData1 = new TerminalDiagramItemProxy()
                    {
                        Guid = Guid.NewGuid(),
                        Name = selectedItemString
                    };
                    if (selectedItemString != null)
                    {
                        e.Data = dragData1;
                    }
                }
                else
                {
                    // Any other list box is read through toolBoxList, and only a selected
                    // ParameterListDiagramItem produces a payload; its name, parent menu id,
                    // children and toolbox Guid are copied over under a new Guid.
                    if (toolBoxList.SelectedItem is ParameterListDiagramItem)
                    {

                        var selectedItem = toolBoxList.SelectedItem as ParameterListDiagramItem;
                        var dragData = new ParameterListDiagramItemProxy()
                        {
                            Guid = Guid.NewGuid(),
                            Name = selectedItem.Name,
                            ParentMenuId = selectedItem.ParentMenuId,
                            ParameterChildren = selectedItem.ParameterChildren,
                            ToolBoxItemGuid = selectedItem.ToolBoxItemGuid
                        };
                        e.Data = dragData;
                    }
                }
            }
            else if (sender is RadTreeView)
            {
                // Same rules as the panel bar's parameter group case: a list proxy first, then
                // replaced by a single-parameter proxy when the selected menu item is itself a
                // parameter.
                var selectedItemMenu = tvMain.SelectedItem as SoftMenuNew;

                if (selectedItemMenu != null && selectedItemMenu.Children != null && selectedItemMenu.Children.Count > 0 && selectedItemMenu.Children[0].IsParameter)
                {
                    var dragData = new ParameterListDiagramItemProxy()
                    {
                        Guid = Guid.NewGuid(),
                        Name = selectedItemMenu.Name,
                        ParentMenuId = selectedItemMenu.Id
                    };
                    foreach (var child in selectedItemMenu.Children)
                    {
                        dragData.ParameterChildren.Add(child.DataElementNode);
                    }
                    dragData.ToolBoxItemGuid = selectedItemMenu.SoftMenuGuid;
                    e.Data = dragData;
                }

                if (selectedItemMenu != null && selectedItemMenu.IsParameter)
                {
                    var dragData = new ParameterDiagramItemProxy()
                    {
                        Guid = Guid.NewGuid(),
                        Name = selectedItemMenu.Name,
                        Parameter = selectedItemMenu.DataElementNode,
                        ToolBoxItemGuid = selectedItemMenu.SoftMenuGuid
                    };
                    e.Data = dragData;
                }
            }

            // All effects are allowed, and the event is marked handled, whichever branch ran.
            e.AllowedEffects = DragDropEffects.All;
            e.Handled = true;
        }

        /// <summary>
        /// Pressing the middle button switches to the pan tool; diagram_MouseUp switches back to
        /// the pointer tool on release, so panning lasts only while the button is held.
        /// </summary>
        private void diagram_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Middle)
            {
                diagram.ActiveTool = MouseTool.PanTool;
            }
        }

        private void diagram_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Middle)
            {
                diagram.ActiveTool = MouseTool.PointerTool;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Does nothing unless the DataContext is an ApplicationVM; otherwise it sets IsDirty on
        /// that view model's DriveCustomizationEditor.
        /// </summary>
        private void SetIsDirty()
        {
            if (this.DataContext is ApplicationVM driveCustomizationDiagramV)
            {
                driveCustomizationDiagramV.DriveCustomizationEditor.IsDirty = true;
            }
        }
        #endregion
    }
}
