// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IGenDevIOConnectionDecl
    {
        long ParameterID { get; }

        string ElemPath { get; }

        int? ConnectorID { get; }

        string IOID { get; }

        string ParentID { get; }
    }
}
