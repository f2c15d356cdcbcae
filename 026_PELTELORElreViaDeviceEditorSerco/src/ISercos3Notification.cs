namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// The system interface under which Sercos3Notification is registered.
    /// </summary>
    public interface ISercos3Notification
    {
        void CheckData(System.Guid applicationGuid);
    }
}
