// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PLCopenXML
{
    public interface IPLCopenXMLImportService
    {
        void Import(int projectHandle, System.Guid objectGuid, PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLFile file, object children, bool arg4, PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLImportReporter plcOpenXmlImportReporter);

        PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLFile Open(System.IO.Stream baseStream);
    }
}
