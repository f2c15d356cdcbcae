// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    public enum ETCOnlineServiceType
    {
        ETC_SERVICE_COE_REQUEST_RESPONSE,
        ETC_SERVICE_MAILBOX_WRITE,
        eStartSDOUpDown,
        CoE,
        FoEDownload,
        EEPROMDownload,
        EEPROMUpload,
        FoEUpload,
        ETCOnlineServiceCoE,
        SDO,
        opModeSDO,
        SetAliasAddress
    }
}
