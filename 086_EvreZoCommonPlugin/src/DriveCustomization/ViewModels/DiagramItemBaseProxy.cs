/*
 * A diagram node view model built on the Telerik NodeViewModelBase that adds identity, a name,
 * border, opacity and stacking order to a node. The notifying setters raise a change event under
 * the property's own name so bound views refresh. The explicit IDiagramItemProxy members pass
 * size, rotation, position and selection straight through to the inherited node members, so code
 * using the interface sees the same values the diagram shows.
 */
using EvreZo.Common.Plugin.DriveCustomization.Models;
using System;
using System.Windows;
using Telerik.Windows.Controls.Diagrams.Extensions.ViewModels;

/// <summary>
/// Inherited from NodeVeiwModelBase because the only things that live in this namespace are template items
/// which are all things that are made to look like functions in some way. 
/// </summary>
namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
    public class DiagramItemBaseProxy : NodeViewModelBase, IDiagramItemProxy
    {
        public DiagramItemBaseProxy() : base()
        {

        }

        public Guid Guid
        {
            get { return this.guid; }
            set
            {
                this.guid = value;
                // The event is raised on every set, even when the new value equals the old one.
                this.OnPropertyChanged("Guid");
            }
        }

        public bool HasBorder
        {
            get { return this.hasBorder; }
            set
            {
                this.hasBorder = value;
                this.OnPropertyChanged("HasBorder");
            }
        }
        /// <summary>
        /// Plain auto-property with no change event, so a binding will not see later changes to it.
        /// </summary>
        public int MacroId { get; set; }
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }
        public double Opacity
        {
            get { return this.opacity; }
            set
            {
                this.opacity = value;
                this.OnPropertyChanged("Opacity");
            }
        }
        public Guid ToolBoxItemGuid { get; set; }
        public int ZIndex
        {
            get { return this.zIndex; }
            set
            {
                this.zIndex = value;
                this.OnPropertyChanged("ZIndex");
            }
        }

        double IDiagramItemProxy.Width { get => Width; set => Width = value; }
        double IDiagramItemProxy.Height { get => Height; set => Height = value; }
        double IDiagramItemProxy.RotationAngle { get => RotationAngle; set => RotationAngle = value; }
        Point IDiagramItemProxy.Position { get => Position; set => Position = value; }
        bool IDiagramItemProxy.IsSelected { get => IsSelected; set => IsSelected = value; }

        private System.Guid guid;
        /// <summary>
        /// With these defaults a new item starts with a border and fully opaque.
        /// </summary>
        private bool hasBorder = true;
        private string name;
        private double opacity = 1.0;
        private int zIndex;
    }
}
