// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface IName : PELTELOR.ElreVia.SFCObject.ISFCAttribute
    {
        System.Version Version { get; }

        System.Guid Guid { get; }

        string TextId { get; }

        string NeutralString { get; }

        object ToCharArray();
        PELTELOR.ElreVia.Utilities.IValue Value { get; }
    }
}
