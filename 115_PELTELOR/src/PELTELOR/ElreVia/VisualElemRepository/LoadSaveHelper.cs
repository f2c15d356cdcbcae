// Reads and writes the repository's files
// (repository info, inputs, element descriptions, texts) as binary archives.
using System.IO;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal static class LoadSaveHelper
    {
        public static object LoadObject(Stream source)
        {
            IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
            reader.Initialize(source);
            return reader.Load();
        }

        public static void SaveObject(IArchivable obj, Stream target)
        {
            IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
            writer.Initialize(target, FileSystemRepositorySourceWrapper.ENCODING);
            writer.Save(obj);
            target.Flush();
        }

        /// <summary>Writes the object into a new file of that name (replacing one that exists).</summary>
        public static void SaveObject(IArchivable obj, string stFile)
        {
            using (FileStream target = new FileStream(stFile, FileMode.Create, FileAccess.Write))
                SaveObject(obj, target);
        }
    }
}
