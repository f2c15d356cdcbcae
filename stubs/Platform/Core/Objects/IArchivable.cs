// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// An object whose state the archive stores as named values.
    /// </summary>
    public interface IArchivable
    {
        string[] SerializableValueNames { get; }

        object GetSerializableValue(string stValueName);

        void SetSerializableValue(string stValueName, object value);

        void BeforeSerialize();

        void AfterDeserialize();
    }
}
