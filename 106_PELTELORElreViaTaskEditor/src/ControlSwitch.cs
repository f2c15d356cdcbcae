/*
 * Keeps a set of registered controls of which only a chosen subset is active, while the rest are
 * either greyed out or hidden depending on HideDisabled. Enable replaces the active subset, and
 * setting HideDisabled reapplies every registered control's state in the new mode.
 */
using System.Collections;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TaskEditor
{
	internal class ControlSwitch
	{
		private bool _hideDisabled;
		private ArrayList _controls = new ArrayList();
    	private ArrayList _enabledControls = new ArrayList();

		public void AddControl(Control control)
		{
			// A newly added control starts disabled, whatever the current active subset is, until
			// the next Enable call or HideDisabled assignment.
			DisableControl(control);
			_controls.Add(control);
		}

		public void RemoveControl(Control control)
		{
			_controls.Remove(control);
		}

		public void Enable(Control control)
		{
			if (control == null)
			{
				// A null control is treated as an empty set, so every currently active control
				// gets disabled.
				Enable(new Control[0]);
			}
			else
			{
				Enable(new Control[]{control});
			}
		}

		public void Enable(Control[] controls)
		{
			// Only controls that were active before and are missing from the new array get
			// disabled; controls that were never enabled are left alone.
			foreach (Control control in _enabledControls)
			{
				if (System.Array.IndexOf(controls, control) < 0)
				{
					DisableControl(control);
				}
			}
			foreach (Control control in controls)
			{
				EnableControl(control);
			}
			_enabledControls.Clear();
			_enabledControls.AddRange(controls);
		}

		public bool HideDisabled 
		{
			get
			{
				return _hideDisabled; 
			}
			set
			{
				_hideDisabled = value;
				foreach (Control control in _controls)
				{
					if (!this._enabledControls.Contains(control))
					{
						DisableControl(control);
					}
					else
					{
						EnableControl(control);
					}
				}
			}
		}

		/// <summary>
		/// Disabling shows the control and showing enables it, so HideDisabled can switch modes by
		/// reapplying each control's state; a hidden control keeps its Enabled value.
		/// </summary>
		protected void DisableControl(Control control)
		{
			if (_hideDisabled)
			{
				control.Hide();
			}
			else
			{
				control.Enabled = false;
				control.Show();
			}
		}

		protected void EnableControl(Control control)
		{
			if (_hideDisabled)
			{
				control.Show();
			}
			control.Enabled = true;
		}

	}
}
