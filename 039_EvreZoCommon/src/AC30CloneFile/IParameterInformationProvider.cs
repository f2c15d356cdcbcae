/*
 * Passed to the clone file reader and writer factories: looks up clone category, name and value
 * converter by id, and signature by tag.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.AC30CloneFile
{
    [ReleasedInterface]
    public interface IParameterInformationProvider
    {
        CloneCategory GetParameterCloneCategory(long id);

        string GetParameterName(long id);

        uint GetParameterSignature(long tag);

        IParameterValueConverter GetParameterValueConverter(long id);
    }
}
