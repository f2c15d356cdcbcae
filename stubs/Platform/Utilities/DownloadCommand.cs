// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Utilities
{
    public class DownloadCommand
    {
        public static void ParseDisplayName(object libraryPath, out string dummy1, out string strVersion, out string dummy2)
        {
            throw new NotImplementedException();
        }

        public DownloadCommand(IOnlineApplication22 arg0, bool bOnlineChange, bool arg2, object transferMode)
        {
        }

        public DownloadCommand(IOnlineApplication22 arg0, bool arg1)
        {
        }
        public ERROR Reply { get; set; }

        public bool ServiceNotImplemented { get; set; }

        public void CreateBootProject(BinaryWriter writer, bool arg1)
        {
            throw new NotImplementedException();
        }

        public VersionMismatch[] GetVersionMismatches()
        {
            throw new NotImplementedException();
        }

        public SignatureMismatch[] GetSignatureMismatches()
        {
            throw new NotImplementedException();
        }

        public string[] GetUnresolvedReferences()
        {
            throw new NotImplementedException();
        }

        public void Execute(ref Guid guidData, ref Guid guidCode, IDownloadInfo dli, BinaryWriter bw, uint nSize)
        {
            throw new NotImplementedException();
        }

        public string[] GetUnresolvedApplications()
        {
            throw new NotImplementedException();
        }
    }
}
