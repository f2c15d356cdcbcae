/*
 * A node that reports only whether it is read-only.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public interface IDNNode
    {
        bool ReadOnly { get; }
    }
}
