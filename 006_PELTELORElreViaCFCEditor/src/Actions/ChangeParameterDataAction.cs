/*
 * Copies every field of an edited parameter copy into the live parameter as one undoable step.
 * Redo snapshots the live parameter with Clone before copying, and Undo copies that snapshot back
 * field by field. The live parameter object itself is written to, so references to it stay valid
 * and its id is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Takes the data of a changed copy into a parameter.
	/// </summary>
	class ChangeParameterDataAction : AbstractAction
	{
		ICFCParameter2 _parameter;
		ICFCParameter2 _newData;
		ICFCParameter2 _oldData;

		public ChangeParameterDataAction(IHost host, ICFCParameter2 parameter, ICFCParameter2 newData, bool bPrepared)
			: base(host)
		{
			_parameter = parameter;
			_newData = newData;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Copies eleven properties and leaves Id alone, so the target keeps its own id.
		/// </summary>
		private static void Copy(ICFCParameter2 from, ICFCParameter2 to)
		{
			to.Value = from.Value;
			to.InitialValue = from.InitialValue;
			to.Instance = from.Instance;
			to.Origin = from.Origin;
			to.Description = from.Description;
			to.Unit = from.Unit;
			to.Min = from.Min;
			to.Max = from.Max;
			to.Category = from.Category;
			to.Type = from.Type;
			to.Identifier = from.Identifier;
		}

		public override object Undo()
		{
			Copy(_oldData, _parameter);
			return new long[] { _parameter.Id };
		}

		public override object Redo()
		{
			// The clone must be taken before Copy overwrites the fields. With the two lines
			// swapped, the new data would be stored as the old.
			_oldData = (ICFCParameter2)_parameter.Clone();
			Copy(_newData, _parameter);
			return new long[] { _parameter.Id };
		}
	}
}
