/*
 * One wizard entry, flagged as a page or not, with parent id, index, help text, validity id,
 * parameter tag, and a settable data element and soft entry point.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IWizardItem
    {
        int Id { get; }

        string Name { get; }

        int Index { get; }

        string HelpText { get; }

        bool IsWizardPage { get; }

        int ValidityId { get; }

        int ParentId { get; }

        int ParameterTag { get; }

        string SoftWizardEntryPoint { get; set; }

        IDataElementNode DataElementNode { get; set; }
    }
}
