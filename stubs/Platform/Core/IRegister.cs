// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRegister
    {
        int Num { get; }

        PELTELOR.ElreVia.Core.IRegister PartnerReg { get; set; }

        PELTELOR.ElreVia.Core.RegisterType Type { get; }

        int Usage { get; }

        bool EverUsed { get; }

        void Free();

        void Use();
    }
}
