// Stand-in for the platform (declared from what its callers use).
// The services of an EtherCAT master that the EtherCAT part sends through the controller; its
// number goes into the request header. The CoE SDO request and response has five names in the
// part (its pages of several versions), all writing the one request layout.
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    public enum ETCOnlineServiceType
    {
        ETC_SERVICE_COE_REQUEST_RESPONSE = 1,
        CoE = ETC_SERVICE_COE_REQUEST_RESPONSE,
        ETCOnlineServiceCoE = ETC_SERVICE_COE_REQUEST_RESPONSE,
        SDO = ETC_SERVICE_COE_REQUEST_RESPONSE,
        eStartSDOUpDown = ETC_SERVICE_COE_REQUEST_RESPONSE,
        ETC_SERVICE_MAILBOX_WRITE = 2,
        FoEDownload = 3,
        EEPROMDownload = 4,
        EEPROMUpload = 5,
        FoEUpload = 6,
        opModeSDO = 7,
        SetAliasAddress = 8
    }
}
