// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IInputCodeGenerationData5 : PELTELOR.ElreVia.Core.IInputCodeGenerationData4
    {
        System.Guid OwningObject { get; }

        int ProjectHandle { get; }
    }
}
