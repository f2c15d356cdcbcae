// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IArchivable
    {
        string[] SerializableValueNames { get; }

        void SetSerializableValue(string stValueName, object value);

        object GetSerializableValue(string arg0);
    }
}
