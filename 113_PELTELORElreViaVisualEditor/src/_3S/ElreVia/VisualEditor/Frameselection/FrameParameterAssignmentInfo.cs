/*
 * Pairs a variable name with the value to assign to it. Both must be non-empty and are fixed after
 * construction; NodeInfo and initial-assign nodes carry it as optional data.
 */
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	public class FrameParameterAssignmentInfo
	{
		internal FrameParameterAssignmentInfo (string varName, string value)
		{
			Debug.Assert (!string.IsNullOrEmpty( varName ), "!string.IsNullOrEmpty(varName)");
			Debug.Assert (!string.IsNullOrEmpty (value), "!string.IsNullOrEmpty(value)");

			_varName = varName;
			_value = value;
		}

		#region API

		internal string VariableName {
			get { return _varName; }
		}

		internal string Value {
			get { return _value; }
		}

		#endregion

		#region Implementation

		private string _varName;
		private string _value;

		#endregion
	}
}
