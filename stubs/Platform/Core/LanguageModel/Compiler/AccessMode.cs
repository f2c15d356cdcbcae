// Stand-in for the platform's compiler: how the code generator is to access a variable.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class AccessMode : IAccessMode
    {
        public AccessMode(AccessModeFlags flags)
        {
            Flags = flags;
        }

        public AccessModeFlags Flags { get; private set; }

        public bool GetAccessMode(AccessModeFlags flag)
        {
            return (Flags & flag) != 0;
        }
    }
}
