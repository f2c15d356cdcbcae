// Stand-in for the platform: an object that the archive writers store as named values.
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IArchivable
    {
        string[] SerializableValueNames { get; }

        object GetSerializableValue(string stValueName);

        void SetSerializableValue(string stValueName, object value);

        void BeforeSerialize();

        void AfterDeserialize();
    }
}
