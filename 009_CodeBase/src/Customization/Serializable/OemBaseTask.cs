using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    /// <summary>
    /// Base shape shared by the standard and the external task entries; the XML reader fills it, so
    /// every property must keep a public getter and setter.
    /// </summary>
    public class OemBaseTask
    {
        /// <summary>
        /// Internal task name
        /// </summary>
        [XmlAttribute]
        public string TaskName { get; set; }

        /// <summary>
        /// Visible POU name
        /// </summary>
        [XmlAttribute]
        public string ProgramName { get; set; }

        /// <summary>
        /// Priority
        /// </summary>
        public OemValue Priority { get; set; }

        /// <summary>
        /// Cyclic or Freewheel
        /// </summary>
        public OemValue KindOfTask { get; set; }

        /// <summary>
        /// Cycle time
        /// </summary>
        public OemValue Interval { get; set; }

        /// <summary>
        /// Only for event task
        /// </summary>
        public OemValue ExternalEvent { get; set; }

        /// <summary>
        /// Watchdog enabled or not
        /// </summary>
        public OemValue WatchdogEnable { get; set; }

        /// <summary>
        /// Watchdog time
        /// </summary>
        public OemValue WatchdogTime { get; set; }

        /// <summary>
        /// Watchdog sensitivity
        /// </summary>
        public OemValue WatchdogSensitivity { get; set; }

        /// <summary>
        /// OemTask only one pou
        /// </summary>
        public bool? OnlyOnePou { get; set; }

    }
}
