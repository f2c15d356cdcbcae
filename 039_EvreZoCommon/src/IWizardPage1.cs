/*
 * Adds a settable selected parameter to a wizard page.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IWizardPage1 : IWizardPage
    {
        IDataElementNode SelectedParameter { get; set; }
    }
}
