/*
 * Extends an undoable action with a description of its reverse step.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	public interface IReversableUndoableAction : IUndoableAction
	{
		string ReverseDescription { get; }
	}
}
