/*
 * Gives access to a wizard page manager through a read-only property.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IWizardPageManagerFactory
    {
        IWizardPageManager WizardPageManager { get; }
    }
}
