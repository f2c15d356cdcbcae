/*
 * Enumerates SERCOS data lengths of 2, 4 or 8 octets, single or as lists, plus 1-octet lists.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML
{
    public enum SERCOSDataLength
    {
        Octet2,
        Octet2List,
        Octet4,
        Octet4List,
        Octet8,
        Octet8List,
        Octet1List
    }
}
