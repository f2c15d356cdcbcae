using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The global page of the frame selection dialog: the frame selection is assigned directly, or
	/// from an expression with an index expression.
	/// </summary>
	public class FrameSelectionGloballyControl : UserControl
	{
		private RadioButton _rbDirectly = new RadioButton();
		private RadioButton _rbExpression = new RadioButton();
		private TextBox _tbDirectly = new TextBox();
		private TextBox _tbExpression = new TextBox();
		private TextBox _tbIndex = new TextBox();
		private int _nProjectHandle = -1;

		public FrameSelectionGloballyControl()
		{
			_rbDirectly.Text = "Directly";
			_rbExpression.Text = "Expression";
			_rbDirectly.Checked = true;
			Control[] controls = { _tbIndex, _tbExpression, _rbExpression, _tbDirectly, _rbDirectly };
			foreach (Control c in controls)
			{
				c.Dock = DockStyle.Top;
				Controls.Add(c);
			}
		}

		/// <summary>
		/// The object whose visualization is configured.
		/// </summary>
		public Guid CallingObject { get; set; }

		public AssignType AssignType
		{
			get { return _rbExpression.Checked ? AssignType.Expression : AssignType.Directly; }
			set
			{
				_rbExpression.Checked = value == AssignType.Expression;
				_rbDirectly.Checked = value != AssignType.Expression;
			}
		}

		public string AssignDirectlyValue
		{
			get { return _tbDirectly.Text; }
			set { _tbDirectly.Text = value ?? string.Empty; }
		}

		public string AssignExpressionValue
		{
			get { return _tbExpression.Text; }
			set { _tbExpression.Text = value ?? string.Empty; }
		}

		public string AssignIndexValue
		{
			get { return _tbIndex.Text; }
			set { _tbIndex.Text = value ?? string.Empty; }
		}

		/// <summary>
		/// Remembers the project whose variables the expression fields offer.
		/// </summary>
		public void InitializeIntellisense(int nProjectHandle, Guid gdOwningObj)
		{
			_nProjectHandle = nProjectHandle;
			CallingObject = gdOwningObj;
		}
	}
}
