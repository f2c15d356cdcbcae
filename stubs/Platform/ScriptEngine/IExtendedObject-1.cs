// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ScriptEngine
{
    public interface IExtendedObject<T>
    {
        T BaseObject { get; }
    }
}
