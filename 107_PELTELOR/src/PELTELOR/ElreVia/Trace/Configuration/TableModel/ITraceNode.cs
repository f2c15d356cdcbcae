/*
 * Sorts trace tree table nodes by kind; Undefined is -1, so the default value 0 means Record.
 */
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Trace.Configuration.TableModel
{
    #region EKindOfNode

	public enum EKindOfNode
	{
		Record,
		Variable,
		TimeAxis,
        Diagram,
		YAxis,
		ShownVariables,
		Undefined = -1,
	};

    #endregion

    public interface ITraceNode : ITreeTableNode
    {
        EKindOfNode WhichNode { get; }
    }
}
