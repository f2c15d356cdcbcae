/*
 * Gives typed static access to the localized texts, bitmaps and icons used by the CAN editors. One
 * ResourceManager is created on first use and shared by every property. Each property looks up its
 * key anew for the current Culture on every read: strings go through Get, and images come from
 * casting the result of GetObject. Nothing is cached here beyond what ResourceManager itself
 * keeps, so a change of Culture shows on the next read of any property.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// The texts of the CANbus and CANopen editors, from the Strings resources of this assembly.
	/// </summary>
	internal class Strings
	{
		/// <summary>
		/// Stays null until the first read of ResourceManager; after that the same instance serves
		/// every lookup for the life of the process, since nothing sets it back.
		/// </summary>
		private static ResourceManager s_resourceManager;

		/// <summary>
		/// The base name is this class's full name, PELTELOR.ElreVia.DeviceEditorCANbus.Strings, so
		/// lookups succeed only if the embedded resources carry that name in this assembly or its
		/// satellite assemblies. Being internal, it also lets other classes of the assembly read
		/// keys that have no property here, passing Culture themselves.
		/// </summary>
		internal static ResourceManager ResourceManager
		{
			get
			{
				// Creating the manager loads nothing yet; if no resources with the base name
				// exist, the failure shows as a MissingManifestResourceException at the first
				// GetString or GetObject call, not at this line.
				if (s_resourceManager == null)
					s_resourceManager = new ResourceManager(typeof(Strings).FullName, typeof(Strings).Assembly);
				return s_resourceManager;
			}
		}

		/// <summary>
		/// Shared by every editor in the assembly because it is static. While it is null,
		/// ResourceManager uses the calling thread's current UI culture, so two threads may see
		/// different languages; once set, all reads use it. Lookups fall back from a specific
		/// culture to its parent and then to the neutral resources.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// Private, so code outside this class reaches a text only through a named property or by
		/// calling ResourceManager directly. A key with no entry anywhere in the culture chain
		/// gives null, which the properties pass on unchanged.
		/// </summary>
		private static string Get(string stName)
		{
			// GetString throws ArgumentNullException for a null name, but every property here
			// passes a nonempty literal, so that case cannot arise through them.
			return ResourceManager.GetString(stName, Culture);
		}

		/// <summary>
		/// Image properties cast the object from GetObject. A key with no entry gives a null
		/// Bitmap, while an entry of another type throws InvalidCastException when the property is
		/// read, not when the class loads.
		/// </summary>
		internal static Bitmap Add { get { return (Bitmap)ResourceManager.GetObject("Add", Culture); } }
		/// <summary>
		/// In every string property the key literal equals the property name. The literal, not the
		/// property name, decides the lookup, so renaming one without the other makes the property
		/// return null.
		/// </summary>
		internal static string BusAddressString_CANopen { get { return Get("BusAddressString_CANopen"); } }
		/// <summary>
		/// Each read is a fresh lookup, so a caller that stores the returned text, for example as a
		/// page title, keeps the language that was current when it read it.
		/// </summary>
		internal static string BusEditorPageName { get { return Get("BusEditorPageName"); } }
		/// <summary>
		/// Images are looked up with the same Culture as texts, so a satellite assembly can replace
		/// an image for one language while the others fall back to the neutral one.
		/// </summary>
		internal static Bitmap CAN { get { return (Bitmap)ResourceManager.GetObject("CAN", Culture); } }
		internal static string CANManagerEditorPageName { get { return Get("CANManagerEditorPageName"); } }
		internal static string COBID1Tooltip { get { return Get("COBID1Tooltip"); } }
		internal static string COBID2Tooltip { get { return Get("COBID2Tooltip"); } }
		internal static string CRCMismatch { get { return Get("CRCMismatch"); } }
		internal static string CRCOK { get { return Get("CRCOK"); } }
		internal static string CRCWarning { get { return Get("CRCWarning"); } }
		/// <summary>
		/// Properties are kept in ordinal key order, in which uppercase letters come before
		/// lowercase, which is why ChangesUndone follows CRCWarning. A new key placed by that order
		/// keeps the list easy to scan and compare with the resource file.
		/// </summary>
		internal static string ChangesUndone { get { return Get("ChangesUndone"); } }
		/// <summary>
		/// The icon properties follow the image pattern with an Icon cast, so each of these entries
		/// must be stored as an icon rather than as a bitmap.
		/// </summary>
		internal static Icon CheckError { get { return (Icon)ResourceManager.GetObject("CheckError", Culture); } }
		internal static Icon CheckOK { get { return (Icon)ResourceManager.GetObject("CheckOK", Culture); } }
		internal static Icon CheckWarning { get { return (Icon)ResourceManager.GetObject("CheckWarning", Culture); } }
		internal static string CheckboxResetSubIndex { get { return Get("CheckboxResetSubIndex"); } }
		internal static string ConfigCRCMismatch { get { return Get("ConfigCRCMismatch"); } }
		internal static string ConfigCRCOK { get { return Get("ConfigCRCOK"); } }
		internal static string ConfigurationOK { get { return Get("ConfigurationOK"); } }
		internal static string ConvertingConfig { get { return Get("ConvertingConfig"); } }
		internal static string DataObjectNotSet { get { return Get("DataObjectNotSet"); } }
		internal static Bitmap Delete { get { return (Bitmap)ResourceManager.GetObject("Delete", Culture); } }
		internal static string DeviceNotFound { get { return Get("DeviceNotFound"); } }
		internal static string Devices { get { return Get("Devices"); } }
		internal static string DowngradeWarning3500 { get { return Get("DowngradeWarning3500"); } }
		internal static string EDSFileNotFound { get { return Get("EDSFileNotFound"); } }
		internal static Bitmap Edit { get { return (Bitmap)ResourceManager.GetObject("Edit", Culture); } }
		/// <summary>
		/// Returns an Icon resource, not text, although most neighbors are strings; code that
		/// expects a string here fails to compile because the property type is Icon.
		/// </summary>
		internal static Icon Enabled { get { return (Icon)ResourceManager.GetObject("Enabled", Culture); } }
		internal static string ErrorBaudrateNotSupported { get { return Get("ErrorBaudrateNotSupported"); } }
		internal static string ErrorCobIDOutsideRange { get { return Get("ErrorCobIDOutsideRange"); } }
		internal static string ErrorDoubleCobID { get { return Get("ErrorDoubleCobID"); } }
		internal static string ErrorHeartbeatConsumerTiming { get { return Get("ErrorHeartbeatConsumerTiming"); } }
		internal static string ErrorHeartbeatTiming { get { return Get("ErrorHeartbeatTiming"); } }
		internal static string ErrorInvalidValue { get { return Get("ErrorInvalidValue"); } }
		internal static string ErrorMultipleSyncProducer { get { return Get("ErrorMultipleSyncProducer"); } }
		internal static string ErrorNoHeartbeatProducer { get { return Get("ErrorNoHeartbeatProducer"); } }
		internal static string ErrorNodeGuardingTiming { get { return Get("ErrorNodeGuardingTiming"); } }
		internal static string ErrorNodeIdDouble { get { return Get("ErrorNodeIdDouble"); } }
		internal static string ErrorOnlineServicesNotPossibleDtmIsOnline { get { return Get("ErrorOnlineServicesNotPossibleDtmIsOnline"); } }
		internal static string ErrorOnlineServicesNotPossibleNoExpertMode { get { return Get("ErrorOnlineServicesNotPossibleNoExpertMode"); } }
		internal static string ErrorReadingParams { get { return Get("ErrorReadingParams"); } }
		internal static string ErrorSDOChannelDoubleID { get { return Get("ErrorSDOChannelDoubleID"); } }
		internal static string ErrorSavingParams { get { return Get("ErrorSavingParams"); } }
		internal static string ErrorSdoWriteWithZeroBytes { get { return Get("ErrorSdoWriteWithZeroBytes"); } }
		internal static string ErrorSelfReferencingConsumer { get { return Get("ErrorSelfReferencingConsumer"); } }
		internal static string ErrorSyncTiming { get { return Get("ErrorSyncTiming"); } }
		/// <summary>
		/// Keys with an underscore after Error sort below every Error key followed by a letter,
		/// because '_' comes after all uppercase letters in ordinal order.
		/// </summary>
		internal static string Error_AddingDeviceToRepository { get { return Get("Error_AddingDeviceToRepository"); } }
		internal static string Error_DCFBaudrateWrong { get { return Get("Error_DCFBaudrateWrong"); } }
		internal static string Error_FDT_Blocked { get { return Get("Error_FDT_Blocked"); } }
		internal static string Error_FDT_Busy { get { return Get("Error_FDT_Busy"); } }
		internal static string Error_InvalidName { get { return Get("Error_InvalidName"); } }
		internal static string Error_MappingDoesNotFit { get { return Get("Error_MappingDoesNotFit"); } }
		internal static string Error_MissingDevdesc { get { return Get("Error_MissingDevdesc"); } }
		internal static string Error_MissingEds { get { return Get("Error_MissingEds"); } }
		internal static string Error_NoConnection { get { return Get("Error_NoConnection"); } }
		internal static string Error_NoLicense { get { return Get("Error_NoLicense"); } }
		internal static string Error_Plugin_Missing { get { return Get("Error_Plugin_Missing"); } }
		internal static string Error_SDOError { get { return Get("Error_SDOError"); } }
		internal static string Error_SDOErrorTimeout { get { return Get("Error_SDOErrorTimeout"); } }
		internal static string Error_SDOWrite_OK { get { return Get("Error_SDOWrite_OK"); } }
		internal static string Error_TIMEIntervall { get { return Get("Error_TIMEIntervall"); } }
		internal static string Error_Unkown_service { get { return Get("Error_Unkown_service"); } }
		internal static string Error_UpdatingCobIdInDtm { get { return Get("Error_UpdatingCobIdInDtm"); } }
		internal static string Error_Value { get { return Get("Error_Value"); } }
		internal static string Errors { get { return Get("Errors"); } }
		internal static string FixTimings { get { return Get("FixTimings"); } }
		internal static string HeartbeatConsumingBtnName { get { return Get("HeartbeatConsumingBtnName"); } }
		internal static string HeartbeatProducerNodeID { get { return Get("HeartbeatProducerNodeID"); } }
		internal static string Heartbeat_Enable { get { return Get("Heartbeat_Enable"); } }
		internal static string Heartbeat_NodeID { get { return Get("Heartbeat_NodeID"); } }
		internal static string Heartbeat_Time { get { return Get("Heartbeat_Time"); } }
		internal static string InfoAutoErrorSolving { get { return Get("InfoAutoErrorSolving"); } }
		internal static string InvalidCOBIDFormula { get { return Get("InvalidCOBIDFormula"); } }
		internal static string InvertedDataObject { get { return Get("InvertedDataObject"); } }
		internal static string MaxNumberOfMappingsReached { get { return Get("MaxNumberOfMappingsReached"); } }
		internal static string MaxSizeOfPdoReached { get { return Get("MaxSizeOfPdoReached"); } }
		internal static string MaxSizeOfSRDOReached { get { return Get("MaxSizeOfSRDOReached"); } }
		internal static string ModuleEditorPageName { get { return Get("ModuleEditorPageName"); } }
		internal static Bitmap MoveDown { get { return (Bitmap)ResourceManager.GetObject("MoveDown", Culture); } }
		internal static Bitmap MoveUp { get { return (Bitmap)ResourceManager.GetObject("MoveUp", Culture); } }
		internal static string NoError { get { return Get("NoError"); } }
		internal static string NoInverseDataObject { get { return Get("NoInverseDataObject"); } }
		internal static string NoMappingObjectSet { get { return Get("NoMappingObjectSet"); } }
		internal static string NoPlainDataObject { get { return Get("NoPlainDataObject"); } }
		internal static string NoReleasedCANopenStack { get { return Get("NoReleasedCANopenStack"); } }
		internal static string NoSafetyDatatypes { get { return Get("NoSafetyDatatypes"); } }
		internal static string NoSupportedConfigVersion { get { return Get("NoSupportedConfigVersion"); } }
		internal static string No_Gateway { get { return Get("No_Gateway"); } }
		internal static string PDO_ColumnBitLength { get { return Get("PDO_ColumnBitLength"); } }
		internal static string PDO_ColumnName { get { return Get("PDO_ColumnName"); } }
		internal static string PDO_ColumnObject { get { return Get("PDO_ColumnObject"); } }
		internal static string PlainDataObject { get { return Get("PlainDataObject"); } }
		internal static string PrepareConversion { get { return Get("PrepareConversion"); } }
		internal static string ReadonlyInEDS { get { return Get("ReadonlyInEDS"); } }
		internal static string ReallyDeleteQuestion { get { return Get("ReallyDeleteQuestion"); } }
		internal static string RefreshTimeRxInputHint { get { return Get("RefreshTimeRxInputHint"); } }
		internal static string RefreshTimeTooltip { get { return Get("RefreshTimeTooltip"); } }
		internal static string RemoteDeviceCRCPageName { get { return Get("RemoteDeviceCRCPageName"); } }
		internal static string RemoteDeviceEditorPageName { get { return Get("RemoteDeviceEditorPageName"); } }
		internal static string RemoteDevicePDOPageName { get { return Get("RemoteDevicePDOPageName"); } }
		internal static string RemoteDevicePDOSimpePageName { get { return Get("RemoteDevicePDOSimpePageName"); } }
		internal static string RemoteDeviceSDOPageName { get { return Get("RemoteDeviceSDOPageName"); } }
		internal static string RemoteDeviceSRDOPageName { get { return Get("RemoteDeviceSRDOPageName"); } }
		internal static string ResetSubTooltip1 { get { return Get("ResetSubTooltip1"); } }
		internal static string ResetSubTooltip2 { get { return Get("ResetSubTooltip2"); } }
		internal static string ResetSubTooltip3 { get { return Get("ResetSubTooltip3"); } }
		internal static string ResetSubTooltipDefault { get { return Get("ResetSubTooltipDefault"); } }
		internal static string RevertingChanges { get { return Get("RevertingChanges"); } }
		internal static string SCTTooltip { get { return Get("SCTTooltip"); } }
		internal static string SCTTxInputHint { get { return Get("SCTTxInputHint"); } }
		internal static string SDOChannel { get { return Get("SDOChannel"); } }
		internal static string SDOChannelBtnName { get { return Get("SDOChannelBtnName"); } }
		internal static string SDOChannel_Channel { get { return Get("SDOChannel_Channel"); } }
		internal static string SDOChannel_ClientCOBID { get { return Get("SDOChannel_ClientCOBID"); } }
		internal static string SDOChannel_Enable { get { return Get("SDOChannel_Enable"); } }
		internal static string SDOChannel_NodeID { get { return Get("SDOChannel_NodeID"); } }
		internal static string SDOChannel_ServerCOBID { get { return Get("SDOChannel_ServerCOBID"); } }
		internal static string SRDOMappingDatatypeMismatch { get { return Get("SRDOMappingDatatypeMismatch"); } }
		internal static string SRDOMappingLengthMismatch { get { return Get("SRDOMappingLengthMismatch"); } }
		internal static string SRDOMappingReadOnly { get { return Get("SRDOMappingReadOnly"); } }
		internal static string SRDOMappingSameObjects { get { return Get("SRDOMappingSameObjects"); } }
		internal static string SRDOMappingTooLarge { get { return Get("SRDOMappingTooLarge"); } }
		internal static string SRDOToolTip { get { return Get("SRDOToolTip"); } }
		internal static string SRDO_ColumnBitLength { get { return Get("SRDO_ColumnBitLength"); } }
		internal static string SRDO_ColumnInverseObject { get { return Get("SRDO_ColumnInverseObject"); } }
		internal static string SRDO_ColumnName { get { return Get("SRDO_ColumnName"); } }
		internal static string SRDO_ColumnObject { get { return Get("SRDO_ColumnObject"); } }
		internal static string SRVTTooltip { get { return Get("SRVTTooltip"); } }
		internal static string StackAndConfigVersionNotCompatible { get { return Get("StackAndConfigVersionNotCompatible"); } }
		internal static string ToolTipRPDOProcessByManager { get { return Get("ToolTipRPDOProcessByManager"); } }
		internal static string ToolTipTPDOProcessByManager { get { return Get("ToolTipTPDOProcessByManager"); } }
		/// <summary>
		/// These keys differ only in their trailing digits. A caller holding a transmission type
		/// number either picks the matching property itself or builds the key and calls
		/// ResourceManager.GetString, because Get is private.
		/// </summary>
		internal static string TransmissionType0 { get { return Get("TransmissionType0"); } }
		internal static string TransmissionType1_240 { get { return Get("TransmissionType1_240"); } }
		internal static string TransmissionType252 { get { return Get("TransmissionType252"); } }
		internal static string TransmissionType253 { get { return Get("TransmissionType253"); } }
		internal static string TransmissionType254 { get { return Get("TransmissionType254"); } }
		internal static string TransmissionType255 { get { return Get("TransmissionType255"); } }
		internal static string TreetableColumnAbort { get { return Get("TreetableColumnAbort"); } }
		internal static string TreetableColumnAccessType { get { return Get("TreetableColumnAccessType"); } }
		internal static string TreetableColumnBitLength { get { return Get("TreetableColumnBitLength"); } }
		internal static string TreetableColumnCRC { get { return Get("TreetableColumnCRC"); } }
		internal static string TreetableColumnComment { get { return Get("TreetableColumnComment"); } }
		internal static string TreetableColumnDefault { get { return Get("TreetableColumnDefault"); } }
		internal static string TreetableColumnDevicename { get { return Get("TreetableColumnDevicename"); } }
		internal static string TreetableColumnFormula { get { return Get("TreetableColumnFormula"); } }
		internal static string TreetableColumnIgnoreMismatch { get { return Get("TreetableColumnIgnoreMismatch"); } }
		internal static string TreetableColumnIndex { get { return Get("TreetableColumnIndex"); } }
		/// <summary>
		/// IndexSubIndex follows Index because, in ordinal order, a key sorts right after its own
		/// shorter prefix.
		/// </summary>
		internal static string TreetableColumnIndexSubIndex { get { return Get("TreetableColumnIndexSubIndex"); } }
		internal static string TreetableColumnJump { get { return Get("TreetableColumnJump"); } }
		internal static string TreetableColumnLine { get { return Get("TreetableColumnLine"); } }
		internal static string TreetableColumnName { get { return Get("TreetableColumnName"); } }
		internal static string TreetableColumnNextLine { get { return Get("TreetableColumnNextLine"); } }
		internal static string TreetableColumnNodeId { get { return Get("TreetableColumnNodeId"); } }
		internal static string TreetableColumnSubIndex { get { return Get("TreetableColumnSubIndex"); } }
		internal static string TreetableColumnSuggestion { get { return Get("TreetableColumnSuggestion"); } }
		internal static string TreetableColumnType { get { return Get("TreetableColumnType"); } }
		internal static string TreetableColumnValidationResult { get { return Get("TreetableColumnValidationResult"); } }
		internal static string TreetableColumnValue { get { return Get("TreetableColumnValue"); } }
		internal static string TreetableColumnWrongCobId { get { return Get("TreetableColumnWrongCobId"); } }
		internal static string UnknownConfigVersion { get { return Get("UnknownConfigVersion"); } }
		internal static string UnsupportedDatatype { get { return Get("UnsupportedDatatype"); } }
		internal static string UpdateQueryDifferentIDs { get { return Get("UpdateQueryDifferentIDs"); } }
		internal static string UpdateQueryKeepSettings { get { return Get("UpdateQueryKeepSettings"); } }
		internal static string UpdateStorageFormat { get { return Get("UpdateStorageFormat"); } }
		internal static string UseCurrentSetting { get { return Get("UseCurrentSetting"); } }
		/// <summary>
		/// Both the property name and the key keep the leading underscore, which makes the name a
		/// valid identifier even though the rest starts with digits; the literal must match the
		/// resource key exactly.
		/// </summary>
		internal static Bitmap _109_AllAnnotations_Info_24x24_72 { get { return (Bitmap)ResourceManager.GetObject("_109_AllAnnotations_Info_24x24_72", Culture); } }
		/// <summary>
		/// Lowercase keys sort after every uppercase and underscore key, so logo and safety close
		/// the list.
		/// </summary>
		internal static Bitmap logo { get { return (Bitmap)ResourceManager.GetObject("logo", Culture); } }
		/// <summary>
		/// Read as an Icon, unlike logo just above, so changing the stored resource type also
		/// requires changing this cast.
		/// </summary>
		internal static Icon safety { get { return (Icon)ResourceManager.GetObject("safety", Culture); } }
	}
}
