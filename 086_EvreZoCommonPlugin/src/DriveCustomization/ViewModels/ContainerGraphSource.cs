/*
 * Keeps a Telerik diagram graph source for one macro in step with the editor's flat DiagramItems
 * list. The constructor first rebuilds node proxies and links from the stored items, then
 * subscribes to changes in InternalItems and InternalLinks. From then on, adding a node or link
 * creates a matching stored item, and removing one deletes the stored item with the same Guid.
 * Property changes on node proxies are copied back onto the stored item found by Guid, so Guid is
 * the key that ties each proxy to its stored counterpart. Dispose unhooks every handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Media3D;
using EvreZo.Common.Plugin.DriveCustomization.Models;
using EvreZo.Common.SoftParameters;
using Telerik.Windows.Controls.Diagrams.Extensions.ViewModels;
using Telerik.Windows.Diagrams.Core;
using Link = EvreZo.Common.Plugin.DriveCustomization.ViewModels.Link;

namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
    public class ContainerGraphSource : ObservableGraphSourceBase<IDiagramItemProxy, LinkViewModelBase<DiagramItemBaseProxy>>
    {
        /// <summary>
        /// Owner of the flat DiagramItems list that this source mirrors; every stored item is
        /// looked up there by Guid. Dispose sets it to null.
        /// </summary>
        private DriveCustomizationEditor driveCustomizationEditor;
        /// <summary>
        /// Only stored items with this macro id become nodes, and every node or link created here
        /// is stamped with it.
        /// </summary>
        private ushort macroId;

        #region Constructors and Destructors

        public ContainerGraphSource(DriveCustomizationEditor driveCustomizationEditor, ushort macroId)
        {
            this.driveCustomizationEditor = driveCustomizationEditor;
            this.macroId = macroId;
            // Populate runs before the collection handlers are attached, so the nodes and links
            // rebuilt from stored items are not written back as new stored items.
            Populate();
            InternalItems.CollectionChanged += InternalItems_CollectionChanged;
            InternalLinks.CollectionChanged += InternalLinks_CollectionChanged;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Stamps the node with this source's macro id and subscribes to its property changes
        /// before handing it to the base. The stored item created by the InternalItems handler then
        /// carries this macro, and later edits are copied back.
        /// </summary>
        public override void AddNode(IDiagramItemProxy node)
        {
            node.MacroId = macroId;
            node.PropertyChanged += item_PropertyChanged;
            base.AddNode(node);
        }

        public override ILink CreateLink(object source, object target)
        {
            // A new link gets a fresh Guid, left-to-right type and this macro's id; source and
            // target must be DiagramItemBaseProxy instances or the cast throws.
            var link = new Link((DiagramItemBaseProxy)source, (DiagramItemBaseProxy)target) { Guid = Guid.NewGuid(), Type = LinkType.LeftToRight, MacroId = macroId };
            return link;
        }

        #endregion
        
        #region Eventhandling

        /// <summary>
        /// Mirrors link additions and removals into the editor's list. Only Add and Remove actions
        /// are acted on, and any exception ends handling of the event without being reported.
        /// </summary>
        private void InternalLinks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        var nItems = e.NewItems;
                        foreach (var newItem in nItems)
                        {
                            if (newItem is Link)
                            {
                                //Add link here
                                var link = (Link)newItem;
                                var iSaveItem = new ConnectionDiagramItem();
                                iSaveItem.Name = link.Name;
                                iSaveItem.Guid = link.Guid;
                                // The stored connection keeps only the Guids of its two end nodes;
                                // Populate later resolves them back to nodes with GetNodeByGuid.
                                iSaveItem.SourceGuid = ((IDiagramItemProxy)link.Source).Guid;
                                iSaveItem.SinkGuid = ((IDiagramItemProxy)link.Target).Guid;
                                iSaveItem.MacroId = link.MacroId;

                                driveCustomizationEditor.DiagramItems.Add(iSaveItem);
                            }
                        }

                        break;
                    case NotifyCollectionChangedAction.Remove:
                        var oItems = e.OldItems;
                        if (oItems != null)
                        {
                            foreach (var item in oItems)
                            {
                                if (item is Link)
                                {
                                    // The stored connection is found by the link's Guid; if none
                                    // matches, nothing is removed.
                                    var iSaveItem =
                                        driveCustomizationEditor.DiagramItems.Where(d => d.Guid == ((Link)item).Guid)
                                            .FirstOrDefault();

                                    if (iSaveItem != null)
                                    {
                                        if (driveCustomizationEditor.DiagramItems.Contains(iSaveItem))
                                        {
                                            driveCustomizationEditor.DiagramItems.Remove(iSaveItem);
                                        }
                                    }
                                }
                            }
                        }

                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Mirrors node additions and removals into the editor's list using the matching stored
        /// item type; a node of any other proxy type gets no stored item.
        /// </summary>
        private void InternalItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        var nItems = e.NewItems;
                        foreach (var nItem in nItems)
                        {
                            IDiagramItemProxy node = (IDiagramItemProxy)nItem;
                            // The list check must come before the picture check.
                            // ParameterListDiagramItemProxy derives from PictureDiagramItemProxy,
                            // so it also satisfies IPictureDiagramItemProxy and would otherwise be
                            // stored as a picture.
                            if (node is IParameterListDiagramItemProxy)
                            {
                                var dItem = new ParameterListDiagramItem(node as IParameterListDiagramItemProxy);
                                // The stored item is also subscribed to item_PropertyChanged,
                                // which acts only when the sender is an IDiagramItemProxy.
                                dItem.PropertyChanged += item_PropertyChanged;
                                driveCustomizationEditor.DiagramItems.Add(dItem);
                            }
                            else if (node is IParameterDiagramItemProxy)
                            {
                                var dItem = new ParameterDiagramItem(node as IParameterDiagramItemProxy);
                                dItem.PropertyChanged += item_PropertyChanged;
                                driveCustomizationEditor.DiagramItems.Add(dItem);
                            }
                            else if (node is ICommentDiagramItemProxy)
                            {
                                var dItem = new CommentDiagramItem(node as ICommentDiagramItemProxy);
                                dItem.PropertyChanged += item_PropertyChanged;
                                driveCustomizationEditor.DiagramItems.Add(dItem);
                            }
                            else if (node is ITerminalDiagramItemProxy)
                            {
                                var dItem = new TerminalDiagramItem(node as ITerminalDiagramItemProxy);
                                dItem.PropertyChanged += item_PropertyChanged;
                                driveCustomizationEditor.DiagramItems.Add(dItem);
                            }
                            else if (node is IPictureDiagramItemProxy)
                            {
                                var dItem = new PictureDiagramItem(node as IPictureDiagramItemProxy);
                                dItem.PropertyChanged += item_PropertyChanged;
                                driveCustomizationEditor.DiagramItems.Add(dItem);
                            }
                        }

                        break;
                    case NotifyCollectionChangedAction.Remove:
                        var oItems = e.OldItems;
                        if (oItems != null)
                        {
                            foreach (IDiagramItemProxy item in oItems)
                            {
                                // Unhooks the node first, so later edits to a removed proxy no
                                // longer reach the stored list.
                                item.PropertyChanged -= item_PropertyChanged;
                                var iSaveItem =
                                    driveCustomizationEditor.DiagramItems.Where(d => d.Guid == item.Guid)
                                        .FirstOrDefault();

                                if (iSaveItem != null)
                                {
                                    if (driveCustomizationEditor.DiagramItems.Contains(iSaveItem))
                                    {
                                        driveCustomizationEditor.DiagramItems.Remove(iSaveItem);
                                    }
                                }
                            }
                        }

                        break;
                }
            }
            catch { }
        }
        /// <summary>
        /// Builds the graph in two passes, nodes first and then links, because a link needs both
        /// end nodes to already be in Items for GetNodeByGuid to find them.
        /// </summary>
        private void Populate()
        {

            foreach (var iitem in driveCustomizationEditor.DiagramItems)
            {
                IDiagramItemProxy dItem = null;
                // Stored items of other macros are skipped. For each matching type a proxy is
                // created and given its type-specific data, such as the comment text or terminal
                // function.
                if (iitem.MacroId == macroId)
                {
                    if (iitem is ParameterListDiagramItem)
                    {
                        dItem = new ParameterListDiagramItemProxy();
                        (dItem as IParameterListDiagramItemProxy).Image = iitem.Image;
                        (dItem as IParameterListDiagramItemProxy).ParentMenuId = (iitem as ParameterListDiagramItem).ParentMenuId;
                        (dItem as IParameterListDiagramItemProxy).ParameterChildren = (iitem as ParameterListDiagramItem).ParameterChildren;
                    }
                    if (iitem is ParameterDiagramItem)
                    {
                        dItem = new ParameterDiagramItemProxy();
                        (dItem as ParameterDiagramItemProxy).Parameter = (iitem as ParameterDiagramItem).Parameter;

                    }

                    if (iitem is PictureDiagramItem)
                    {
                        dItem = new PictureDiagramItemProxy();
                        (dItem as IPictureDiagramItemProxy).Image = iitem.Image;

                    }
                    if (iitem is CommentDiagramItem)
                    {
                        dItem = new CommentDiagramItemProxy();
                        (dItem as ICommentDiagramItemProxy).Comment = (iitem as CommentDiagramItem).Comment;

                    }
                    if (iitem is TerminalDiagramItem)
                    {
                        dItem = new TerminalDiagramItemProxy();
                        (dItem as ITerminalDiagramItemProxy).TerminalFunction = (iitem as TerminalDiagramItem).TerminalFunction;

                    }

                    // A stored item of no known node type leaves dItem null and is not added.
                    if (dItem != null)
                    {
                        dItem.Name = iitem.Name;
                        dItem.Guid = iitem.Guid;
                        dItem.MacroId = iitem.MacroId;
                        // Coordinates are truncated to whole numbers, so a stored X of 12.7
                        // becomes 12.
                        dItem.Position = new Point((int)iitem.X, (int)iitem.Y);
                        dItem.RotationAngle = ((IDiagramItem1)iitem).RotationAngle;
                        dItem.Opacity = ((IDiagramItem1)iitem).Opacity;
                        dItem.Height = iitem.Height;
                        dItem.Width = iitem.Width;
                        dItem.ZIndex = iitem.ZIndex;
                        dItem.HasBorder = iitem.HasBorder;
                        AddNode(dItem);
                    }
                }
            }

            // This pass does not filter by macro id. A connection becomes a link only when both
            // end Guids resolve to nodes in this source, so connections of other macros, or with a
            // missing end, are skipped.
            foreach (var dItem in driveCustomizationEditor.DiagramItems)
            {
                if (dItem is IConnectionDiagramItem)
                {
                    var sGuid = (dItem as IConnectionDiagramItem).SourceGuid;
                    var sinkGuid = (dItem as IConnectionDiagramItem).SinkGuid;
                    DiagramItemBaseProxy source = (DiagramItemBaseProxy)GetNodeByGuid(sGuid);
                    DiagramItemBaseProxy sink = (DiagramItemBaseProxy)GetNodeByGuid(sinkGuid);
                    if (source != null && sink != null)
                    {
                        Link link = new Link(source, sink) { Guid = dItem.Guid, Type = LinkType.LeftToRight, MacroId = dItem.MacroId, Name = dItem.Name };

                        AddLink(link);
                    }
                }

            }
        }


        /// <summary>
        /// Copies name, geometry, opacity, z-order and border from a proxy onto the stored item
        /// with the same Guid. It also copies the comment, image or terminal function, depending on
        /// the proxy's type.
        /// </summary>
        void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IDiagramItemProxy item = sender as IDiagramItemProxy;
            if (item != null)
            {
                var iItem = driveCustomizationEditor.DiagramItems.Where(d => d.Guid == item.Guid).FirstOrDefault() as IDiagramItem1;
                if (iItem != null)
                {
                    iItem.Name = item.Name;
                    iItem.X = item.Position.X;
                    iItem.Y = item.Position.Y;
                    iItem.RotationAngle = item.RotationAngle;
                    iItem.Opacity = item.Opacity;
                    iItem.Width = item.Width;
                    iItem.Height = item.Height;
                    iItem.ZIndex = item.ZIndex;
                    iItem.HasBorder = item.HasBorder;
                }
                if (sender is ICommentDiagramItemProxy)
                {
                    if (iItem is ICommentDiagramItem)
                    {
                        (iItem as ICommentDiagramItem).Comment = (sender as ICommentDiagramItemProxy).Comment;
                    }
                }
                if (sender is IPictureDiagramItemProxy)
                {
                    iItem.Image = (sender as IPictureDiagramItemProxy).Image;
                }
                // A ParameterListDiagramItemProxy also passes the picture check above, so its
                // image is assigned twice.
                if (sender is IParameterListDiagramItemProxy)
                {
                    iItem.Image = (sender as IParameterListDiagramItemProxy).Image;
                }

                if (sender is ITerminalDiagramItemProxy)
                {
                    ((ITerminalDiagramItem)iItem).TerminalFunction = (sender as ITerminalDiagramItemProxy).TerminalFunction;
                }

            }
        }

        #endregion

        /// <summary>
        /// Linear search of Items that returns the first node with the given Guid, skipping null
        /// entries, and returns null when nothing matches.
        /// </summary>
        public IDiagramItemProxy GetNodeByGuid(Guid guid)
        {
            foreach (var item in Items)
            {
                if (item != null)
                {
                    if (item.Guid == guid)
                    {
                        return item;
                    }
                }
            }

            return null;
        }
        #region IDisposable override

        /// <summary>
        /// Detaches from the editor and unhooks both collection handlers and every node's property
        /// handler before the base disposal, so a disposed source no longer writes into the
        /// editor's list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            driveCustomizationEditor = null;
            InternalItems.CollectionChanged -= InternalItems_CollectionChanged;
            InternalLinks.CollectionChanged -= InternalLinks_CollectionChanged;
            foreach (var item in InternalItems)
            {
                item.PropertyChanged -= item_PropertyChanged;
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
