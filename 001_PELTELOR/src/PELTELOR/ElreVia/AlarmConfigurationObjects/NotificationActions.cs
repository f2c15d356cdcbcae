using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// A notification action of an alarm class: what is done (its executable) when an alarm of the
    /// class comes, goes or is acknowledged.
    /// </summary>
    [TypeGuid("{5D0C7E48-2F19-4B6A-8E3D-A1C4B7F26E90}")]
    [StorageVersion("3.4.3.0")]
    public class NotificationAction : GenericObject2, IAlarmNotificationAction
    {
        [DefaultSerialization("Executable")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private IAlarmNotifiable _executable;

        public NotificationAction()
        {
        }

        public NotificationAction(IAlarmNotifiable executable)
        {
            _executable = executable;
        }

        public IAlarmNotifiable Executable
        {
            get { return _executable; }
            set { _executable = value; }
        }
    }

    /// <summary>Sets a boolean variable of the application to TRUE.</summary>
    [TypeGuid("{A2E9F3B6-0D57-4C1E-B8A4-6F3D9C2E5B71}")]
    [StorageVersion("3.4.3.0")]
    public class VariableNotifiable : GenericObject2, IAlarmNotifiable
    {
        [DefaultSerialization("Variable")]
        [StorageVersion("3.4.3.0")]
        private string _stVariable = string.Empty;

        public string Variable
        {
            get { return _stVariable; }
            set { _stVariable = value ?? string.Empty; }
        }
    }

    /// <summary>Calls a method of a function block instance of the application with the alarm.</summary>
    [TypeGuid("{C7B4E1D2-9A36-4F85-A0E2-3D6B8F1C4A59}")]
    [StorageVersion("3.4.3.0")]
    public class CallNotifiable : GenericObject2, IAlarmNotifiable
    {
        [DefaultSerialization("Call")]
        [StorageVersion("3.4.3.0")]
        private string _stCall = string.Empty;

        /// <summary>The instance path of the method, e.g. "PLC_PRG.fbAlarmHandler.OnAlarm".</summary>
        public string Call
        {
            get { return _stCall; }
            set { _stCall = value ?? string.Empty; }
        }
    }

    /// <summary>Runs a command line on the controller.</summary>
    [TypeGuid("{E1F8A5C3-6B20-4D97-8E4F-B2A9C7D3E618}")]
    [StorageVersion("3.4.3.0")]
    public class ExecuteNotifiable : GenericObject2, IAlarmNotifiable
    {
        [DefaultSerialization("Command")]
        [StorageVersion("3.4.3.0")]
        private string _stCommand = string.Empty;

        public string Command
        {
            get { return _stCommand; }
            set { _stCommand = value ?? string.Empty; }
        }
    }
}
