// Stand-in for the platform's new binary archive reader: the binary archive reader, registered
// under the type guid that the parts ask for when they read with a shared data storage.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
    [TypeGuid("{786C81E3-E4AF-43b8-A8E3-C458229C1E85}")]
    public class NewBinaryArchiveReader : BinaryArchiveReader
    {
    }
}
