// Stand-in for the platform's new binary archive writer: the binary archive writer, registered
// under the type guid that the parts ask for when they write with a shared data storage.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
    [TypeGuid("{0ac4fa61-b0f0-45ad-ac61-149faa314427}")]
    public class NewBinaryArchiveWriter : BinaryArchiveWriter
    {
    }
}
