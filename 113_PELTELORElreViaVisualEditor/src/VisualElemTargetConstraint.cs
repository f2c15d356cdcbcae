/*
 * Holds one target constraint for visual elements: its name, tag, element list, flags and active
 * state. Only Active can change after construction. Clone builds a new instance from the same
 * field values.
 */
using System;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;


namespace PELTELOR.ElreVia.VisualEditor
{
	internal class VisualElemTargetConstraint: IVisualElemTargetConstraint, ICloneable
	{
		private string _stTargetConstraint;
		private object _tag;
		private string _stElementList;
		private VisualElemTargetContraintFlags _flags;
		private bool _bActive;

		public VisualElemTargetConstraint(string stTargetConstraint, object tag, string stElementList, VisualElemTargetContraintFlags flags, bool bActive)
		{
			_stTargetConstraint = stTargetConstraint;
			_tag = tag;
			_stElementList = stElementList;
			_flags = flags;
			_bActive = bActive;
		}

		public string Name { get { return _stTargetConstraint; } }
		public string ElementList { get { return _stElementList; } }
		public object Tag { get { return _tag; } }
		public VisualElemTargetContraintFlags Flag { get { return _flags; } }
		public bool Active
		{
			get
			{
				return _bActive;
			}
			set
			{
				_bActive = value;
			}
		}

		public object Clone()
		{
			// The clone shares the tag object and strings with the original, but its Active value
			// can then change without affecting the original.
			VisualElemTargetConstraint ret = new VisualElemTargetConstraint(_stTargetConstraint, _tag, _stElementList, _flags, _bActive);
			return ret;
		}

	}
}
