/*
 * Wraps a ColorPicker and re-raises its color changes as SelectedColorChanged with this control as
 * sender, keeping subscribers in a weak multicast delegate. SelectedColor and SetSelectedColor
 * read and write the picker's color directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace.Configuration.Common
{
	public partial class ColorSelectionControl : UserControl
	{
		private IWin32Window _owningWindow;
		private WeakMulticastDelegate _ehSelectedColorChanged;

		public ColorSelectionControl()
		{
			InitializeComponent();
		}

		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		public IWin32Window OwningWindow
		{
			set { _owningWindow = value; }
		}

		public Color SelectedColor
		{
			get { return _colorPicker.Color; }
		}
		public void SetSelectedColor(Color color)
		{
			_colorPicker.Color = color;
		}

		public event EventHandler SelectedColorChanged
		{
			add { _ehSelectedColorChanged = WeakMulticastDelegate.CombineUnique(_ehSelectedColorChanged, value); }
			remove { _ehSelectedColorChanged = WeakMulticastDelegate.Remove(_ehSelectedColorChanged, value); }
		}

		private void _colorPickerSelectedColorChanged(object sender, EventArgs e)
		{
			// Nothing is raised when no handler is registered; the arguments are always this
			// control and EventArgs.Empty, not the picker's.
			if (_ehSelectedColorChanged != null)
				_ehSelectedColorChanged.Invoke(new object[] { this, EventArgs.Empty });
		}
	}
}
