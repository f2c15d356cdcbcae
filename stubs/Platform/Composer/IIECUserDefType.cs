// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IIECUserDefType : PELTELOR.ElreVia.Composer.IIECType
    {
        string Name { get; }

        PELTELOR.ElreVia.Composer.ISourcePos Pos { get; }
        string GetQualifiedName(int projectHandle, System.Guid empty);
    }
}
