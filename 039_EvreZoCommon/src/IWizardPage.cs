/*
 * A named wizard page holding a list of parameter data elements.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IWizardPage
    {
        string Name { get; set; }

        List<IDataElementNode> Parameters { get; }
    }
}
