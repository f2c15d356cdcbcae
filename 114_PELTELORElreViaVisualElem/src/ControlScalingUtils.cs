/*
 * Tracks a control's size plus a margin on every side, and recomputes the scaled size whenever a
 * scaling factor or a new initial size is supplied.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
	internal class ControlScalingUtils
	{
        #region private fields

        private Size _initialSize;        
		private Size _resultingSize;
        private Size _margin;
        private SizeF _factor;

        #endregion

        #region constructors

        internal ControlScalingUtils(Control control) : this(control, 0) 
		{
		}

		internal ControlScalingUtils(Control control, int margin)
		{
			Debug.Assert(control != null, "control != null");
			// The margin is doubled because it applies on both sides: margin 3 on a 100x50 control
			// gives an initial size of 106x56.
			_margin = new Size(2 * margin, 2 * margin);
			_resultingSize = _initialSize = control.Size + _margin;
		}
		
		#endregion

		#region public methods

		internal Size InitialSize
		{
			get { return _initialSize; }
		}

		internal Size ResultingSize
		{
			get { return _resultingSize; }
		}

        internal Size ResultingSizeWithoutMargin
        {
            get { return _resultingSize - _margin; }
        }

        internal Point MarginAsLocation
        {
            // Halving the doubled margin gives the margin on one side, such as (3, 3), for use as
            // an offset.
            get { return new Point(_margin.Width / 2, _margin.Height / 2); }
        }

        internal void NotifyScaling(SizeF factor)
        {
            _factor = factor;
            // Scales the size that includes the margin and rounds each axis: factor 1.5 turns
            // 106x56 into 159x84.
            _resultingSize.Width =  (int)Math.Round(_initialSize.Width * factor.Width);
            _resultingSize.Height = (int)Math.Round(_initialSize.Height * factor.Height);
        }

        internal void UpdateInitialSize(Size newInitialSize)
        {
            // Reuses the last factor from NotifyScaling, which is (0, 0) until that method is
            // first called, so the resulting size is 0x0 until then; no margin is added to the new
            // size.
            _initialSize = newInitialSize;
            _resultingSize.Width = (int)Math.Round(_initialSize.Width * _factor.Width);
            _resultingSize.Height = (int)Math.Round(_initialSize.Height * _factor.Height);
        }

		#endregion
	}
}
