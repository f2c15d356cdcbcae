// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IDataTypes
    {
        string TYPE_STRING_DBP { get; }

        string TYPE_STRING_REAL { get; }

        string TYPE_STRING_DINT { get; }

        string TYPE_STRING_INT { get; }

        string TYPE_STRING_UDINT { get; }

        string TYPE_STRING_BIT { get; }

        string TYPE_STRING_BOOL { get; }
    }
}
