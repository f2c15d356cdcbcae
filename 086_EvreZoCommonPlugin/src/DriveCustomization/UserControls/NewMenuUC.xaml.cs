/*
 * Code-behind for a tree-view editor of ISoftMenuNew items that controls drag-and-drop
 * rearrangement and passes changes to the ApplicationVM in DataContext. The constructor attaches
 * three Telerik drag handlers to tvMain. Drag start refuses items with Id 10000 or above.
 * Drag-over checks each hover position against the target's Id, the parameter flag and tag, and
 * the target's first child. Drag completion asks the editor to update the customization. Moving
 * the mouse into the tree marks the editor dirty, a right-click selects the clicked item, and a
 * drop on the trash deletes the dragged item through the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EvreZo.Common.Plugin.DriveCustomization.ViewModels;
using EvreZo.Common.SoftParameters;
using Telerik.Windows.Controls;
using Telerik.Windows.DragDrop;
using Telerik.Windows.Controls.TreeView;

namespace EvreZo.Common.Plugin.DriveCustomization.UserControls
{
    /// <summary>
    /// Interaction logic for NewMenuUC.xaml
    /// </summary>
    public partial class NewMenuUC : UserControl
    {
        public NewMenuUC()
        {
            InitializeComponent();
            this.tvMain.MouseEnter += tvMain_MouseEnter;

            // The true argument registers the handlers even for events already marked handled, so
            // the tree view's own drag handling does not stop them from running.
            DragDropManager.AddDragDropCompletedHandler(this.tvMain, this.OnDragDropCompleted, true);
            DragDropManager.AddDragOverHandler(this.tvMain, this.OnDragOver, true);
            DragDropManager.AddDragInitializeHandler(this.tvMain, this.OnDragInitialized, true);
        }

        /// <summary>
        /// Any mouse entry into the tree marks the editor dirty, without checking whether anything
        /// has changed.
        /// </summary>
        private void tvMain_MouseEnter(object sender, MouseEventArgs e)
        {
            SetIsDirty();
        } 

        /// <summary>
        /// Returning without touching DropAction keeps the tree's default decision, while setting
        /// None and refreshing the drag visual refuses the drop. Only the first dragged item is
        /// examined.
        /// </summary>
        private void OnDragOver(object sender, Telerik.Windows.DragDrop.DragEventArgs e)
        {
            TreeViewDragDropOptions dragDropOptions = DragDropPayloadManager.GetDataFromObject(e.Data, TreeViewDragDropOptions.Key) as TreeViewDragDropOptions;
            if (dragDropOptions != null)
            {
                ISoftMenuNew source = dragDropOptions.DraggedItems.FirstOrDefault() as ISoftMenuNew;

                if (dragDropOptions.DropTargetItem != null)
                {
                    // A target that isn't an ISoftMenuNew refuses only Before and After positions;
                    // dropping inside it falls through and stays allowed.
                    ISoftMenuNew target = dragDropOptions.DropTargetItem.Item as ISoftMenuNew;
                    if (target == null)
                    {
                        if (dragDropOptions.DropPosition == DropPosition.Before || dragDropOptions.DropPosition == DropPosition.After)
                        {
                            dragDropOptions.DropAction = DropAction.None;
                            dragDropOptions.UpdateDragVisual();
                            return;
                        }
                    }
                    else
                    {
                        // These five Ids refuse every drop, whatever the position or source.
                        if (target.Id == 10001 || target.Id == 10002 ||
                            target.Id == 10005 || target.Id == 10008 ||
                            target.Id == 10009)
                        {
                            dragDropOptions.DropAction = DropAction.None;
                            dragDropOptions.UpdateDragVisual();
                            return;  
                        }

                       // A source that isn't an ISoftMenuNew keeps the default action.
                       if (source == null)
                        {
                            return;
                        }

                       if ((dragDropOptions.DropPosition == DropPosition.Before || dragDropOptions.DropPosition == DropPosition.After))
                        {
                            
                            // Any Id of 10000 or more refuses sibling placement; for example, Id
                            // 10003 passes the five-Id check above but is refused here.
                            if (target.Id >= 10000)
                            {
                                //if the target is a preset, you may not drag parameters before or after
                                dragDropOptions.DropAction = DropAction.None;
                                dragDropOptions.UpdateDragVisual();
                                return;
                            }
                            else
                            {
                                // A parameter whose tag is one of the four listed values may sit
                                // beside a menu or beside another listed-tag parameter, but not
                                // beside an unlisted parameter.
                                if (source.IsParameter && new List<string> { "1352", "1188", "1311", "1270" }.Contains(source.ParameterTag.ToString()))
                                {
                                    if (target.IsParameter)
                                    {
                                        if (target.IsParameter && new List<string> { "1352", "1188", "1311", "1270" }.Contains(target.ParameterTag.ToString()))
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            dragDropOptions.DropAction = DropAction.None;
                                            dragDropOptions.UpdateDragVisual();
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        return;   
                                    }
                                }
                                else
                                {
                                    // A menu may sit beside a listed-tag parameter. Otherwise
                                    // source and target must both be parameters or both be menus,
                                    // so a menu beside an unlisted parameter reaches the mismatch
                                    // check and is refused.
                                    if (!source.IsParameter)
                                    {
                                        if (target.IsParameter && new List<string> { "1352", "1188", "1311", "1270" }.Contains(target.ParameterTag.ToString()))
                                        {
                                            return;
                                        }
                                    }

                                    if (source.IsParameter != target.IsParameter)
                                    {
                                       dragDropOptions.DropAction = DropAction.None;
                                       dragDropOptions.UpdateDragVisual();
                                       return;
                                    }
                                    return;
                                }
                            }
                          
                        }
                       else
                        {
                             //drop inside
                            if ((!source.IsParameter) && (target.Children.Count > 0 && target.Children[0].IsParameter))
                            {
                                 // Keeps menus out of a node that already holds parameters. The
                                 // node's contents are judged by its first child only, so an empty
                                 // target never refuses here.
                                 dragDropOptions.DropAction = DropAction.None;
                                 dragDropOptions.UpdateDragVisual();
                                 return;
                            }
                            else
                            {
                                // A listed-tag parameter may go inside an empty node or a node
                                // that holds menus. It is exempt from the Id 10000 check further
                                // down.
                                if (source.IsParameter && new List<string> { "1352", "1188", "1311", "1270" }.Contains(source.ParameterTag.ToString()))
                                {
                                    if (target.Children.Count > 0 && target.Children[0].IsParameter)
                                    {
                                        dragDropOptions.DropAction = DropAction.None;
                                        dragDropOptions.UpdateDragVisual();
                                        return;
                                    }
                                    return;
                                }
                                else
                                {
                                    // Any other parameter can't join a node whose first child is a
                                    // menu.
                                    if ((source.IsParameter ) &&  (target.Children.Count > 0 && !target.Children[0].IsParameter))
                                    {
                                          dragDropOptions.DropAction = DropAction.None;
                                          dragDropOptions.UpdateDragVisual();
                                          return;
                                    }

                                    // Any other parameter also can't go inside a target with Id
                                    // 10000 or more, even when that target is empty.
                                    if (source.IsParameter)
                                    {
                                        if (target.Id >= 10000)
                                        {
                                             dragDropOptions.DropAction = DropAction.None;
                                            dragDropOptions.UpdateDragVisual();
                                            return;
                                        }
                                    }
                                }

                            }

                        }


                    }
                }
            }
        }

        /// <summary>
        /// Cancelling at drag start means items with Id 10000 or more can't be picked up, so
        /// OnDragOver only meets them as targets.
        /// </summary>
        private void OnDragInitialized(object sender, DragInitializeEventArgs e)
        {
            TreeViewDragDropOptions dragDropOptions = DragDropPayloadManager.GetDataFromObject(e.Data, TreeViewDragDropOptions.Key) as TreeViewDragDropOptions;
            if (dragDropOptions != null)
            {
                ISoftMenuNew source = dragDropOptions.DraggedItems.FirstOrDefault() as ISoftMenuNew;
                if (source != null && source.Id >= 10000)
                {
                    dragDropOptions.DropAction = DropAction.None;
                    dragDropOptions.UpdateDragVisual();
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// The outcome is not inspected, so the customization is updated after any completed drag
        /// operation on the tree.
        /// </summary>
        private void OnDragDropCompleted(object sender, DragDropCompletedEventArgs e)
        {
            SaveChangesBackToViewModel();
        }


        /// <summary>
        /// Walks up the visual tree from the clicked element to the nearest RadTreeViewItem, then
        /// selects and focuses it so that later actions apply to that item. Any exception raised
        /// along the way is swallowed, and the selection stays as it was.
        /// </summary>
        private void RadTreeView_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                RadTreeViewItem item = new RadTreeViewItem();
                UIElement parent = VisualTreeHelper.GetParent(e.OriginalSource as UIElement) as UIElement;

                while (parent != null)
                {
                    if (parent is RadTreeViewItem)
                        break;
                    parent = VisualTreeHelper.GetParent(parent) as UIElement;
                }
                item = parent as RadTreeViewItem;
                item.IsSelected = true;
                item.Focus();
            }
            catch { }
        }

        /// <summary>
        /// Reads the same Telerik payload as the tree handlers. A drop without
        /// TreeViewDragDropOptions, or whose first dragged item isn't an ISoftMenuNew, is ignored.
        /// </summary>
        private void Trash_Drop(object sender, System.Windows.DragEventArgs e)
        {
            TreeViewDragDropOptions dragDropOptions = DragDropPayloadManager.GetDataFromObject(e.Data, TreeViewDragDropOptions.Key) as TreeViewDragDropOptions;
            var softMenuDragged = dragDropOptions != null ? dragDropOptions.DraggedItems.FirstOrDefault() as ISoftMenuNew : null;
            if (softMenuDragged != null)
            {
                ApplicationVM appVM = this.DataContext as ApplicationVM;  
                appVM.DeleteSoftMenu(softMenuDragged, false);
            }
        }

        /// <summary>
        /// Sends the rearranged tree back by calling UpdateDriveCustomization on the editor, and
        /// does nothing when DataContext isn't an ApplicationVM.
        /// </summary>
        private void SaveChangesBackToViewModel()
        {
            ApplicationVM appVM = this.DataContext as ApplicationVM;
            if (appVM != null)
            {
                appVM.DriveCustomizationEditor.UpdateDriveCustomization();
            }
        }

        /// <summary>
        /// Sets the editor's IsDirty flag, and is skipped without error when DataContext isn't an
        /// ApplicationVM.
        /// </summary>
        private void SetIsDirty()
        {
            ApplicationVM appVM = this.DataContext as ApplicationVM;
            if (appVM != null)
            {
                appVM.DriveCustomizationEditor.IsDirty = true;
            }
        }

    }
}
