// Stand-in for the platform (declared from what its callers use).
using System.IO;

namespace PELTELOR.ElreVia.Core.Options
{
    public interface IOptionStorage2 : IOptionStorage
    {

        IOptionKey Load(Stream stream);

        void Save(object project, object stream);
    }
}
