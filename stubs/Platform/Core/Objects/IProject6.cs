// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IProject6 : PELTELOR.ElreVia.Core.Objects.IProject5
    {
        event System.Action<PELTELOR.ElreVia.Core.IProject> WriteProtectionModeChanged;

        object Path { get; }

        bool ExplicitlySaved { get; set; }

        int GetWriteProtectionMode();

        void MakeWriteable(object released);

        void SetReadOnlyAttribute();
    }
}
