/*
 * Declares SercosCCModel as a public class with no members.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class SercosCCModel
    {
    }
}
