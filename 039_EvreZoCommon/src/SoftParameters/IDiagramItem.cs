/*
 * Describes a diagram item's identity, position, size, z-order, image and selection state.
 * IDiagramItem1 adds a Point position, a rotation angle and opacity.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface IDiagramItem : INotifyPropertyChanged, IHasMacroId
	{
		#region Public Properties


		Guid Guid { get; set; }
		string Name { get; set; }
		double X { get; set; }
		double Y { get; set; }
		double ActualWidth { get; set; }
		double ActualHeight { get; set; }
		double MinWidth { get; set; }
		double MinHeight { get; set; }
		double Width { get; set; }
		double Height { get; set; }
		int ZIndex { get; set; }
		byte[] Image { get; set; }
		/// <summary>
		/// The image is held both as raw bytes and as a System.Drawing Bitmap, and nothing in the
		/// type keeps the two in step.
		/// </summary>
		Bitmap BitmapImage { get; set; }
		bool HasBorder { get; set; }
		Guid ToolBoxItemGuid { get; set; }
		bool IsSelected { get; set; }

		#endregion Public Properties
	}

    [ReleasedInterface]
    public interface IDiagramItem1 : INotifyPropertyChanged, IDiagramItem, IHasMacroId
    {
        /// <summary>
        /// Point is fully qualified because both System.Drawing and System.Windows are imported
        /// here, and each defines a Point type.
        /// </summary>
        System.Windows.Point Position { get; set; }

        double RotationAngle { get; set; }

        double Opacity { get; set; }
    }
}
