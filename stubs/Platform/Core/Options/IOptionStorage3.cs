// Stand-in for the platform (declared from what its callers use).
using System.IO;

namespace PELTELOR.ElreVia.Core.Options
{
    public interface IOptionStorage3 : IOptionStorage2
    {
        void Merge(IOptionKey optionKey, Stream stream);
    }
}
