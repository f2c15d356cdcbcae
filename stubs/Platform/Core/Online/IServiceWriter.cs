// Stand-in for the platform's service writer: a complete service request.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IServiceWriter : IServiceNodeWriter
    {
        /// <summary>The bytes that may still be added before the request outgrows the communication buffer.</summary>
        int AvailableBytes { get; }

        int MaxContentSize { get; }
    }
}
