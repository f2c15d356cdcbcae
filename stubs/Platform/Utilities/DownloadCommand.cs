// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class DownloadCommand
    {
        public static void ParseDisplayName(object libraryPath, out string dummy1, out string strVersion, out string dummy2)
        {
            throw new System.NotImplementedException();
        }

        public DownloadCommand(PELTELOR.ElreVia.Core.IOnlineApplication22 arg0, bool bOnlineChange, bool arg2, object transferMode)
        {
        }

        public DownloadCommand(PELTELOR.ElreVia.Core.IOnlineApplication22 arg0, bool arg1)
        {
        }
        public PELTELOR.ElreVia.Core.Online.ERROR Reply { get; set; }

        public bool ServiceNotImplemented { get; set; }

        public void CreateBootProject(System.IO.BinaryWriter writer, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.VersionMismatch[] GetVersionMismatches()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.SignatureMismatch[] GetSignatureMismatches()
        {
            throw new System.NotImplementedException();
        }

        public string[] GetUnresolvedReferences()
        {
            throw new System.NotImplementedException();
        }

        public void Execute(ref System.Guid guidData, ref System.Guid guidCode, PELTELOR.ElreVia.Utilities.IDownloadInfo dli, System.IO.BinaryWriter bw, int nSize)
        {
            throw new System.NotImplementedException();
        }

        public string[] GetUnresolvedApplications()
        {
            throw new System.NotImplementedException();
        }
    }
}
