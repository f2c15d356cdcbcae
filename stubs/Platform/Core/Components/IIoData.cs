// Stand-in for the PROFINET external converter's I/O data of a submodule (declared from what its
// callers use): the GSDML input and output data items and the primary texts of their ids.
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IIoData
    {
        string IoStructureDescVersion { get; set; }

        string IoStructureDescCRC { get; set; }

        IODataT Input { get; set; }

        IODataT Output { get; set; }

        IDictionary<string, string> Texts { get; }
    }
}
