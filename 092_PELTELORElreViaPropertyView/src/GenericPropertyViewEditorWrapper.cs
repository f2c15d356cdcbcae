#region Using Directives
using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem;
#endregion

namespace PELTELOR.ElreVia.PropertyView
{
	#region GenericPropertyViewEditorWrapper
	/// <summary>
	/// An wrapper for the <see cref="ITreeTableViewEditor"/> for wrapping a <see cref="IPropertyViewEditor"/> object.
	/// </summary>
	public class GenericPropertyViewEditorWrapper : ITreeTableViewEditor2
	{
		#region Construction
		private IPropertyViewEditor _editor;

		/// <summary>
		/// Create a new instance of <see cref="GenericPropertyViewEditorWrapper"/>.
		/// </summary>
		/// <param name="editor"><see cref="IPropertyViewEditor"/> for which this wrapper class is.</param>
		public GenericPropertyViewEditorWrapper(IPropertyViewEditor editor)
		{
			this._editor = editor;
		}
		#endregion

		#region ITreeTableViewEditor Members
		/// <summary>
		/// BeginEdit functions for creating a <see cref="PropertyViewNode"/> before
		/// calling the appropriate IPropertyView editor instance.
		/// </summary>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
            IPropertyViewNodeDescription desc = new PropertyViewNodeDescription(node, nColumnIndex);
			return this._editor.BeginEdit(desc, nColumnIndex, cImmediate, ref bEditComplete);
		}

		/// <summary>
		/// AcceptEdit functions for creating a <see cref="PropertyViewNode"/> before
		/// calling the appropriate IPropertyView editor instance.
		/// </summary>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			// The column is fixed to 1, the value column of PropertyViewModel, whichever column
			// was edited.
			IPropertyViewNodeDescription desc = new PropertyViewNodeDescription(node, 1);
			return this._editor.AcceptEdit(desc, control);
		}

        /// <summary>
        /// Call OneClickEdit() function of this editor instance.
        /// </summary>
        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            IPropertyViewNodeDescription desc = new PropertyViewNodeDescription(node, nColumnIndex);
            return this._editor.OneClickEdit(desc, nColumnIndex);
        }
		#endregion

		#region ITreeTableViewEditor2 Members

		public void SetPositionOffset(long lPositionOffset, Control control)
		{
			// Only editors that implement IPropertyViewEditor2 support offsets; for all others the
			// call is ignored.
			if (this._editor != null &&
				this._editor is IPropertyViewEditor2)
				((IPropertyViewEditor2)this._editor).SetPositionOffset(lPositionOffset, control);
		}

		public long GetPositionOffset(Control control)
		{
			bool hasValue = this._editor != null;
			if(hasValue)
				hasValue = this._editor is IPropertyViewEditor2;
			
			// Editors without offset support report 0.
			return hasValue ? 
				((IPropertyViewEditor2) this._editor).GetPositionOffset(control) :
				0;
		}
		#endregion
	}
	#endregion

	#region GenericPropertyViewEditorWrapperConstantWithOptionalExpression
	/// <summary>
	/// An wrapper for the <see cref="ITreeTableViewEditor"/> for wrapping a <see cref="IPropertyViewEditor"/> object.
	/// Allows IConstantWithOptionalExpression constant to also contain replacement value for rendering.
	/// </summary>
	public class GenericPropertyViewEditorWrapperConstantWithOptionalExpression : ITreeTableViewEditor2
	{
		#region Construction
		private ITreeTableViewEditor _editor;
		private ConstantWithOptionalExpressionType _type;
		private IConstantWithOptionalExpressionFactory _factory;
		private Control _generalControl;
		private Button _button;

		/// <summary>
		/// Create a new instance of <see cref="GenericPropertyViewEditorWrapperConstantWithOptionalExpression"/>.
		/// </summary>
		/// <param name="editor"><see cref="ITreeTableViewEditor"/> for which this wrapper class is.</param>
		/// <param name="type">Type of constant.
		/// <see cref="ConstantWithOptionalExpressionType"/></param>
		public GenericPropertyViewEditorWrapperConstantWithOptionalExpression(ITreeTableViewEditor editor,
			ConstantWithOptionalExpressionType type, IConstantWithOptionalExpressionFactory factory)
		{
			this._editor = editor;
			this._type = type;
			this._factory = factory;
		}
		#endregion

		#region ITreeTableViewEditor Members

		/// <summary>
		/// BeginEdit functions for creating a <see cref="PropertyViewNode"/> before
		/// calling the appropriate IPropertyView editor instance.
		/// Also retrieves the replacement values.
		/// Checks whether the value to be edited is of type <see cref="IConstantWithOptionalExpression"/>.
		/// If yes: Expression can be edited as well as constant
		/// If no: Only constant value can be edited
		/// </summary>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			// A panel holds the inner editor and, for plain constants, an expression button. Its
			// Tag carries the value that AcceptEdit reads.
			Panel panel = new Panel();
			panel.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.All);
			// Read before the replacement values are set, so this is the raw cell value.
			object value = node.CellValues[nColumnIndex];
			
			node.CellValues.ReplacementValues = Utilities.GetReplacementValues(node, this._type);
			Control editedControl = this._editor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
			// The replacement values are cleared once the inner editor has been created, as in the
			// renderer wrapper.
			node.CellValues.ReplacementValues = null;

			Size size = panel.Bounds.Size;

			this._button = null;
			// The button appears only when the value has no expression yet. Clicking it turns the
			// value into a constant with an empty expression.
			if(!(value is IConstantWithOptionalExpression))
			{
				this._button = new Button();
				this._button.Tag = value;
				this._button.FlatStyle = FlatStyle.Standard;
				this._button.Image = APEnvironment.Engine.ResourceManager.GetBitmap(this.GetType(), "PELTELOR.ElreVia.PropertyView.Resources.VarSmall.ico");
				// The button is 24 pixels wide and the editor gets the rest: for a 150 pixel cell
				// the editor is 126 wide and the button starts at x = 126.
				this._button.Size = new Size(24, size.Height);
				size.Width = size.Width - this._button.Size.Width;
				this._button.Location = new Point(size.Width, 0);
				this._button.Font = ((Control)node.View).Font;
				this._button.Click += new EventHandler(OnButtonClickExpression);
			}

			editedControl.Bounds = new Rectangle(0, 0, size.Width, size.Height);
			panel.Controls.Add(editedControl);
			
			if (this._button != null)
				panel.Controls.Add(this._button);
			panel.Tag = value;

			return panel;
		}

		/// <summary>
		/// Change value edit area, so that constant as well as expression can be edited.
		/// Called by click on the button.
		/// </summary>
		internal void OnButtonClickExpression(object sender, EventArgs e)
		{
			Control button = sender as Control;
			if (button == null) return;
			// A new object is created first and is replaced when the tag already holds a constant
			// with an expression.
			IConstantWithOptionalExpression c = this._factory.CreateConstantWithOptionalExpression();
			object tag = button.Tag;
			if (tag is IConstantWithOptionalExpression)
			{
				c = (IConstantWithOptionalExpression)tag;
			}
			else
			{
				c.Constant = tag;
			}
			// Any existing expression is reset to empty.
			c.Expression = string.Empty;
			button.Tag = c;
			// The panel Tag is updated so that AcceptEdit returns a constant with an expression.
			button.Parent.Tag = c;

			// Set the focus to the parent's control if possible.
			if (button.Parent.Parent != null)
			{
				button.Parent.Parent.Focus();
			}
		}

		/// <summary>
		/// AcceptEdit functions for creating a <see cref="PropertyViewNode"/> before
		/// calling the appropriate IPropertyView editor instance.
		/// </summary>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			// Finds the inner editor control again from the panel's children, since the panel may
			// come from an earlier BeginEdit call.
			foreach(Control ctrl in control.Controls)
			{
				if(ctrl is Button)
					this._button = ctrl as Button;
				else
					this._generalControl = ctrl;
			}

			if(control.Tag is IConstantWithOptionalExpression)
			{
				IConstantWithOptionalExpression cwoe = control.Tag as IConstantWithOptionalExpression;
				// Works on a clone so the object in the Tag is left unchanged; only the constant
				// is taken from the inner editor, and the expression is kept.
				IConstantWithOptionalExpression c = (IConstantWithOptionalExpression)((ICloneable)cwoe).Clone();
				c.Constant = this._editor.AcceptEdit(node, this._generalControl);
				return c;
			}
			return this._editor.AcceptEdit(node, this._generalControl);
		}

		/// <summary>
		/// Call OneClickEdit() function of this editor instance.
		/// </summary>
		public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
            // One-click editing is always off for this wrapper.
            return false;
		}
		#endregion

		#region ITreeTableViewEditor2 Members

		public void SetPositionOffset(long lPositionOffset, Control control)
		{
		}

		public long GetPositionOffset(Control control)
		{
			return 0;
		}
		#endregion
	}
	#endregion
}
