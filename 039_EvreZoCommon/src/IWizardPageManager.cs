/*
 * Holds the list of wizard pages as a read-only property.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IWizardPageManager
    {
        List<IWizardPage> WizardPages { get; }
    }
}
