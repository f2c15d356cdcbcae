using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Download;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// The alarm storage of an alarm configuration in a database file (SQLite) on the controller: the
    /// subdirectory it lies in, the limit of the file, and its download (a new file, or the device's
    /// file brought to the newest version) with the application.
    /// </summary>
    [TypeGuid("{2C8F4B17-6E93-4A5D-B0C1-8D7A3E9F5C26}")]
    [StorageVersion("3.4.3.0")]
    public class DatabaseFileAlarmStorageObject : AlarmConfigurationChildObject, IDatabaseFileAlarmStorageObject, ILanguageModelProvider
    {
        private const string FILE_EXTENSION = ".sqlite";

        [DefaultSerialization("SubDirectory")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stSubDirectory = string.Empty;

        [DefaultSerialization("FileLimit")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private IFileLimit _fileLimit = new RecordCountLimit();

        [DefaultSerialization("LanguageModelData")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private DatabaseFileAlarmStorageLanguageModelData _languageModelData = new DatabaseFileAlarmStorageLanguageModelData();

        /// <summary>The directory below the controller's alarm directory, empty for that directory itself.</summary>
        public string SubDirectory
        {
            get { return _stSubDirectory; }
            set { _stSubDirectory = value ?? string.Empty; }
        }

        public IFileLimit FileLimit
        {
            get { return _fileLimit; }
            set { _fileLimit = value; }
        }

        internal DatabaseFileAlarmStorageLanguageModelData LanguageModelData
        {
            get { return _languageModelData; }
        }

        /// <summary>
        /// The page size of the database files of the device: the stand-in's devices name none, so the
        /// SQLite default applies.
        /// </summary>
        public static int? GetPageSize(Guid deviceGuid, int nProjectHandle)
        {
            return null;
        }

        /// <summary>The file name for the application and the version of incompatible changes, e.g. "App.sqlite", "App_1.sqlite".</summary>
        internal string GetAlarmStorageFileName(string stApplication, EAlarmStorageVersionsIncompatibleChanges eVersion)
        {
            if (eVersion == EAlarmStorageVersionsIncompatibleChanges.Version0_Initial)
                return stApplication + FILE_EXTENSION;
            return string.Format("{0}_{1}{2}", stApplication, (int)eVersion, FILE_EXTENSION);
        }

        /// <summary>A file with a page size of its own needs the version that knows page sizes.</summary>
        public string GetAlarmStorageFileName(string stApplication, int? iPageSize)
        {
            return GetAlarmStorageFileName(stApplication, iPageSize == null ? EAlarmStorageVersionsIncompatibleChanges.Version0_Initial : EAlarmStorageVersionsIncompatibleChanges.Version1_PageSize);
        }

        /// <summary>A new alarm storage file for the application.</summary>
        internal InitialDownload CreateInitialDownload(string stApplication, int? iPageSize)
        {
            return new AlarmStorageDownloader(string.Empty, SubDirectory, stApplication, this, iPageSize).CreateInitialDownload(GetAlarmStorageFileName(stApplication, iPageSize));
        }

        /// <summary>
        /// While an application is downloaded, its alarm storage file is brought to the controller.
        /// Without an online device of the application's device nothing is done.
        /// </summary>
        public void OnDuringDownload(OnlineEventArgs e)
        {
            int nProjectHandle = MetaObject.ProjectHandle;
            IMetaObjectStub application = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, e.GuidObject);
            IMetaObjectStub device = APEnvironment.ObjectMgrUtilities.FindOwningObject(nProjectHandle, e.GuidObject, typeof(IDeviceObject));
            if (device == null)
                return;
            IOnlineDevice3 onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(device.ObjectGuid) as IOnlineDevice3;
            if (onlineDevice == null)
                return;
            new AlarmStorageDownloader(string.Empty, SubDirectory, application.Name, this, onlineDevice, true, GetPageSize(device.ObjectGuid, nProjectHandle)).DownloadAlarmStorageFile();
        }

        /// <summary>
        /// True when the storage's directory is among the directory's entries or was created; an
        /// empty subdirectory is the alarm directory itself.
        /// </summary>
        public bool CheckSubdirectoryAndCreateIfNeeded(IDirectoryFunctionService directoryFunctionService, ref IDirInfo[] infos, bool bCreate, string stAlarmStorageDirectory)
        {
            if (string.IsNullOrEmpty(SubDirectory))
                return true;
            foreach (IDirInfo info in infos ?? new IDirInfo[0])
            {
                if (info != null && string.Equals(info.Name, SubDirectory, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            if (!bCreate)
                return false;
            try
            {
                directoryFunctionService.CreateDirectory(stAlarmStorageDirectory);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>The alarm storage block of the file.</summary>
        public string GetLanguageModel()
        {
            return new DatabaseFileAlarmStorageSTCodeGenerator(this).GetLanguageModel(new List<List<string>>());
        }
    }

    /// <summary>A limit of the file by the count of its records.</summary>
    [TypeGuid("{8E3B6D29-1F74-4C5A-9D08-B6E2A4C7F351}")]
    [StorageVersion("3.4.3.0")]
    public class RecordCountLimit : GenericObject2, ICountRecordsLimit
    {
        [DefaultSerialization("CountRecords")]
        [StorageVersion("3.4.3.0")]
        private ulong _ulCountRecords = 1000;

        public FileLimit Type
        {
            get { return RuntimeStorage.FileLimit.RecordCountLimit; }
        }

        public ulong CountRecords
        {
            get { return _ulCountRecords; }
            set { _ulCountRecords = value; }
        }
    }

    /// <summary>A limit of the file by its size.</summary>
    [TypeGuid("{B4D9A17E-5C36-4F28-8E91-3A7C0D6B2F48}")]
    [StorageVersion("3.4.3.0")]
    public class StorageSizeLimit : GenericObject2, IStorageSizeLimit
    {
        [DefaultSerialization("Size")]
        [StorageVersion("3.4.3.0")]
        private ulong _ulSize = 1;

        [DefaultSerialization("Unit")]
        [StorageVersion("3.4.3.0")]
        private StorageSizeUnit _unit;

        public FileLimit Type
        {
            get { return RuntimeStorage.FileLimit.FileSizeLimit; }
        }

        public ulong Size
        {
            get { return _ulSize; }
            set { _ulSize = value; }
        }

        public StorageSizeUnit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
    }
}
