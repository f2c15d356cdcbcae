// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PLCopenXML
{
    public interface IPLCopenXMLFile
    {
        IEnumerable<IPLCopenXMLImportObject> Objects { get; }
    }
}
