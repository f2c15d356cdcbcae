/*
 * Gives the editor its localized texts, pictures and icons through static properties, each of
 * which looks its resource up anew on every read instead of keeping a value. Texts all go through
 * one ResourceManager, built on first use and then kept, and are fetched in the culture held in
 * Culture at the moment of the read. Pictures and icons are read from streams embedded in the
 * assembly and turned into new Bitmap or Icon objects. No call order is needed: Culture may be set
 * or left null at any time, and every later read follows it. Nothing but the ResourceManager is
 * shared between reads.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// The texts of the device communication editor, from the resource set
	/// "PELTELOR.ElreVia.DeviceCommunicationEditor.Strings", its icons, embedded as
	/// "PELTELOR.ElreVia.DeviceCommunicationEditor.Icons.NAME.ico", and its pictures, embedded as
	/// "PELTELOR.ElreVia.DeviceCommunicationEditor.Images.NAME.png".
	/// </summary>
	internal class Strings
	{
		/// <summary>
		/// Holds the single ResourceManager once it has been built. It is null until
		/// ResourceManager is first read and is never reset afterwards, so all later lookups share
		/// its loaded resource sets.
		/// </summary>
		private static ResourceManager s_resourceManager;

		/// <summary>
		/// Builds the manager lazily, so loading the class costs nothing. The base name is looked
		/// for in the assembly that defines Strings, so the .resources data must be embedded there
		/// under that name. If it is absent, construction still succeeds and the failure only shows
		/// at the first lookup, as a MissingManifestResourceException.
		/// </summary>
		internal static ResourceManager ResourceManager
		{
			get
			{
				// Check, then assign: the first reader creates the manager, and later readers find
				// the field set and go straight to the return, so every caller after the first
				// gets the same instance.
				if (null == s_resourceManager)
					s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DeviceCommunicationEditor.Strings", typeof(Strings).Assembly);
				return s_resourceManager;
			}
		}

		/// <summary>
		/// Left null unless set. ResourceManager.GetString treats a null culture as the current
		/// thread's UI culture, so by default the texts follow the user interface language. Setting
		/// a culture, for example German, makes each later read try the German resources first and
		/// fall back to the neutral ones for any key they lack.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// Every text property funnels through here, so this is the one place where the culture is
		/// applied. The name is the resource key. When no resource set in the fallback chain has
		/// that key, the result is null rather than an exception, and callers receive that null
		/// unchanged.
		/// </summary>
		internal static string GetString(string name)
		{
			// Culture is passed explicitly instead of being taken from the thread. Setting
			// Strings.Culture therefore changes only these lookups, not the formatting or other
			// resources used by the rest of the thread.
			return ResourceManager.GetString(name, Culture);
		}

		/// <summary>
		/// Builds the manifest name from the picture name; for example "ImagePlc" becomes the
		/// Images prefix followed by "ImagePlc.png". The name must match the embedded file exactly,
		/// including case. If no such resource exists, GetManifestResourceStream returns null, and
		/// the Bitmap constructor throws instead of yielding an empty picture.
		/// </summary>
		internal static Bitmap GetImage(string name)
		{
			// The using block disposes the resource stream as soon as the Bitmap constructor
			// returns, so the stream never outlives this call. Each call decodes the PNG again and
			// returns a new Bitmap, which the caller owns and should dispose.
			using (var stream = typeof(Strings).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.DeviceCommunicationEditor.Images." + name + ".png"))
				return new Bitmap(stream);
		}

		/// <summary>
		/// Works like GetImage, but with the Icons prefix and the .ico extension; for example
		/// "IconSendEcho" becomes the Icons prefix followed by "IconSendEcho.ico". A missing
		/// resource gives a null stream, which the Icon constructor rejects with an exception.
		/// </summary>
		internal static Icon GetIcon(string name)
		{
			// The stream is disposed once the constructor returns. The Icon is new on every call
			// and belongs to the caller.
			using (var stream = typeof(Strings).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.DeviceCommunicationEditor.Icons." + name + ".ico"))
				return new Icon(stream);
		}

		/// <summary>
		/// Like every text property below, this getter does no caching: it calls GetString each
		/// time. A value read before Culture changes keeps the old language, and reading the
		/// property again after the change gives the new one.
		/// </summary>
		internal static string Active
		{
			get { return GetString("Active"); }
		}

		internal static string ActivePathCancelled
		{
			get { return GetString("ActivePathCancelled"); }
		}

		internal static string AddGroup
		{
			get { return GetString("AddGroup"); }
		}

		internal static string AddUser
		{
			get { return GetString("AddUser"); }
		}

		internal static string AddingGroupsNotSupported
		{
			get { return GetString("AddingGroupsNotSupported"); }
		}

		internal static string AddingUsersNotSupported
		{
			get { return GetString("AddingUsersNotSupported"); }
		}

		internal static string Anonymous
		{
			get { return GetString("Anonymous"); }
		}

		internal static string Application_State_Breakpoint
		{
			get { return GetString("Application_State_Breakpoint"); }
		}

		internal static string Application_State_Run
		{
			get { return GetString("Application_State_Run"); }
		}

		internal static string Application_State_Single_Cycle
		{
			get { return GetString("Application_State_Single_Cycle"); }
		}

		internal static string ApplyToAllFiles
		{
			get { return GetString("ApplyToAllFiles"); }
		}

		/// <summary>
		/// Returned exactly as stored in the resources. This class applies no formatting, so any
		/// placeholders in the text are filled in by the caller. The same holds for KB_Pattern,
		/// MB_Pattern and GB_Pattern, which are separate keys looked up independently.
		/// </summary>
		internal static string B_Pattern
		{
			get { return GetString("B_Pattern"); }
		}

		internal static string BackupAndRestore_Aborting_FileTransferFailed
		{
			get { return GetString("BackupAndRestore_Aborting_FileTransferFailed"); }
		}

		internal static string BackupAndRestore_Application
		{
			get { return GetString("BackupAndRestore_Application"); }
		}

		internal static string BackupAndRestore_BackupInProgress
		{
			get { return GetString("BackupAndRestore_BackupInProgress"); }
		}

		/// <summary>
		/// The key passed to GetString must equal the resource entry character for character,
		/// because ResourceManager compares keys exactly by default. Editing this literal without
		/// changing the matching entry makes the property return null.
		/// </summary>
		internal static string BackupAndRestore_ErroRestoringRetains
		{
			get { return GetString("BackupAndRestore_ErroRestoringRetains"); }
		}

		internal static string BackupAndRestore_ErrorSavingRetains
		{
			get { return GetString("BackupAndRestore_ErrorSavingRetains"); }
		}

		internal static string BackupAndRestore_FileSystem
		{
			get { return GetString("BackupAndRestore_FileSystem"); }
		}

		internal static string BackupAndRestore_Firmware
		{
			get { return GetString("BackupAndRestore_Firmware"); }
		}

		internal static string BackupAndRestore_FirmwareAndApp
		{
			get { return GetString("BackupAndRestore_FirmwareAndApp"); }
		}

		internal static string BackupAndRestore_IncosistentBackupFile
		{
			get { return GetString("BackupAndRestore_IncosistentBackupFile"); }
		}

		internal static string BackupAndRestore_InvalidDeviceIdent
		{
			get { return GetString("BackupAndRestore_InvalidDeviceIdent"); }
		}

		internal static string BackupAndRestore_NoBackupsFound
		{
			get { return GetString("BackupAndRestore_NoBackupsFound"); }
		}

		internal static string BackupAndRestore_NoFilesToBackup
		{
			get { return GetString("BackupAndRestore_NoFilesToBackup"); }
		}

		internal static string BackupAndRestore_NoInformation
		{
			get { return GetString("BackupAndRestore_NoInformation"); }
		}

		internal static string BackupAndRestore_NotSupported
		{
			get { return GetString("BackupAndRestore_NotSupported"); }
		}

		/// <summary>
		/// Prefixes such as BackupAndRestore_ group keys by name only. GetString gives them no
		/// meaning and treats the whole name as one flat key in the same resource set.
		/// </summary>
		internal static string BackupAndRestore_PageName
		{
			get { return GetString("BackupAndRestore_PageName"); }
		}

		internal static string BackupAndRestore_PleaseStopApplications
		{
			get { return GetString("BackupAndRestore_PleaseStopApplications"); }
		}

		internal static string BackupAndRestore_Prompt_StartRestore
		{
			get { return GetString("BackupAndRestore_Prompt_StartRestore"); }
		}

		internal static string BackupAndRestore_RestoreAborted_WrongAppState
		{
			get { return GetString("BackupAndRestore_RestoreAborted_WrongAppState"); }
		}

		internal static string BackupAndRestore_RestoreInProgress
		{
			get { return GetString("BackupAndRestore_RestoreInProgress"); }
		}

		internal static string BackupAndRestore_Result_BackupOK
		{
			get { return GetString("BackupAndRestore_Result_BackupOK"); }
		}

		internal static string BackupAndRestore_Result_PleaseRestart
		{
			get { return GetString("BackupAndRestore_Result_PleaseRestart"); }
		}

		internal static string BackupAndRestore_Result_RestoreOK
		{
			get { return GetString("BackupAndRestore_Result_RestoreOK"); }
		}

		internal static string BackupAndRestore_SimpleBackup_PromptWrongAppState
		{
			get { return GetString("BackupAndRestore_SimpleBackup_PromptWrongAppState"); }
		}

		internal static string BackupAndRestore_SimpleRestore_PromptWrongAppState
		{
			get { return GetString("BackupAndRestore_SimpleRestore_PromptWrongAppState"); }
		}

		internal static string BackupAndRestore_UnzippingFile
		{
			get { return GetString("BackupAndRestore_UnzippingFile"); }
		}

		internal static string BackupAndRestore_ZippingFile
		{
			get { return GetString("BackupAndRestore_ZippingFile"); }
		}

		internal static string CanNotChangePermission
		{
			get { return GetString("CanNotChangePermission"); }
		}

		internal static string CannotAddGroup
		{
			get { return GetString("CannotAddGroup"); }
		}

		internal static string CannotAddUser
		{
			get { return GetString("CannotAddUser"); }
		}

		internal static string CannotDeleteGroup
		{
			get { return GetString("CannotDeleteGroup"); }
		}

		internal static string CannotDeleteUser
		{
			get { return GetString("CannotDeleteUser"); }
		}

		internal static string CannotEditGroup
		{
			get { return GetString("CannotEditGroup"); }
		}

		internal static string CannotEditUser
		{
			get { return GetString("CannotEditUser"); }
		}

		internal static string CannotReadApplicationInfoFromPLC
		{
			get { return GetString("CannotReadApplicationInfoFromPLC"); }
		}

		internal static string ColumnIsReadOnly
		{
			get { return GetString("ColumnIsReadOnly"); }
		}

		/// <summary>
		/// A command's name and description are separate entries. A culture that supplies only one
		/// of them gets the other from the neutral resources, so the pair can appear in two
		/// languages.
		/// </summary>
		internal static string Command_ActivePath_Descr
		{
			get { return GetString("Command_ActivePath_Descr"); }
		}

		internal static string Command_ActivePath_Name
		{
			get { return GetString("Command_ActivePath_Name"); }
		}

		internal static string Command_Category_Name
		{
			get { return GetString("Command_Category_Name"); }
		}

		internal static string Command_ChangeDeviceName_Descr
		{
			get { return GetString("Command_ChangeDeviceName_Descr"); }
		}

		internal static string Command_ChangeDeviceName_Name
		{
			get { return GetString("Command_ChangeDeviceName_Name"); }
		}

		internal static string Command_ConnectGateway_Descr
		{
			get { return GetString("Command_ConnectGateway_Descr"); }
		}

		internal static string Command_ConnectGateway_Name
		{
			get { return GetString("Command_ConnectGateway_Name"); }
		}

		internal static string Command_GW_AddMainNet
		{
			get { return GetString("Command_GW_AddMainNet"); }
		}

		internal static string Command_GW_AddSetting
		{
			get { return GetString("Command_GW_AddSetting"); }
		}

		internal static string Command_GW_AddSubNet
		{
			get { return GetString("Command_GW_AddSubNet"); }
		}

		internal static string Command_RemoveApplication
		{
			get { return GetString("Command_RemoveApplication"); }
		}

		internal static string Command_RemoveApplications
		{
			get { return GetString("Command_RemoveApplications"); }
		}

		internal static string Command_ResolveAddress_Descr
		{
			get { return GetString("Command_ResolveAddress_Descr"); }
		}

		internal static string Command_ResolveIpAddress_Descr
		{
			get { return GetString("Command_ResolveIpAddress_Descr"); }
		}

		internal static string Command_ResolveIpAddress_Name
		{
			get { return GetString("Command_ResolveIpAddress_Name"); }
		}

		internal static string Command_ResolveName_Descr
		{
			get { return GetString("Command_ResolveName_Descr"); }
		}

		internal static string Command_ResolveName_Name
		{
			get { return GetString("Command_ResolveName_Name"); }
		}

		/// <summary>
		/// The property name and the key are separate strings. Renaming the property leaves the
		/// literal key untouched, so the lookup still finds the same entry; only a change to the
		/// literal changes what is fetched.
		/// </summary>
		internal static string Command_ResoveAddress_Name
		{
			get { return GetString("Command_ResoveAddress_Name"); }
		}

		internal static string Command_ScanNetwork_Descr
		{
			get { return GetString("Command_ScanNetwork_Descr"); }
		}

		internal static string Command_ScanNetwork_Name
		{
			get { return GetString("Command_ScanNetwork_Name"); }
		}

		internal static string Command_SendEchoService_Name
		{
			get { return GetString("Command_SendEchoService_Name"); }
		}

		internal static string CommunicationError
		{
			get { return GetString("CommunicationError"); }
		}

		internal static string CompanyString
		{
			get { return GetString("CompanyString"); }
		}

		internal static string CreatingDirectory
		{
			get { return GetString("CreatingDirectory"); }
		}

		internal static string Days
		{
			get { return GetString("Days"); }
		}

		internal static string DebugCount
		{
			get { return GetString("DebugCount"); }
		}

		internal static string DeleteGroup
		{
			get { return GetString("DeleteGroup"); }
		}

		internal static string DeletingGroupNotSupported
		{
			get { return GetString("DeletingGroupNotSupported"); }
		}

		internal static string DeletingUserNotSupported
		{
			get { return GetString("DeletingUserNotSupported"); }
		}

		internal static string Denied
		{
			get { return GetString("Denied"); }
		}

		internal static string DeviceNameIsDifferent
		{
			get { return GetString("DeviceNameIsDifferent"); }
		}

		internal static string Docu_MaxRouters
		{
			get { return GetString("Docu_MaxRouters"); }
		}

		internal static string DownloadCancel
		{
			get { return GetString("DownloadCancel"); }
		}

		internal static string DownloadUploadPageName
		{
			get { return GetString("DownloadUploadPageName"); }
		}

		internal static string EchoTime
		{
			get { return GetString("EchoTime"); }
		}

		internal static string EchoTimeFailed
		{
			get { return GetString("EchoTimeFailed"); }
		}

		internal static string EchoTimePayload
		{
			get { return GetString("EchoTimePayload"); }
		}

		internal static string EditGroup
		{
			get { return GetString("EditGroup"); }
		}

		internal static string EditUser
		{
			get { return GetString("EditUser"); }
		}

		internal static string EditingGroupNotSupported
		{
			get { return GetString("EditingGroupNotSupported"); }
		}

		internal static string EditingUserNotSupported
		{
			get { return GetString("EditingUserNotSupported"); }
		}

		internal static string ErrActivePathCannotBeChangedWhileOnline
		{
			get { return GetString("ErrActivePathCannotBeChangedWhileOnline"); }
		}

		internal static string ErrNoFavoritePlcsConfigured
		{
			get { return GetString("ErrNoFavoritePlcsConfigured"); }
		}

		internal static string ErrNotConnected
		{
			get { return GetString("ErrNotConnected"); }
		}

		internal static string ErrRenameNotSupport
		{
			get { return GetString("ErrRenameNotSupport"); }
		}

		internal static string Error
		{
			get { return GetString("Error"); }
		}

		internal static string ErrorCount
		{
			get { return GetString("ErrorCount"); }
		}

		internal static string ErrorExportXml
		{
			get { return GetString("ErrorExportXml"); }
		}

		internal static string ErrorGwNotExisting
		{
			get { return GetString("ErrorGwNotExisting"); }
		}

		internal static string ErrorMissingDeviceDescriptionInfo
		{
			get { return GetString("ErrorMissingDeviceDescriptionInfo"); }
		}

		internal static string ErrorScanAlreadyInProgress
		{
			get { return GetString("ErrorScanAlreadyInProgress"); }
		}

		internal static string ErrorScanInProgressDeleteAnyway
		{
			get { return GetString("ErrorScanInProgressDeleteAnyway"); }
		}

		internal static string ErrorWrongTargetID
		{
			get { return GetString("ErrorWrongTargetID"); }
		}

		internal static string Error_BR_InconsistentMetaInfoFile
		{
			get { return GetString("Error_BR_InconsistentMetaInfoFile"); }
		}

		internal static string Error_CheckGwSettings
		{
			get { return GetString("Error_CheckGwSettings"); }
		}

		internal static string Error_FailedToSetActivePathChild_Generic
		{
			get { return GetString("Error_FailedToSetActivePathChild_Generic"); }
		}

		internal static string Error_FailedToSetActivePathChild_Specific
		{
			get { return GetString("Error_FailedToSetActivePathChild_Specific"); }
		}

		internal static string Error_InvalidConfigSetting
		{
			get { return GetString("Error_InvalidConfigSetting"); }
		}

		internal static string Error_MultipleDevicesFound
		{
			get { return GetString("Error_MultipleDevicesFound"); }
		}

		internal static string Error_NoUsersAndGroupsFound
		{
			get { return GetString("Error_NoUsersAndGroupsFound"); }
		}

		internal static string Error_OutOfMemory
		{
			get { return GetString("Error_OutOfMemory"); }
		}

		internal static string Error_OutOfMemoryPrompt
		{
			get { return GetString("Error_OutOfMemoryPrompt"); }
		}

		internal static string Error_ScanCheckGwSettings
		{
			get { return GetString("Error_ScanCheckGwSettings"); }
		}

		internal static string Error_ValueOutOfBounds
		{
			get { return GetString("Error_ValueOutOfBounds"); }
		}

		internal static string ExceptionCount
		{
			get { return GetString("ExceptionCount"); }
		}

		internal static string FileDeleteAreYouSure
		{
			get { return GetString("FileDeleteAreYouSure"); }
		}

		internal static string FileDeleteDirectorieNotEmpty
		{
			get { return GetString("FileDeleteDirectorieNotEmpty"); }
		}

		internal static string FileDeleting
		{
			get { return GetString("FileDeleting"); }
		}

		internal static string FileDeletingFailed
		{
			get { return GetString("FileDeletingFailed"); }
		}

		/// <summary>
		/// The first picture property. Unlike the text properties, each read decodes the embedded
		/// PNG into a new Bitmap, so two reads give two distinct objects that are not equal by
		/// reference, and whoever takes each one should dispose it. Keeping one instance avoids
		/// decoding the picture again.
		/// </summary>
		internal static Bitmap FileFlat
		{
			get { return GetImage("FileFlat"); }
		}

		internal static string FileIsReadOnly
		{
			get { return GetString("FileIsReadOnly"); }
		}

		internal static string FileName
		{
			get { return GetString("FileName"); }
		}

		internal static string FileNotValid
		{
			get { return GetString("FileNotValid"); }
		}

		internal static string FileOperationPreparing
		{
			get { return GetString("FileOperationPreparing"); }
		}

		internal static string FilePathRequired
		{
			get { return GetString("FilePathRequired"); }
		}

		internal static string FileSizeError
		{
			get { return GetString("FileSizeError"); }
		}

		internal static string FileSystemObjects
		{
			get { return GetString("FileSystemObjects"); }
		}

		internal static string FileTansferFinish
		{
			get { return GetString("FileTansferFinish"); }
		}

		internal static string FileTransfer
		{
			get { return GetString("FileTransfer"); }
		}

		internal static string FileTransferDownload
		{
			get { return GetString("FileTransferDownload"); }
		}

		internal static string FileTransferInitialize
		{
			get { return GetString("FileTransferInitialize"); }
		}

		internal static string FileTransferUpload
		{
			get { return GetString("FileTransferUpload"); }
		}

		internal static string FirmCodeRequired
		{
			get { return GetString("FirmCodeRequired"); }
		}

		/// <summary>
		/// Culture does not affect pictures: the manifest name holds no culture and is read from
		/// this assembly only, so every language gets the same image.
		/// </summary>
		internal static Bitmap FolderFlat
		{
			get { return GetImage("FolderFlat"); }
		}

		internal static string GB_Pattern
		{
			get { return GetString("GB_Pattern"); }
		}

		internal static string GWScanningLabel
		{
			get { return GetString("GWScanningLabel"); }
		}

		internal static string GenericGateway
		{
			get { return GetString("GenericGateway"); }
		}

		internal static string GoToSourceCodeCommandName
		{
			get { return GetString("GoToSourceCodeCommandName"); }
		}

		internal static string Granted
		{
			get { return GetString("Granted"); }
		}

		internal static string Group
		{
			get { return GetString("Group"); }
		}

		internal static string HardDongleText
		{
			get { return GetString("HardDongleText"); }
		}

		internal static Bitmap ImageGatewayKoscher
		{
			get { return GetImage("ImageGatewayKoscher"); }
		}

		internal static Bitmap ImageLaptop
		{
			get { return GetImage("ImageLaptop"); }
		}

		internal static Bitmap ImageOverlayBad
		{
			get { return GetImage("ImageOverlayBad"); }
		}

		internal static Bitmap ImageOverlayOk
		{
			get { return GetImage("ImageOverlayOk"); }
		}

		internal static Bitmap ImageOverlayUnknown
		{
			get { return GetImage("ImageOverlayUnknown"); }
		}

		internal static Bitmap ImagePlc
		{
			get { return GetImage("ImagePlc"); }
		}

		internal static string ImportFailed
		{
			get { return GetString("ImportFailed"); }
		}

		internal static string Info_GWDriver_NoInfo
		{
			get { return GetString("Info_GWDriver_NoInfo"); }
		}

		internal static string Info_GWDriver_TCP_ConfigurationPort
		{
			get { return GetString("Info_GWDriver_TCP_ConfigurationPort"); }
		}

		internal static string Info_GWDriver_TCP_IpAddress
		{
			get { return GetString("Info_GWDriver_TCP_IpAddress"); }
		}

		internal static string Info_GWDriver_TCP_Port
		{
			get { return GetString("Info_GWDriver_TCP_Port"); }
		}

		internal static string Info_LoadingGatewayConfiguration
		{
			get { return GetString("Info_LoadingGatewayConfiguration"); }
		}

		internal static string Info_NoDeviceResponding
		{
			get { return GetString("Info_NoDeviceResponding"); }
		}

		internal static string Info_ReadingGatewayConfigFailed
		{
			get { return GetString("Info_ReadingGatewayConfigFailed"); }
		}

		internal static string Info_SelectItemForAdditionalInfo
		{
			get { return GetString("Info_SelectItemForAdditionalInfo"); }
		}

		internal static string Info_StandardSettingsCannotBeDeleted
		{
			get { return GetString("Info_StandardSettingsCannotBeDeleted"); }
		}

		internal static string InformationCount
		{
			get { return GetString("InformationCount"); }
		}

		internal static string InvalidAddressSpecification
		{
			get { return GetString("InvalidAddressSpecification"); }
		}

		internal static string InvalidDeviceName
		{
			get { return GetString("InvalidDeviceName"); }
		}

		internal static string InvalidDirectoryName
		{
			get { return GetString("InvalidDirectoryName"); }
		}

		internal static string InvalidFileName
		{
			get { return GetString("InvalidFileName"); }
		}

		internal static string InvalidTarget
		{
			get { return GetString("InvalidTarget"); }
		}

		internal static string InvalidTicketId
		{
			get { return GetString("InvalidTicketId"); }
		}

		internal static string KB_Pattern
		{
			get { return GetString("KB_Pattern"); }
		}

		/// <summary>
		/// Picture and text properties are mixed here. The return type, not the position, decides
		/// which loader is used: a Bitmap property needs a .png under Images, and a string property
		/// needs an entry in the resource set.
		/// </summary>
		internal static Bitmap Lic_Invalid
		{
			get { return GetImage("Lic_Invalid"); }
		}

		internal static string Lic_NoOpenLicenseFound
		{
			get { return GetString("Lic_NoOpenLicenseFound"); }
		}

		internal static Bitmap Lic_NotAvailable
		{
			get { return GetImage("Lic_NotAvailable"); }
		}

		internal static Bitmap Lic_Ok
		{
			get { return GetImage("Lic_Ok"); }
		}

		internal static string LicenseNotInstalled
		{
			get { return GetString("LicenseNotInstalled"); }
		}

		internal static string LicenseServerRequired
		{
			get { return GetString("LicenseServerRequired"); }
		}

		internal static string LicenseSuccessfullyInstalled
		{
			get { return GetString("LicenseSuccessfullyInstalled"); }
		}

		internal static string LicenseSuccessfullyReturned
		{
			get { return GetString("LicenseSuccessfullyReturned"); }
		}

		internal static string LoggerColumn_Component
		{
			get { return GetString("LoggerColumn_Component"); }
		}

		internal static string LoggerColumn_Description
		{
			get { return GetString("LoggerColumn_Description"); }
		}

		internal static string LoggerColumn_Severity
		{
			get { return GetString("LoggerColumn_Severity"); }
		}

		internal static string LoggerColumn_Timestamp
		{
			get { return GetString("LoggerColumn_Timestamp"); }
		}

		internal static string LoggerColumn_User
		{
			get { return GetString("LoggerColumn_User"); }
		}

		internal static string LoggerErr_ConnectFailed
		{
			get { return GetString("LoggerErr_ConnectFailed"); }
		}

		internal static string LoggerErr_DeviceDisconnected
		{
			get { return GetString("LoggerErr_DeviceDisconnected"); }
		}

		internal static string LoggerErr_GetComponentNames
		{
			get { return GetString("LoggerErr_GetComponentNames"); }
		}

		internal static string LoggerErr_GetLogEntries
		{
			get { return GetString("LoggerErr_GetLogEntries"); }
		}

		internal static string LoggerErr_GetLoggerNames
		{
			get { return GetString("LoggerErr_GetLoggerNames"); }
		}

		internal static string LoggerErr_NotSupported
		{
			get { return GetString("LoggerErr_NotSupported"); }
		}

		internal static string LoggerErr_Overflow
		{
			get { return GetString("LoggerErr_Overflow"); }
		}

		internal static string LoggerPageName
		{
			get { return GetString("LoggerPageName"); }
		}

		internal static string Logger_AllComponents
		{
			get { return GetString("Logger_AllComponents"); }
		}

		internal static string Logger_StandardLogger
		{
			get { return GetString("Logger_StandardLogger"); }
		}

		internal static string MB_Pattern
		{
			get { return GetString("MB_Pattern"); }
		}

		internal static string ManageFavoriteDevices
		{
			get { return GetString("ManageFavoriteDevices"); }
		}

		internal static string ManageGateways
		{
			get { return GetString("ManageGateways"); }
		}

		internal static string ModeGetStarted
		{
			get { return GetString("ModeGetStarted"); }
		}

		internal static string ModeOffline
		{
			get { return GetString("ModeOffline"); }
		}

		internal static string ModeSynchronized
		{
			get { return GetString("ModeSynchronized"); }
		}

		internal static string Modified
		{
			get { return GetString("Modified"); }
		}

		internal static string NA
		{
			get { return GetString("NA"); }
		}

		internal static string NewDevice
		{
			get { return GetString("NewDevice"); }
		}

		internal static string NoActiveDevice
		{
			get { return GetString("NoActiveDevice"); }
		}

		internal static string NoActiveGateway
		{
			get { return GetString("NoActiveGateway"); }
		}

		internal static string NoConnection
		{
			get { return GetString("NoConnection"); }
		}

		internal static string NoFile
		{
			get { return GetString("NoFile"); }
		}

		internal static string NoLicensesFound
		{
			get { return GetString("NoLicensesFound"); }
		}

		internal static string NoMatchingPOUFound
		{
			get { return GetString("NoMatchingPOUFound"); }
		}

		internal static string NoSourceCodeAvailableForPOU
		{
			get { return GetString("NoSourceCodeAvailableForPOU"); }
		}

		internal static string NoTicketFound
		{
			get { return GetString("NoTicketFound"); }
		}

		internal static string NodeIsReadOnly
		{
			get { return GetString("NodeIsReadOnly"); }
		}

		internal static string NotDefined
		{
			get { return GetString("NotDefined"); }
		}

		internal static string NumberSelectedText
		{
			get { return GetString("NumberSelectedText"); }
		}

		internal static string OnlineUser
		{
			get { return GetString("OnlineUser"); }
		}

		internal static string OpenFailed
		{
			get { return GetString("OpenFailed"); }
		}

		internal static string PageName
		{
			get { return GetString("PageName"); }
		}

		internal static string PermissionAddRemoveChildren
		{
			get { return GetString("PermissionAddRemoveChildren"); }
		}

		internal static string PermissionExecute
		{
			get { return GetString("PermissionExecute"); }
		}

		internal static string PermissionModify
		{
			get { return GetString("PermissionModify"); }
		}

		internal static string PermissionView
		{
			get { return GetString("PermissionView"); }
		}

		internal static string PlcShellErr_NotConnected
		{
			get { return GetString("PlcShellErr_NotConnected"); }
		}

		internal static string PlcShellInfo_ReadCommands
		{
			get { return GetString("PlcShellInfo_ReadCommands"); }
		}

		internal static string PressEnterToSetActivePath
		{
			get { return GetString("PressEnterToSetActivePath"); }
		}

		internal static string PressEscToCancelScan
		{
			get { return GetString("PressEscToCancelScan"); }
		}

		internal static string PromptDeletingCurrentOnlineUser
		{
			get { return GetString("PromptDeletingCurrentOnlineUser"); }
		}

		internal static string PromptModifyAllChilds
		{
			get { return GetString("PromptModifyAllChilds"); }
		}

		internal static string PromptOverwriteConfiguration
		{
			get { return GetString("PromptOverwriteConfiguration"); }
		}

		internal static string PromptSwitchToSyncMode
		{
			get { return GetString("PromptSwitchToSyncMode"); }
		}

		/// <summary>
		/// Each option is its own lookup, independent of the prompt above. A caller that builds the
		/// prompt from PromptSwitchToSyncMode and its two options makes three separate calls to
		/// GetString, each under the culture in force at that moment.
		/// </summary>
		internal static string PromptSwitchToSyncMode_Option0
		{
			get { return GetString("PromptSwitchToSyncMode_Option0"); }
		}

		internal static string PromptSwitchToSyncMode_Option1
		{
			get { return GetString("PromptSwitchToSyncMode_Option1"); }
		}

		internal static string Prompt_ActivateUserManagement
		{
			get { return GetString("Prompt_ActivateUserManagement"); }
		}

		internal static string Prompt_DirectoryExists
		{
			get { return GetString("Prompt_DirectoryExists"); }
		}

		internal static string Prompt_ExistingOldUserDataFound
		{
			get { return GetString("Prompt_ExistingOldUserDataFound"); }
		}

		internal static string Prompt_ExistingOldUserDataFound_Option0
		{
			get { return GetString("Prompt_ExistingOldUserDataFound_Option0"); }
		}

		internal static string Prompt_ExistingOldUserDataFound_Option1
		{
			get { return GetString("Prompt_ExistingOldUserDataFound_Option1"); }
		}

		internal static string Prompt_FileExists
		{
			get { return GetString("Prompt_FileExists"); }
		}

		internal static string Prompt_NoUsersAndGroups_Load
		{
			get { return GetString("Prompt_NoUsersAndGroups_Load"); }
		}

		internal static string PropertyAddress
		{
			get { return GetString("PropertyAddress"); }
		}

		internal static string PropertyIPAddress
		{
			get { return GetString("PropertyIPAddress"); }
		}

		internal static string PropertyNodeName
		{
			get { return GetString("PropertyNodeName"); }
		}

		internal static string PropertyTargetId
		{
			get { return GetString("PropertyTargetId"); }
		}

		internal static string PropertyTargetName
		{
			get { return GetString("PropertyTargetName"); }
		}

		internal static string PropertyTargetType
		{
			get { return GetString("PropertyTargetType"); }
		}

		internal static string PropertyTargetVendor
		{
			get { return GetString("PropertyTargetVendor"); }
		}

		internal static string PropertyTargetVersion
		{
			get { return GetString("PropertyTargetVersion"); }
		}

		internal static string ReadingFileInfo
		{
			get { return GetString("ReadingFileInfo"); }
		}

		internal static string RenamingDeviceFailed
		{
			get { return GetString("RenamingDeviceFailed"); }
		}

		internal static string RenamingDeviceNotSupported
		{
			get { return GetString("RenamingDeviceNotSupported"); }
		}

		internal static string RenamingNotPossible
		{
			get { return GetString("RenamingNotPossible"); }
		}

		internal static string RenamingSuccessUpdateManually
		{
			get { return GetString("RenamingSuccessUpdateManually"); }
		}

		internal static string RightsManagementPageName
		{
			get { return GetString("RightsManagementPageName"); }
		}

		internal static string RightsTreeTableModelColumnAddRemoveChildren
		{
			get { return GetString("RightsTreeTableModelColumnAddRemoveChildren"); }
		}

		internal static string RightsTreeTableModelColumnExecute
		{
			get { return GetString("RightsTreeTableModelColumnExecute"); }
		}

		internal static string RightsTreeTableModelColumnModify
		{
			get { return GetString("RightsTreeTableModelColumnModify"); }
		}

		internal static string RightsTreeTableModelColumnView
		{
			get { return GetString("RightsTreeTableModelColumnView"); }
		}

		internal static string RuntimeObjects
		{
			get { return GetString("RuntimeObjects"); }
		}

		internal static string ScanningForDevice
		{
			get { return GetString("ScanningForDevice"); }
		}

		internal static string SimulationMode
		{
			get { return GetString("SimulationMode"); }
		}

		internal static string Size
		{
			get { return GetString("Size"); }
		}

		internal static string SoftcontainerText
		{
			get { return GetString("SoftcontainerText"); }
		}

		internal static string TargetMismatch_Id
		{
			get { return GetString("TargetMismatch_Id"); }
		}

		internal static string TargetMismatch_Type
		{
			get { return GetString("TargetMismatch_Type"); }
		}

		internal static string TargetMismatch_Version
		{
			get { return GetString("TargetMismatch_Version"); }
		}

		internal static string ToolTipClearLoggerEntries
		{
			get { return GetString("ToolTipClearLoggerEntries"); }
		}

		internal static string ToolTipExportButton
		{
			get { return GetString("ToolTipExportButton"); }
		}

		internal static string ToolTipImportButton
		{
			get { return GetString("ToolTipImportButton"); }
		}

		internal static string ToolTipOnlineUserStatusField
		{
			get { return GetString("ToolTipOnlineUserStatusField"); }
		}

		internal static string TryToConnect
		{
			get { return GetString("TryToConnect"); }
		}

		internal static string UpDownloadRefreshListMessage
		{
			get { return GetString("UpDownloadRefreshListMessage"); }
		}

		internal static string UploadCancel
		{
			get { return GetString("UploadCancel"); }
		}

		internal static string UserManagementPageName
		{
			get { return GetString("UserManagementPageName"); }
		}

		internal static string UserManagement_ActivateUserManagementFirst
		{
			get { return GetString("UserManagement_ActivateUserManagementFirst"); }
		}

		internal static string UserRightCleared
		{
			get { return GetString("UserRightCleared"); }
		}

		internal static string UserRightDenied
		{
			get { return GetString("UserRightDenied"); }
		}

		internal static string UserRightGranted
		{
			get { return GetString("UserRightGranted"); }
		}

		internal static string UserRightIndeterminate
		{
			get { return GetString("UserRightIndeterminate"); }
		}

		internal static string UserRightNotAvailable
		{
			get { return GetString("UserRightNotAvailable"); }
		}

		internal static string UserRightsDeniedByParent
		{
			get { return GetString("UserRightsDeniedByParent"); }
		}

		internal static string UserRightsGrantedByParent
		{
			get { return GetString("UserRightsGrantedByParent"); }
		}

		internal static string WarningCount
		{
			get { return GetString("WarningCount"); }
		}

		internal static string WarningProjectClosing
		{
			get { return GetString("WarningProjectClosing"); }
		}

		internal static string WrongPassword
		{
			get { return GetString("WrongPassword"); }
		}

		/// <summary>
		/// Icon properties go through GetIcon. Each read creates a new Icon from the embedded .ico,
		/// which the caller owns and disposes. As with pictures, icons do not vary with Culture.
		/// </summary>
		internal static Icon IconActive
		{
			get { return GetIcon("IconActive"); }
		}

		internal static Icon IconChecked
		{
			get { return GetIcon("IconChecked"); }
		}

		internal static Icon IconEmpty
		{
			get { return GetIcon("IconEmpty"); }
		}

		internal static Icon IconError
		{
			get { return GetIcon("IconError"); }
		}

		internal static Icon IconFolderGray
		{
			get { return GetIcon("IconFolderGray"); }
		}

		internal static Icon IconFolderPlaceholder
		{
			get { return GetIcon("IconFolderPlaceholder"); }
		}

		internal static Icon IconLoadFromDisk
		{
			get { return GetIcon("IconLoadFromDisk"); }
		}

		internal static Icon IconNetworkAdapter
		{
			get { return GetIcon("IconNetworkAdapter"); }
		}

		internal static Icon IconNetworkAdapterNew
		{
			get { return GetIcon("IconNetworkAdapterNew"); }
		}

		internal static Icon IconNetworkAdapterSubnet
		{
			get { return GetIcon("IconNetworkAdapterSubnet"); }
		}

		/// <summary>
		/// The only icon property that returns a Bitmap. It loads the icon through GetIcon and
		/// converts it with ToBitmap, which creates a new Bitmap of the icon's size, so the result
		/// can go wherever an Image is expected.
		/// </summary>
		internal static Bitmap IconRefresh
		{
			get { return GetIcon("IconRefresh").ToBitmap(); }
		}

		internal static Icon IconSaveToDisk
		{
			get { return GetIcon("IconSaveToDisk"); }
		}

		internal static Icon IconSendEcho
		{
			get { return GetIcon("IconSendEcho"); }
		}

		/// <summary>
		/// IconChecked and IconUnchecked are separate resources, loaded on separate reads. A caller
		/// that switches between them by reading the property each time creates a new Icon on every
		/// switch.
		/// </summary>
		internal static Icon IconUnchecked
		{
			get { return GetIcon("IconUnchecked"); }
		}
	}
}
