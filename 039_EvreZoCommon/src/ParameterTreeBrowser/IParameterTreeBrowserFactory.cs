/*
 * Creates parameter tree browsers through a single method.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ParameterTreeBrowser
{
    [ReleasedInterface]
    public interface IParameterTreeBrowserFactory
    {
        IParameterTreeBrowser CreateParameterTreeBrowser();
    }
}
