// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ISafeSubmoduleConverter : PELTELOR.ElreVia.ProfinetIO.Util.ISubmoduleConverter
    {
        PELTELOR.ElreVia.Core.Components.IIoData IoData { get; }

        PELTELOR.ElreVia.Core.Components.IFParamRecordData FParamRecordData { get; }

        string GenerateDevice(string projectFile, string submodName, string submodID, out System.Collections.Generic.Dictionary<string, string> fileRefs);
    }
}
