// Stand-in for the platform's service tag enumerator: walks the tags of a service reply or of a
// complex tag.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IServiceTagEnumerator
    {
        IServiceTagReader Current { get; }

        bool MoveNext();
    }
}
