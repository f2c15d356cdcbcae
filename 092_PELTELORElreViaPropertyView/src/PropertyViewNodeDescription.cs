#region Using Directives
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
#endregion

namespace PELTELOR.ElreVia.PropertyView
{
	#region PropertyViewNodeDescription
	/// <summary>
	/// Describes a <see cref="TreeTableViewNode"/>.
	/// </summary>
	public class PropertyViewNodeDescription : IPropertyViewNodeDescription2
	{
		#region Constructors
		/// <summary>
		/// Create a new instance of a <see cref="PropertyViewNodeDescription"/> object.
		/// </summary>
		/// <param name="node">Node to describe.</param>
		/// <param name="nColumnIndex">Describes the cell to describe.</param>
		/// <exception cref="ArgumentNullException">node is null.</exception>
		/// <exception cref="ArgumentException">node is currently not assigned with a view.</exception>
		public PropertyViewNodeDescription(TreeTableViewNode node, int nColumnIndex)
		{
			if(node == null)
				throw new ArgumentNullException("node");

            TreeTableView view = node.View;
			if(view == null)
				throw new ArgumentException("The node is not associated with a view.");

            // A snapshot of the cell value; later edits to the node do not change it.
            this._value = node.CellValues[nColumnIndex];
			// Covers the whole cell, including any check box area.
			this._bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.All);
            this._font = view.Font;
            this._backColor = view.BackColor;
            this._foreColor = view.ForeColor;
            // nColumnIndex must be a valid column index for both the cell values and the view
            // columns.
            this._alignment = view.Columns[nColumnIndex].TextAlign;
			this._viewBounds = view.Bounds;
		}

		/// <summary>
		/// Create a new instance of a <see cref="PropertyViewNodeDescription"/> object.
		/// </summary>
		/// <param name="node">Node to describe.</param>
		/// <param name="nColumnIndex">Describes the cell to describe.</param>
		/// <param name="bounds">Edit bounds.</param>
		/// <exception cref="ArgumentNullException">node is null.</exception>
		/// <exception cref="ArgumentException">node is currently not assigned with a view.</exception>
		public PropertyViewNodeDescription(TreeTableViewNode node, int nColumnIndex, Rectangle bounds)
		{
			if(node == null)
				throw new ArgumentNullException("node");

            TreeTableView view = node.View;
			if(view == null)
				throw new ArgumentException("The node is not associated with a view.");

            this._value = node.CellValues[nColumnIndex];
			// The caller chooses the bounds, which lets the editable area leave out the check box.
			this._bounds = bounds;
            this._font = view.Font;
            this._backColor = view.BackColor;
            this._foreColor = view.ForeColor;
            this._alignment = view.Columns[nColumnIndex].TextAlign;
            this._viewBounds = view.Bounds;
		}

        /// <summary>
        /// Create a new instance of a <see cref="PropertyViewNodeDescription"/> object.
        /// </summary>
        /// <param name="node">Node to describe.</param>
        /// <exception cref="ArgumentNullException">node is null.</exception>
        /// <exception cref="ArgumentException">node is currently not assigned with a view.</exception>
		public PropertyViewNodeDescription(TreeTableViewNode node)
        {
			if(node == null)
				throw new ArgumentNullException("node");

            TreeTableView view = node.View;
			if(view == null)
				throw new ArgumentException("The node is not associated with a view.");

			// Describes the node as a whole, not a cell: there is no value, the bounds are empty
			// and the alignment is fixed to center.
			this._value = null;
			this._bounds = Rectangle.Empty;
            this._font = view.Font;
            this._backColor = view.BackColor;
            this._foreColor = view.ForeColor;
            // ViewBounds is not set here and stays Rectangle.Empty.
            this._alignment = HorizontalAlignment.Center;
        }
        #endregion

        #region Properties
        private object _value;
        /// <summary>
        /// A copy of the value. Changing this value does not change the node's value.
        /// </summary>
        public object Value
        {
            set
            {
                this._value = value;
            }

            get
            {
                return this._value;
            }
        }

		private Rectangle _bounds;
		/// <summary>
		/// Bounds of edit control.
		/// </summary>
		public Rectangle Bounds
		{
			get
			{
				return this._bounds;
			}
		}

		private Font _font;
		/// <summary>
		/// Font of edit control.
		/// </summary>
		public Font Font
		{
			get
			{
				return this._font;
			}
		}

		private Color _backColor;
		/// <summary>
		/// Background color of edit control.
		/// </summary>
		public Color BackColor
		{
			get
			{
				return this._backColor;
			}
		}

		private Color _foreColor;
		/// <summary>
		/// Foreground color of edit control.
		/// </summary>
		public Color ForeColor
		{
			get
			{
				return this._foreColor;
			}
		}

		private HorizontalAlignment _alignment;
		/// <summary>
		/// Text aligment of edit control.
		/// </summary>
		public HorizontalAlignment Alignment
		{
			get
			{
				return this._alignment;
			}
		}

		private Rectangle _viewBounds;
		/// <summary>
		/// The total visible area it may use.
		/// </summary>
		public Rectangle ViewBounds
		{
			get
			{
				return this._viewBounds;
			}
		}
		#endregion
	}
	#endregion
}
