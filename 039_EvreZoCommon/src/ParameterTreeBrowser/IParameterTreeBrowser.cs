/*
 * Browses for a parameter: two methods return the chosen node, the third reports through the given
 * event handler; each takes an optional preselected tag defaulting to -1.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ParameterTreeBrowser
{
    [ReleasedInterface]
    public interface IParameterTreeBrowser
    {
        IParameterTreeNode BrowseForParameterMapping(IDataElementNode6 prefParameter, long preselectedTag = -1L);

        IParameterTreeNode BrowseForParameter(string browserTitle, long preselectedTag = -1L);

        void BrowseForParameter(string browserTitle, EventHandler eventHandler, long preselectedTag = -1L);
    }
}
