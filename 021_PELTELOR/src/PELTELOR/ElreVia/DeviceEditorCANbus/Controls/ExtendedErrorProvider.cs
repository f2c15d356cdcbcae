/*
 * Shows validation errors and warnings on the same controls through two providers: the base
 * ErrorProvider for errors and an inner provider with the warning icon for warnings.
 * _aErrorControls and _htWarnings track which controls have each kind, and SetWarning only puts a
 * warning on screen while the control has no error. When SetError clears an error, any stored
 * warning is shown again. After each SetError, the associated control is enabled only while no
 * visible control has an error.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
	public class ExtendedErrorProvider : ErrorProvider
	{
		/// <summary>
		/// Set through SetAssociatedControl; SetError toggles its Enabled state.
		/// </summary>
		private Control _ctrlControl;
		private List<Control> _aErrorControls = new List<Control>();
		/// <summary>
		/// Last known warning text per control, kept so it can be shown again after an error is
		/// cleared.
		/// </summary>
		private Dictionary<Control, string> _htWarnings = new Dictionary<Control, string>();
		private ErrorProvider _WarningProvider = new ErrorProvider();

		public ExtendedErrorProvider()
		{
			// The icon comes from the Strings resource class, so warnings look different from
			// errors.
			_WarningProvider.Icon = Strings.CheckWarning;
		}

		public void SetAssociatedControl(Control Ctrl)
		{
			if (Ctrl != null)
			{
				_ctrlControl = Ctrl;
			}
		}

		//set errors.
		public void SetError(Control control, string value)
		{
			if (control != null)
			{
				if (String.IsNullOrEmpty(value))
				{
					if (_aErrorControls.Contains(control))
					{
						_aErrorControls.Remove(control);
					}

					if (_htWarnings.ContainsKey(control))
					{
						base.SetError(control, "");
						// The stored warning is shown again once the error is gone.
						_WarningProvider.SetError(control, _htWarnings[control]);
					}
					else
					{
						base.SetError(control, "");
					}
				}
				else
				{
					if (!_aErrorControls.Contains(control))
					{
						_aErrorControls.Add(control);
					}

					//save the warning
					String strWarning = _WarningProvider.GetError(control);
					if (strWarning != "")
					{
						if (_htWarnings.ContainsKey(control))
						{
							_htWarnings[control] = strWarning;
						}
						else
						{
							_htWarnings.Add(control, strWarning);
						}
					}

					base.SetError(control, value);
				}

				if (_ctrlControl != null)
					_ctrlControl.Enabled = !HasError();
			}
		}

		/// <summary>
		/// Set the warning on the DummyProvider for this control
		/// </summary>
		/// <param name="value"></param>
		public void SetWarning(Control control, String value)
		{
			if (control != null)
			{
				if (String.IsNullOrEmpty(value))
				{
					if (_htWarnings.ContainsKey(control))
					{
						_htWarnings.Remove(control);
						_WarningProvider.SetError(control, "");
						return;
					}
				}
				else
				{
					if (_htWarnings.ContainsKey(control))
					{
						_htWarnings[control] = value;
					}
					else
					{
						_htWarnings.Add(control, value);
					}

					// While the control has an error, the warning is only stored; SetError shows
					// it once the error is cleared.
					if (!_aErrorControls.Contains(control))
					{
						_WarningProvider.SetError(control, value);
					}
				}
			}
		}

		public bool HasError()
		{
			bool bRetVal = false;
			if (_aErrorControls != null)
			{
				foreach (Control ctrl in _aErrorControls)
				{
					// Hidden controls are ignored, so an error on an invisible control does not
					// disable the associated control.
					if (ctrl.Visible == true) { bRetVal = true; break; }
				}
			}

			return bRetVal;
		}

		public bool HasWarning()
		{
			bool bRetVal = false;
			if (_htWarnings != null)
			{
				foreach (Control ctrl in _htWarnings.Keys)
				{
					if (ctrl.Visible == true) { bRetVal = true; break; }
				}
			}

			return bRetVal;
		}

		/// <summary>
		/// Because this hides rather than overrides Clear, calling Clear through an ErrorProvider
		/// reference skips the warning and list cleanup.
		/// </summary>
		public new void Clear()
		{
			if (_aErrorControls != null) { _aErrorControls.Clear(); }
			if (_htWarnings != null) { _htWarnings.Clear(); }
			_WarningProvider.Clear();
			base.Clear();
		}
	}
}
