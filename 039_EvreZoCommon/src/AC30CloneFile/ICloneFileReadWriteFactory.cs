/*
 * Creates clone file readers and writers, each built with a provider that supplies parameter
 * names, categories, signatures and value converters.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.AC30CloneFile
{
    [ReleasedInterface]
    public interface ICloneFileReadWriteFactory
    {
        ICloneFileReader CreateCloneFileReader(IParameterInformationProvider parameterInformationProvider);

        ICloneFileWriter CreateCloneFileWriter(IParameterInformationProvider parameterInformationProvider);
    }
}
