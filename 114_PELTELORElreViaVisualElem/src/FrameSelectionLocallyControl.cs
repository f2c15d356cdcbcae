using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The local page of the frame selection dialog: the frame elements of the visualization in a
	/// list; the chosen one and its index make the selection.
	/// </summary>
	public class FrameSelectionLocallyControl : UserControl
	{
		private ListBox _lbFrames = new ListBox();
		private NumericUpDown _nudIndex = new NumericUpDown();
		private IVisualElem[] _frameElements = new IVisualElem[0];

		public FrameSelectionLocallyControl()
		{
			_nudIndex.Dock = DockStyle.Bottom;
			_nudIndex.Minimum = -1;
			_nudIndex.Maximum = int.MaxValue;
			_lbFrames.Dock = DockStyle.Fill;
			Controls.Add(_lbFrames);
			Controls.Add(_nudIndex);
		}

		/// <summary>
		/// The frame elements offered.
		/// </summary>
		public IVisualElem[] FrameElements
		{
			get { return _frameElements; }
			set
			{
				_frameElements = value ?? new IVisualElem[0];
				_lbFrames.Items.Clear();
				foreach (IVisualElem elem in _frameElements)
					_lbFrames.Items.Add(elem.InstanceName);
			}
		}

		/// <summary>
		/// The chosen frame element and index; an invalid selection when no frame is chosen.
		/// </summary>
		public SelectedFrameInfo Selection
		{
			get
			{
				SelectedFrameInfo selection = new SelectedFrameInfo();
				selection.Invalidate();
				if (_lbFrames.SelectedIndex >= 0)
				{
					selection.FrameElement = _frameElements[_lbFrames.SelectedIndex].Identification;
					selection.SelectedIndex = (int)_nudIndex.Value;
				}
				return selection;
			}
			set
			{
				_lbFrames.SelectedIndex = -1;
				_nudIndex.Value = -1;
				if (value == null)
					return;
				for (int i = 0; i < _frameElements.Length; i++)
					if (_frameElements[i].Identification == value.FrameElement)
						_lbFrames.SelectedIndex = i;
				_nudIndex.Value = value.SelectedIndex;
			}
		}
	}
}
