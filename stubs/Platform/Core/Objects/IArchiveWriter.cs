// Stand-in for the platform: stores an archivable object with its serializable values.
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IArchiveWriter
    {
        void Initialize(Stream stream, Encoding encoding);

        void Initialize(string stFileName, Encoding encoding);

        void Save(IArchivable obj);
    }
}
