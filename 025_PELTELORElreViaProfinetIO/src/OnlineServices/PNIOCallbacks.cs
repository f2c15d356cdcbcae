using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
    /// <summary>Writes the request of a PROFINET online service (a command's Write).</summary>
    public delegate void PNIOWriterCallback(IDataNodeWriter writer, ProfinetOnlineService service);

    /// <summary>Reads the answer of a PROFINET online service (a command's Read); true ends the service.</summary>
    public delegate bool PNIOReaderCallback(IServiceTagReader reader, ProfinetOnlineService service);
}
