/*
 * A parameter as offered by the tree browser, with its tag and display strings for name,
 * description, type, units, default and view level.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ParameterTreeBrowser
{
    [ReleasedInterface]
    public interface IParameterTreeNode
    {
        string ParameterDefault { get; }

        string ParameterDescription { get; }

        string ParameterName { get; }

        long ParameterTag { get; }

        string ParameterType { get; }

        string ParameterUnits { get; }

        string ParameterViewLevel { get; }
    }
}
