// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.Util
{
    public interface ISubmoduleConverter
    {
        void CleanUp();

        string GenerateDevice(string projectFile, string submodName, string submodID, out System.Collections.Generic.Dictionary<string, string> fileRefs);
    }
}
