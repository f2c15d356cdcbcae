// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class ETCConstants
    {
        public static int ETC_AUTOCONFIG { get; set; }

        public static int ETC_PHYSADRPARAADR { get; set; }

        public static int ETC_COMPLETEACCESS { get; set; }

        public static int MODULE_TYPE { get; set; }

        public static int ETC_PORTNUMBER { get; set; }

        public static int SLAVE_TYPE { get; set; }

        public static int ETC_VENDORIDSLAVE { get; set; }

        public static object ETC_CHECKVENDORID { get; set; }

        public static int ETC_PRODUCTCODESLAVE { get; set; }

        public static object ETC_CHECKPRODUCTID { get; set; }

        public static int ETC_CHECKREVISIONNBR { get; set; }

        public static int ETC_SERIALOFSLAVE { get; set; }

        public static int ETC_REVNUMBEROFSLAVE { get; set; }

        public static int ETC_AUTOINCPARAADR { get; set; }

        public static int ETC_USELRDLWR { get; set; }

        public static object ETC_SDOTIMEOUT { get; set; }

        public static object ETC_PDOASSIGN { get; set; }

        public static object ETC_PDOCONFIG { get; set; }

        public static object ETC_INITPREOPTIMEOUT { get; set; }

        public static object ETC_PREOPOPTIMEOUT { get; set; }

        public static object ETC_BACKTOINITTIMEOUT { get; set; }

        public static object ETC_BACKTOSAFEOPTIMEOUT { get; set; }

        public static object ETC_WATCHDOG_REG0400 { get; set; }

        public static object ETC_WATCHDOG_REG0410 { get; set; }

        public static object ETC_WATCHDOG_REG0420 { get; set; }

        public static int ETC_DC_ENABLE { get; set; }

        public static object ETC_ENABLE_SYNC0 { get; set; }

        public static object ETC_ENABLE_SYNC1 { get; set; }

        public static int ETC_DC_SYNC0CYCLETIME { get; set; }

        public static int ETC_DC_SYNC0SHIFTTIME { get; set; }

        public static int ETC_DC_SYNC1CYCLETIME { get; set; }

        public static int ETC_DC_SYNC1SHIFTTIME { get; set; }

        public static object ETC_DC_CYCLICUNITCONTROL { get; set; }

        public static object ETC_EEPROMBOOTSTRAP { get; set; }

        public static int ETC_MDPINPUTSOFFSET { get; set; }

        public static int ETC_MDPOUTPUTSOFFSET { get; set; }

        public static int MODULE_TYPE_PARENT { get; set; }

        public static int ETC_EOE_ENABLED { get; set; }

        public static object ETC_EOE_VIRTUALMACID { get; set; }

        public static int ETC_EOE_IPPORTENABLED { get; set; }

        public static int ETC_EOE_IPADDRESS { get; set; }

        public static object ETC_EOE_SUBNETMASK { get; set; }

        public static object ETC_EOE_DEFAULTGATEWAY { get; set; }

        public static object ETC_EOE_DNSSERVER { get; set; }

        public static object ETC_EOE_DNSNAME { get; set; }

        public static int ETC_OPTIONAL { get; set; }

        public static int ETC_STATIONALIAS { get; set; }

        public static object ETC_DEVICEIDENTMODE { get; set; }

        public static object ETC_DEVICEIDENTADO { get; set; }

        public static int ETC_FSOE_COPYDATA { get; set; }

        public static int ETC_MASTER_SYNCUNITLIST { get; set; }

        public static uint ETC_FMMUPARAADR { get; set; }

        public static int ETC_SYNCUNIT { get; set; }

        public static string ETC_DESCR_SYNCUNIT { get; set; }

        public static string FILEKEY_COMMON_XML { get; set; }

        public static string FILEKEY_COMMON_XML_DICT { get; set; }

        public static int LOGICAL_TYPE { get; set; }

        public static int ETC_MODULE_MODULEIDENT { get; set; }

        public static int ETC_NUMBER_OF_SDO_ADDRESS { get; set; }

        public static int ETC_SDO_START_ADDRESS { get; set; }

        public static string ETC_PARAMETERSECTION_SDO { get; set; }

        public static string CAN_PARAMETER_SDO_INDEX { get; set; }

        public static string CAN_PARAMETER_SDO_SUBINDEX { get; set; }

        public static string CAN_PARAMETER_SDO_SIZE { get; set; }

        public static string CAN_PARAMETER_SDO_VALUE { get; set; }

        public static string CAN_PARAMETER_SDO_ABORTIFERROR { get; set; }

        public static string CAN_PARAMETER_SDO_JUMPTOLINE { get; set; }

        public static string CAN_PARAMETER_SDO_LINE { get; set; }

        public static string CAN_PARAMETER_SDO_TRANSITION { get; set; }

        public static string CAN_PARAMETER_SDO_COMPLETE { get; set; }

        public static string ETC_PARAMETER_ENTRY_DEPENDONSLOT { get; set; }

        public static string ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP { get; set; }

        public static int ETC_SDO_START_ADDRESS_EXTENDED { get; set; }

        public static string DATA_TYPE_ARRAY_OF_CHAR { get; set; }

        public static string DATA_TYPE_ARRAY_OF_WCHAR { get; set; }

        public static int ETC_NUMBER_OF_IDN_ADDRESS { get; set; }

        public static int ETC_IDN_START_ADDRESS { get; set; }

        public static string ETC_PARAMETERSECTION_IDN { get; set; }

        public static string SERCOS_PARAMETER_QUAMEVIK_IDN { get; set; }

        public static string SERCOS_PARAMETER_QUAMEVIK_SIZE { get; set; }

        public static string SERCOS_PARAMETER_QUAMEVIK_VALUE { get; set; }

        public static string SERCOS_PARAMETER_QUAMEVIK_ABORTIFERROR { get; set; }

        public static string SERCOS_PARAMETER_QUAMEVIK_JUMPTOLINE { get; set; }

        public static string SERCOS_PARAMETER_QUAMEVIK_LINE { get; set; }

        public static string SERCOS_PARAMETER_QUAMEVIK_TRANSITION { get; set; }

        public static string SERCOS_PARAMETER_QUAMEVIK_CHN { get; set; }

        public static int ETC_IDN_START_ADDRESS_EXTENDED { get; set; }

        public static string CAN_STRUCT_SDO { get; set; }

        public static string ETC_NAME_NUMBER_OF_SDO_CONFIGS { get; set; }

        public static string SERCOS_STRUCT_IDN { get; set; }

        public static string ETC_NAME_NUMBER_OF_IDN_CONFIGS { get; set; }

        public static string FILEKEY_COMMON_EDS { get; set; }

        public static int MASTER_TYPE { get; set; }

        public static int ETC_MASTER_USELRW { get; set; }

        public static int ETC_MASTER_ENIIGNOREMANUALADDRESS { get; set; }

        public static int ETC_MASTER_ENABLETASKMESSAGE { get; set; }

        public static int ETC_MASTER_CYCLETIME { get; set; }

        public static int ETC_PIMAGEOUTADR { get; set; }

        public static int ETC_PIMAGEINADR { get; set; }

        public static int ETC_MASTER_SYNCWINDOWMONITORING { get; set; }

        public static int ETC_MASTER_USECYCLETIMES { get; set; }

        public static int ETC_MASTER_CYCLETIMESINPARAMETERS { get; set; }

        public static int ETC_MASTER_ENABLESYNCUNITS { get; set; }

        public static int ETC_MASTER_SYNCMODE { get; set; }

        public static int ETC_MASTER_CONFIGVERSION { get; set; }

        public static int ETC_MACADR1 { get; set; }

        public static int ETC_MACADR2 { get; set; }

        public static int ETC_MACADRDEST1 { get; set; }

        public static int ETC_MACADRDEST2 { get; set; }

        public static int ETC_MASTER_CUSTOMENIEXPORT { get; set; }

        public static int ETC_MAPNUMBEROFINPUTS { get; set; }

        public static int ETC_MAPNUMBEROFOUTPUTS { get; set; }

        public static int ETC_BUSTASKGUID { get; set; }

        public static int ETC_FMMUTASKLIST { get; set; }

        public static int ETC_FMMUTASKUSAGE { get; set; }

        public static uint ETC_INP { get; set; }

        public static uint ETC_OUT { get; set; }

        public static object ETC_MASTER_HIDEBROWSEBUTTON { get; set; }

        public static int ETC_MASTER_SELECTNETWORKBYNAME { get; set; }

        public static int ETC_MASTER_NETWORKNAME { get; set; }

        public static object ETC_MASTER_SLAVEAUTORESTART { get; set; }

        public static object ETC_MASTER_SYNCOFFSET { get; set; }

        public static int ETC_ENABLESECONDADAPTER { get; set; }

        public static int ETC_SECONDMACADR { get; set; }

        public static object ETC_SECONDMACADRDEST { get; set; }

        public static int ETC_MASTER_SECONDSELECTNETWORKBYNAME { get; set; }

        public static int ETC_MASTER_SECONDNETWORKNAME { get; set; }

        public static object ETC_MASTER_NETWORKNAMEWSTRING { get; set; }

        public static object ETC_MASTER_SECONDNETWORKNAMEWSTRING { get; set; }

        public static int ETC_FSOE_ADDRESS { get; set; }

        public static long ETC_FSOE_USERVERSION { get; set; }

        public static int ETC_FSOE_NUMBEROFCRCSLAVES { get; set; }

        public static int SAFETYPOSITIONID { get; set; }

        public static int ETC_FSOE_SAVECRCVALUE { get; set; }

        public static int ETC_FSOE_SAFETYPARAM { get; set; }

        public static string ETC_PARAMETER_PDO_NUMBEROFEXCLUDES { get; set; }

        public static string ETC_PARAMETER_PDO_NUMBEROFENTRIES { get; set; }

        public static string ETC_PARAMETER_PDO_INDEX { get; set; }

        public static string ETC_PARAMETER_PDO_NAME { get; set; }

        public static string ETC_PARAMETER_PDO_FIXED { get; set; }

        public static string ETC_PARAMETER_PDO_MANDATORY { get; set; }

        public static string ETC_PARAMETER_PDO_VIRTUAL { get; set; }

        public static string ETC_PARAMETER_PDO_SM { get; set; }

        public static string ETC_PARAMETER_PDO_SU { get; set; }

        public static string ETC_PARAMETER_PDO_DEPENDONSLOT { get; set; }

        public static string ETC_PARAMETER_PDO_DEPENDONSLOTGROUP { get; set; }

        public static string ETC_PARAMETER_PDO_OVERWRITTENBYMODULE { get; set; }

        public static string ETC_PARAMETER_ENTRY_NAME { get; set; }

        public static string ETC_PARAMETER_ENTRY_DATATYPE { get; set; }

        public static string ETC_PARAMETER_ENTRY_INDEX { get; set; }

        public static string ETC_PARAMETER_ENTRY_SUBINDEX { get; set; }

        public static string ETC_PARAMETER_ENTRY_SIZE { get; set; }

        public static int ETC_RXPDO_ENTRIES { get; set; }

        public static int ETC_RXPDO_INFOENTRIES { get; set; }

        public static int ETX_RXPDO_INCREMENT { get; set; }

        public static int ETC_TXPDO_ENTRIES { get; set; }

        public static int ETC_TXPDO_INFOENTRIES { get; set; }

        public static int ETC_MODULARDEVICE { get; set; }

        public static string ETC_NAME_MAPNUMBEROFOUTPUTS { get; set; }

        public static int ETC_MAPNUMBEROFOUTPUTINFOS { get; set; }

        public static string ETC_NAME_NUMBEROFOUTPUTINFO { get; set; }

        public static string ETC_NAME_MAPNUMBEROFINPUTS { get; set; }

        public static int ETC_MAPNUMBEROFINPUTSINFOS { get; set; }

        public static string ETC_NAME_NUMBEROFINPUTINFO { get; set; }

        public static uint ETC_SYNCMANPARAADR { get; set; }

        public static string ETC_PARAMETER_SYNC_PHYSADDR { get; set; }

        public static string ETC_PARAMETER_SYNC_LENGTH { get; set; }

        public static string ETC_PARAMETER_SYNC_TYPE { get; set; }

        public static string ETC_PARAMETER_SYNC_FLAGCTRL { get; set; }

        public static string ETC_PARAMETER_MMU_LENGTH { get; set; }

        public static string ETC_PARAMETER_MMU_PHYSSTARTADR { get; set; }

        public static string ETC_PARAMETER_MMU_ACCESS { get; set; }

        public static string ETC_PARAMETER_MMU_STARTBIT { get; set; }

        public static string ETC_PARAMETER_MMU_ENDBIT { get; set; }

        public static string ETC_PARAMETER_MMU_FLAGS { get; set; }

        public static string ETC_PARAMETER_PDO_EXCLUDE { get; set; }

        public static string ETC_PARAMETER_PDO_ENTRY { get; set; }

        public static string ETC_PARAMETER_PDO_INFO { get; set; }

        public static string ETC_PARAMETER_ENTRY_OFFSET { get; set; }

        public static string ETC_PARAMETER_ENTRY_DEFAULT { get; set; }

        public static string ETC_PARAMETER_ENTRY_COMMENT { get; set; }

        public static int ETC_NORXPDO { get; set; }

        public static int ETC_NOTXPDO { get; set; }

        public static string ETC_PARAMETER_PDO_TYPE_RXTX { get; set; }

        public static int ETC_DC_SYNC0CYCLEFACTOR { get; set; }

        public static int ETC_DC_SYNC1CYCLEFACTOR { get; set; }

        public static int ETC_DC_SYNC0SHIFTFACTOR { get; set; }

        public static int ETC_DC_SYNC1SHIFTFACTOR { get; set; }

        public static int ETC_INVISIBLE { get; set; }
        public static string LANG_DE { get; set; }

        public static string LANG_E { get; set; }

        public static long ETC_PORTSTATUS { get; set; }

        public static string ETC_DESCR_STATIONALIAS { get; set; }

        public static int ETC_MASTER_SCANALIASADDRESS { get; set; }

        public static string ETC_PARAMETERSECTION_RX { get; set; }

        public static object ETC_PORTNAME { get; set; }

        public static string ETC_NAME_PORTNAME { get; set; }

        public static string ETC_PARAMETER_PORTNAME { get; set; }

        public static string ETC_NAME_PORTNUMBER { get; set; }

        public static string ETC_PARAMETER_PORTNUMBER { get; set; }

        public static string ETC_PARAMETER_PORTINTERFACE1 { get; set; }

        public static string ETC_PARAMETER_IDN_CONFIG { get; set; }

        public static string ETC_PARAMETER_SDO_CONFIG { get; set; }

        public static object ETC_ENDBITFIRSTINPUT { get; set; }

        public static string ETC_NAME_ENDBITOFFIRSTINPUT { get; set; }

        public static string ETC_PARAMETER_ENDBITOF1INPUT { get; set; }

        public static object ETC_STARTBITFIRSTINPUT { get; set; }

        public static string ETC_NAME_STARTBITOFFIRSTINPUT { get; set; }

        public static string ETC_PARAMETER_STARTBITOF1INPUT { get; set; }

        public static object ETC_LENGTHFIRSTINPUT { get; set; }

        public static string ETC_NAME_LENGTHOF1INPUT { get; set; }

        public static string ETC_PARAMETER_LENGTHOF1INPUT { get; set; }

        public static object ETC_PHYSICALADDRESSOF1_INPUT { get; set; }

        public static string ETC_NAME_PHYADDOF1INPUT { get; set; }

        public static string ETC_PARAMETER_PHYSADDROF1INPUT { get; set; }

        public static string ETC_PARAMETER_INPUTINFO { get; set; }

        public static string ETC_PARAMETER_MAPNUMBEROFINPUTS { get; set; }

        public static object ETC_ENDBITFIRSTOUTPUT { get; set; }

        public static string ETC_NAME_ENDBITOFFIRSTOUTPUT { get; set; }

        public static string ETC_PARAMETER_ENDBITOF1OUTPUT { get; set; }

        public static object ETC_STARTBITFIRSTOUTPUT { get; set; }

        public static string ETC_NAME_STARTBITOFFIRSTOUTPUT { get; set; }

        public static string ETC_PARAMETER_STARTBITOF1OUTPUT { get; set; }

        public static object ETC_LENGTHFIRSTOUTPUT { get; set; }

        public static string ETC_NAME_LENGTHOF1OUTPUT { get; set; }

        public static string ETC_PARAMETER_LENGTHOF1OUTPUT { get; set; }

        public static object ETC_PHYSICALADDRESSOF1_OUTPUT { get; set; }

        public static string ETC_NAME_PHYADDOF1OUTPUT { get; set; }

        public static string ETC_PARAMETER_PHYSADDROF1OUTPUT { get; set; }

        public static string ETC_PARAMETER_OUTPUTINFO { get; set; }

        public static string ETC_PARAMETER_MAPNUMBEROFOUTPUTS { get; set; }

        public static string ETC_PARAMETER_MMU_LOGICALSTARTBIT { get; set; }

        public static string ETC_PARAMETER_MMU_GLOBSTARTADR { get; set; }

        public static string ETC_NAME_FMMUPARAADR { get; set; }

        public static string ETC_PARAMETER_FMMUPARAADR { get; set; }

        public static string ETC_NAME_MMU_FLAGS { get; set; }

        public static string ETC_NAME_MMU_ACCESS { get; set; }

        public static string ETC_NAME_MMU_LOGICALSTARTBIT { get; set; }

        public static string ETC_NAME_MMU_PHYSSTARTADR { get; set; }

        public static string ETC_NAME_MMU_ENDBIT { get; set; }

        public static string ETC_NAME_MMU_STARTBIT { get; set; }

        public static string ETC_NAME_MMU_LENGTH { get; set; }

        public static string ETC_NAME_MMU_GLOBSTARTADR { get; set; }

        public static string ETC_PARAMETERSECTION_FMMU { get; set; }

        public static string ETC_PARAMETER_SYNC_VIRTUAL { get; set; }

        public static string ETC_PARAMETER_SYNC_FLAGEVENT { get; set; }

        public static string ETC_PARAMETER_SYNC_FLAGTYPE { get; set; }

        public static string ETC_NAME_SYNC_VIRTUAL { get; set; }

        public static string ETC_NAME_SYNC_TYPE { get; set; }

        public static string ETC_NAME_SYNC_FLAGCTRL { get; set; }

        public static string ETC_NAME_SYNC_FLAGEVENT { get; set; }

        public static string ETC_NAME_SYNC_FLAGTYPE { get; set; }

        public static string ETC_NAME_SYNC_LENGTH { get; set; }

        public static string ETC_NAME_SYNC_PHYSADDR { get; set; }

        public static string ETC_NAME_SYNCMANPARAADR { get; set; }

        public static string ETC_PARAMETER_SYNCMANPARAADR { get; set; }

        public static string ETC_PARAMETERSECTION_SYNC { get; set; }

        public static string ETC_PARAMETER_ENTRY_OVERWRITTENBYMODULE { get; set; }

        public static string ETC_PARAMETERSECTION_TX { get; set; }

        public static string ETC_NAME_DC_SYNC1CYCLETIME { get; set; }

        public static string ETC_PARAMETER_DC_SYNC1CYCLETIME { get; set; }

        public static string ETC_NAME_DC_SYNC1_ENABLE { get; set; }

        public static string ETC_PARAMETER_DC_ENABLE_SYNC1 { get; set; }

        public static string ETC_NAME_DC_SYNC0_ENABLE { get; set; }

        public static string ETC_PARAMETER_DC_ENABLE_SYNC0 { get; set; }

        public static string ETC_NAME_DC_ENABLE { get; set; }

        public static string ETC_PARAMETER_DC_ENABLE { get; set; }

        public static string ETC_NAME_DC_SYNC0CYCLETIME { get; set; }

        public static string ETC_PARAMETER_DC_SYNC0CYCLETIME { get; set; }

        public static string ETC_NAME_DC_CYCLICUNITCONTROL { get; set; }

        public static string ETC_PARAMETER_DC_CYCLICUNITCONTROL { get; set; }

        public static string ETC_NAME_DC_SYNC1SHIFTTIME { get; set; }

        public static string ETC_PARAMETER_DC_SYNC1SHIFTTIME { get; set; }

        public static string ETC_NAME_DC_SYNC0SHIFTTIME { get; set; }

        public static string ETC_PARAMETER_DC_SYNC0SHIFTTIME { get; set; }

        public static string ETC_NAME_DC_SHIFT1_FACTOR { get; set; }

        public static string ETC_PARAMETER_DC_SYNC1SHIFTFACTOR { get; set; }

        public static string ETC_NAME_DC_SHIFT0_FACTOR { get; set; }

        public static string ETC_PARAMETER_DC_SYNC0SHIFTFACTOR { get; set; }

        public static string ETC_NAME_DC_SYNC1_FACTOR { get; set; }

        public static string ETC_PARAMETER_DC_SYNC1CYCLEFACTOR { get; set; }

        public static string ETC_NAME_DC_SYNC0_FACTOR { get; set; }

        public static string ETC_PARAMETER_DC_SYNC0CYCLEFACTOR { get; set; }

        public static object ETC_DC_SETTING { get; set; }

        public static string ETC_PARAMETERSECTION_DC { get; set; }

        public static string ETC_NAME_WATCHDOG_REG0420 { get; set; }

        public static string ETC_PARAMETER_WATCHDOG_REG0420 { get; set; }

        public static string ETC_NAME_WATCHDOG_REG0410 { get; set; }

        public static string ETC_PARAMETER_WATCHDOG_REG0410 { get; set; }

        public static string ETC_NAME_WATCHDOG_REG0400 { get; set; }

        public static string ETC_PARAMETER_WATCHDOG_REG0400 { get; set; }

        public static string ETC_DESCR_COMPLETEACCESS { get; set; }

        public static string ETC_PARAMETER_COMPLETEACCESS { get; set; }

        public static string ETC_DESCR_PDOCONFIG { get; set; }

        public static string ETC_PARAMETER_PDOCONFIG { get; set; }

        public static string ETC_DESCR_PDOASSIGN { get; set; }

        public static string ETC_PARAMETER_PDOASSIGN { get; set; }

        public static string ETC_NAME_BOOTSTRAP { get; set; }

        public static string ETC_PARAMETER_BOOTSTRAP { get; set; }

        public static string ETC_NAME_BACKTOSAFEOPTIMEOUT { get; set; }

        public static string ETC_PARAMETER_BACKTOSAFEOPTIMEOUT { get; set; }

        public static string ETC_NAME_BACKTOINITTIMEOUT { get; set; }

        public static string ETC_PARAMETER_BACKTOINITTIMEOUT { get; set; }

        public static string ETC_NAME_MAILBOXTIMEOUT { get; set; }

        public static string ETC_PARAMETER_MAILBOXTIMEOUT { get; set; }

        public static string ETC_NAME_SAFEOPTIMEOUT { get; set; }

        public static string ETC_PARAMETER_SAFEOPTIMEOUT { get; set; }

        public static string ETC_NAME_PREOPTIMEOUT { get; set; }

        public static string ETC_PARAMETER_PREOPTIMEOUT { get; set; }

        public static object ETC_SLAVEDIAGSTRINGACK { get; set; }

        public static object ETC_SLAVEDIAGSTRING { get; set; }

        public static int ETC_DOWNLOADSLOTCONFIG { get; set; }

        public static string ETC_NAME_DOWNLOADMODULEIDENTLIST { get; set; }

        public static string ETC_PARAMETER_DOWNLOADMODULEIDENTLIST { get; set; }

        public static object ETC_MAILBOXCAPABILITIES { get; set; }

        public static string ETC_NAME_MAILBOXCAPABILITIES { get; set; }

        public static string ETC_PARAMETER_MAILBOXCAPABILITIES { get; set; }

        public static int ETC_MODULE_MODULEPDOGROUP { get; set; }

        public static string ETC_NAME_MODULEPDOGROUP { get; set; }

        public static string ETC_PARAMETER_MODULEPDOGROUP { get; set; }

        public static object ETC_ASSIGNTOPDI { get; set; }

        public static string ETC_NAME_ASSIGNTOPDI { get; set; }

        public static string ETC_PARAMETER_ASSIGNTOPDI { get; set; }

        public static string ETC_NAME_USELRDLWR { get; set; }

        public static string ETC_PARAMETER_USELRDLWR { get; set; }

        public static string ETC_NAME_AUTOINCPARAADR { get; set; }

        public static string ETC_PARAMETER_AUTOINCPARAADR { get; set; }

        public static string ETC_NAME_PHYSADRPARAADR { get; set; }

        public static string ETC_PARAMETER_PHYSADRPARAADR { get; set; }

        public static string ETC_NAME_SERIALOFSLAVE { get; set; }

        public static string ETC_PARAMETER_SERIALOFSLAVE { get; set; }

        public static string ETC_NAME_REVNUMBEROFSLAVE { get; set; }

        public static string ETC_PARAMETER_REVNUMBEROFSLAVE { get; set; }

        public static string ETC_NAME_INVISIBLE { get; set; }

        public static string ETC_PARAMETER_INVISIBLE { get; set; }

        public static string ETC_NAME_REVISIONCODECHECK { get; set; }

        public static string ETC_PARAMETER_REVISIONCODECHECK { get; set; }

        public static string ETC_NAME_VENDORCODECHECK { get; set; }

        public static string ETC_PARAMETER_VENDORCODECHECK { get; set; }

        public static string ETC_NAME_PRODUCTCODECHECK { get; set; }

        public static string ETC_PARAMETER_PRODUCTCODECHECK { get; set; }

        public static string ETC_NAME_PRODUCTCODESLAVE { get; set; }

        public static string ETC_PARAMETER_PRODUCTCODESLAVE { get; set; }

        public static string ETC_NAME_VENDORIDSLAVE { get; set; }

        public static string ETC_PARAMETER_VENDORIDSLAVE { get; set; }

        public static object ETC_IDENTITYPARA { get; set; }

        public static string ETC_NAME_IDENTITYPARA { get; set; }

        public static string ETC_PARAMETER_IDENTITYPARA { get; set; }

        public static string ETC_PARAMETERSECTION_GENERAL { get; set; }

        public static string ETC_PREFX_ETC_PARAMETER_MMU_FLAGS { get; set; }

        public static string ETC_PREFX_ETC_PARAMETER_MMU_ACCESS { get; set; }

        public static string ETC_PREFX_ETC_PARAMETER_MMU_LOGICALSTARTBIT { get; set; }

        public static string ETC_PREFX_ETC_PARAMETER_MMU_PHYSSTARTADR { get; set; }

        public static string ETC_PREFX_ETC_PARAMETER_MMU_ENDBIT { get; set; }

        public static string ETC_PREFX_ETC_PARAMETER_MMU_STARTBIT { get; set; }

        public static string ETC_PREFX_ETC_PARAMETER_MMU_LENGTH { get; set; }

        public static string ETC_PREFX_ETC_PARAMETER_MMU_GLOBSTARTADR { get; set; }

        public static string PREFIX_TFMMU { get; set; }

        public static string ETC_PREFX_PARAMETER_SYNC_VIRTUAL { get; set; }

        public static string ETC_PREFX_PARAMETER_SYNC_RESERVED { get; set; }

        public static string ETC_PREFX_PARAMETER_SYNC_FLAGCTRL { get; set; }

        public static string ETC_PREFX_PARAMETER_SYNC_FLAGEVENT { get; set; }

        public static string ETC_PREFX_PARAMETER_SYNC_FLAGTYPE { get; set; }

        public static string ETC_PREFX_PARAMETER_SYNC_LENGTH { get; set; }

        public static string ETC_PREFX_PARAMETER_SYNC_PHYSADDR { get; set; }

        public static string PREFIX_TSYNCMGR { get; set; }

        public static int ETC_MODULE_MODULECLASS { get; set; }

        public static string ETC_NAME_MODULECLASS { get; set; }

        public static string ETC_PARAMETER_MODULECLASS { get; set; }

        public static string ETC_NAME_MODULEIDENT { get; set; }

        public static string ETC_PARAMETER_MODULEIDENT { get; set; }
        public enum ETC_IDENTIFICATION
        {
            AdoDeviceIdentification,
            ExplicitDeviceIdentification,
            StationAlias,
            None,
            Plain
        }
    }
}
