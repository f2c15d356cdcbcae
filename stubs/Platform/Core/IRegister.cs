// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    /// <summary>A processor register as the RISC front end and its back ends hand it around.</summary>
    public interface IRegister
    {
        uint Num { get; }

        IRegister PartnerReg { get; set; }

        RegisterType Type { get; }

        int Usage { get; }

        bool EverUsed { get; }

        void Free();

        void Use();
    }
}
