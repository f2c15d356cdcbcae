namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    using System;
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// Shared contract for everything placed on the drive diagram. Guid identifies the item;
    /// ToolBoxItemGuid points back to the toolbox entry it was created from. Position, Width,
    /// Height, RotationAngle and ZIndex fix its placement, with Position as a WPF point in double
    /// coordinates. INotifyPropertyChanged is part of the contract, so setters must raise it for
    /// editor bindings to stay current.
    /// </summary>
    public interface IDiagramItemProxy : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets the macro identifier.
        /// </summary>
        /// <value>
        /// The macro identifier.
        /// </value>
        int MacroId { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        double Width { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        double Height { get; set; }

        /// <summary>
        /// Gets or sets the opacity.
        /// </summary>
        /// <value>
        /// The opacity.
        /// </value>
        double Opacity { get; set; }

        /// <summary>
        /// Gets or sets the rotation angle.
        /// </summary>
        /// <value>
        /// The rotation angle.
        /// </value>
        double RotationAngle { get; set; }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        Point Position { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has border.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has border; otherwise, <c>false</c>.
        /// </value>
        bool HasBorder { get; set; }

        /// <summary>
        /// Gets or sets the tool box item unique identifier.
        /// </summary>
        /// <value>
        /// The tool box item unique identifier.
        /// </value>
        Guid ToolBoxItemGuid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets the z index.
        /// </summary>
        /// <value>
        /// The z index.
        /// </value>
        int ZIndex { get; set; }
    }
}
