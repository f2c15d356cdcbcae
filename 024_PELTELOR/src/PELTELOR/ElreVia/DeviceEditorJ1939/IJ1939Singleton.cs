using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The system instance of the J1939 editor: its notification handler, the language model
    /// provider of its errors, and the buffer of the J1939 managers of the project.
    /// </summary>
    public interface IJ1939Singleton
    {
        J1939Notification NotificationHandler { get; }

        J1939LanguagModelProvider LanguageModelProvider { get; }

        IDeviceManagerBuffer J1939ManagerDeviceBuffer { get; }
    }
}
