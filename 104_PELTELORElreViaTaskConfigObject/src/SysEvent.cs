/*
 * Holds one runtime system event as the target describes it, together with the user's choice of
 * whether the application handles it, in what order, and which function it calls. The constructor
 * fixes the six descriptive values, which are only read afterwards. The function name, active flag
 * and position are set later, and all nine values are stored with the object. Two helpers build
 * the names of the call counter and result variables from the event name. IsEqualEvent decides
 * whether two entries describe the same runtime event.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>
    /// A system event of the runtime (defined by the target) and the function the application
    /// calls when it occurs.
    /// </summary>
    [TypeGuid("{ABEA89AF-6AF1-4BF5-AB75-4BF4F0F99BC6}")]
    [StorageVersion("3.3.0.0")]
    public class SysEvent : GenericObject2, ISysEvent
    {
        [DefaultSerialization("Eventname"), StorageVersion("3.3.0.0")]
        private string _stEventname = string.Empty;

        [DefaultSerialization("Description"), StorageVersion("3.3.0.0")]
        private string _stDescription = string.Empty;

        [DefaultSerialization("Library"), StorageVersion("3.3.0.0")]
        private string _stLibrary = string.Empty;

        [DefaultSerialization("ParameterStruct"), StorageVersion("3.3.0.0")]
        private string _stParameterStruct = string.Empty;

        [DefaultSerialization("ComponentId"), StorageVersion("3.3.0.0")]
        private string _stComponentId = string.Empty;

        [DefaultSerialization("EventId"), StorageVersion("3.3.0.0")]
        private string _stEventId = string.Empty;

        [DefaultSerialization("FunctionToCallName"), StorageVersion("3.3.0.0")]
        private string _stFunctionToCallName = string.Empty;

        [DefaultSerialization("Active"), StorageVersion("3.3.0.0")]
        private bool _bActive;

        [DefaultSerialization("Position"), StorageVersion("3.3.0.0")]
        private short _sPosition;

        /// <summary>
        /// Used when loading from storage. All strings stay empty, Active stays false and Position
        /// stays 0 until they are set.
        /// </summary>
        public SysEvent()
        {
        }

        /// <summary>
        /// Sets the identifying values only. The function to call, Active and Position keep their
        /// defaults of empty, false and 0.
        /// </summary>
        public SysEvent(string stEventname, string stDescription, string stLibrary, string stParameterStruct, string stComponentId, string stEventId)
        {
            _stEventname = stEventname;
            _stDescription = stDescription;
            _stLibrary = stLibrary;
            _stParameterStruct = stParameterStruct;
            _stComponentId = stComponentId;
            _stEventId = stEventId;
        }

        public string Eventname
        {
            get { return _stEventname; }
        }

        public string Description
        {
            get { return _stDescription; }
        }

        public string Library
        {
            get { return _stLibrary; }
        }

        public string ParameterStruct
        {
            get { return _stParameterStruct; }
        }

        public string ComponentId
        {
            get { return _stComponentId; }
        }

        public string EventId
        {
            get { return _stEventId; }
        }

        public string FunctionToCallName
        {
            get { return _stFunctionToCallName; }
            set { _stFunctionToCallName = value; }
        }

        public bool Active
        {
            get { return _bActive; }
            set { _bActive = value; }
        }

        public short Position
        {
            get { return _sPosition; }
            set { _sPosition = value; }
        }

        /// <summary>The same event of the runtime: same name, component and event id.</summary>
        public bool IsEqualEvent(ISysEvent sysevent)
        {
            // Another ISysEvent implementation can only be compared by its public Eventname, so
            // the component and event ids count only when both sides are SysEvent objects.
            SysEvent other = sysevent as SysEvent;
            // A null argument gives false.
            if (other == null)
                return sysevent != null && string.Equals(sysevent.Eventname, _stEventname, StringComparison.OrdinalIgnoreCase);
            // The name ignores case, but the component and event ids compare by ordinal value, so
            // ids "Ab" and "ab" differ.
            return string.Equals(other._stEventname, _stEventname, StringComparison.OrdinalIgnoreCase)
                && other._stComponentId == _stComponentId && other._stEventId == _stEventId;
        }

        /// <summary>The counter of the calls, a member of the system event handler instance.</summary>
        public string GetCallCounterVariable()
        {
            // For an event named StartDone this gives StartDone_CallCount. An empty name gives
            // just the suffix.
            return _stEventname + "_CallCount";
        }

        /// <summary>The last result of the event function, a member of the system event handler instance.</summary>
        public string GetEventResultVariable()
        {
            return _stEventname + "_Result";
        }
    }
}
