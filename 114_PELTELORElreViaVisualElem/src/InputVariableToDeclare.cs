/*
 * Describes a group of variables of one type that are to be declared. It carries a count, optional
 * initial values, an implicit flag, an optional array declaration and a free tag. The constructors
 * validate the type and count. Names are assigned afterwards with exactly Count entries, and from
 * then on Count is frozen so the two stay consistent.
 */
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Describes input variables that have to be declared.
	/// </summary>
	public class InputVariableToDeclare : IVariableToDeclare
	{
		private string _stType;
		private int _iCount;
		private bool _bImplicit;
		private string[] _stVariableNames;
		private string[] _stInitialValues;
		private object _tag;

		public InputVariableToDeclare(string stType)
			:this(stType, 1)  {
		}

		public InputVariableToDeclare(string stType, int iCount)
			:this(stType, iCount, null) {

		}

		private IArrayDeclaration _arrayDecl = null;
		/// <summary>
		/// Example: with iCount 3, a null initial array or one of length 3 is accepted, and length
		/// 2 throws. The shorter constructors default to one variable with no initial values.
		/// </summary>
		public InputVariableToDeclare(string stType, int iCount, string[] stInitial) {
			if(stType == null) throw new ArgumentNullException("stType");
			if(stType == string.Empty) throw new ArgumentException("stType");
			if(iCount < 1) throw new ArgumentException("iCount");
			if(stInitial != null && stInitial.Length != iCount) throw new ArgumentException("Invalid length of array with initial values", "stInitial");

			_stType = stType;
			_iCount = iCount;
			_stInitialValues = stInitial;
		}

		public string Type {
			get {
				return _stType;
			}
			set {
				if(value == null) throw new ArgumentNullException("value");
				if(value == string.Empty) throw new ArgumentException("value");
				_stType = value;
			}
		}

		public int Count {
			get {
				return _iCount;
			}
			set {
				if(value < 1) throw new ArgumentException("value");
				// Changing the count here would break the rule that VariableNames.Length equals
				// Count.
				if(_stVariableNames != null) throw new InvalidOperationException("InputVariableToDeclare.set_Count must not be called after the variablenames have been assigned");
				_iCount = value;
			}
		}

		public bool Implicit {
			get {
				return _bImplicit;
			}
			set {
				_bImplicit = value;
			}
		}

		public string[] VariableNames {
			get {
				// Throws instead of returning null, so callers must assign names first.
				if(_stVariableNames == null) throw new InvalidOperationException("InputVariableToDeclare.get_VariableNames called before assignment");
				return _stVariableNames;
			}
			set {
				if(value == null) throw new ArgumentNullException("value");
				if(value.Length != Count) throw new ArgumentException("Invalid length of array", "value");
				_stVariableNames = value;
			}
		}


		public string[]  InitialValues {
			get {
				return _stInitialValues;
			}
		}

		public IArrayDeclaration ArrayDeclaration {
			get {
				return _arrayDecl;
			}
			set {
				_arrayDecl = value;
			}
		}

		#region IVariableToDeclare Members

		public object Tag {
			get {
				return _tag;
			}
			set {
				_tag = value;
			}
		}

		#endregion
	}
}
