/*
 * One parameter entry in a clone file: signature, size, clone category, tag, raw and string
 * values, name, a not-default flag byte and total entry size.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.AC30CloneFile
{
    [ReleasedInterface]
    public interface ICloneParameterInfo
    {
        uint ParameterSignature { get; }

        byte ParameterSize { get; }

        CloneCategory ParameterCloneCategory { get; }

        long ParameterTag { get; }

        byte[] ParameterValue { get; }

        string ParameterValueString { get; }

        string ParameterName { get; }

        byte ParameterValueNotDefault { get; }

        byte TotalSize { get; }
    }
}
