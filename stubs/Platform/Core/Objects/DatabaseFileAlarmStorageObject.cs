// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class DatabaseFileAlarmStorageObject
    {
        public static int? GetPageSize(object objectGuid, object projectHandle)
        {
            throw new System.NotImplementedException();
        }
        public PELTELOR.ElreVia.Core.Objects.ILanguageModelData LanguageModelData { get; set; }

        public PELTELOR.ElreVia.RuntimeStorage.IFileLimit FileLimit { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }

        public object MessageGuidPragma { get; set; }

        public object Subdirectory { get; set; }

        public string SubDirectory { get; set; }

        public object CreateInitialDownload(object name, int? pageSize)
        {
            throw new System.NotImplementedException();
        }

        public void OnDuringDownload(PELTELOR.ElreVia.Core.Online.OnlineEventArgs e)
        {
            throw new System.NotImplementedException();
        }

        public string GetAlarmStorageFileName(string stApplication, int? iPageSize)
        {
            throw new System.NotImplementedException();
        }

        public bool CheckSubdirectoryAndCreateIfNeeded(PELTELOR.ElreVia.Core.Online.IDirectoryFunctionService directoryFunctionService, ref PELTELOR.ElreVia.Core.Online.IDirInfo[] infos, bool arg2, string stAlarmStorageDirectory)
        {
            throw new System.NotImplementedException();
        }
    }
}
