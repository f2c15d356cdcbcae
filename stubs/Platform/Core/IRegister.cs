// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IRegister
    {
        int Num { get; }

        IRegister PartnerReg { get; set; }

        RegisterType Type { get; }

        int Usage { get; }

        bool EverUsed { get; }

        void Free();

        void Use();
    }
}
