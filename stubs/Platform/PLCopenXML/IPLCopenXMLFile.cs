// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PLCopenXML
{
    public interface IPLCopenXMLFile
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLImportObject> Objects { get; }
    }
}
