// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class DatabaseFileAlarmStorageObject
    {
        public static int? GetPageSize(object objectGuid, object projectHandle)
        {
            throw new NotImplementedException();
        }
        public PELTELOR.ElreVia.Core.Objects.ILanguageModelData LanguageModelData { get; set; }

        public IFileLimit FileLimit { get; set; }

        public IMetaObject MetaObject { get; set; }

        public object MessageGuidPragma { get; set; }

        public object Subdirectory { get; set; }

        public string SubDirectory { get; set; }

        public object CreateInitialDownload(object name, int? pageSize)
        {
            throw new NotImplementedException();
        }

        public void OnDuringDownload(OnlineEventArgs e)
        {
            throw new NotImplementedException();
        }

        public string GetAlarmStorageFileName(string stApplication, int? iPageSize)
        {
            throw new NotImplementedException();
        }

        public bool CheckSubdirectoryAndCreateIfNeeded(IDirectoryFunctionService directoryFunctionService, ref IDirInfo[] infos, bool arg2, string stAlarmStorageDirectory)
        {
            throw new NotImplementedException();
        }
    }
}
