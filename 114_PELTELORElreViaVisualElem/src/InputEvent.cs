/*
 * An input event binding: the actions to run and the method they belong to, with an optional
 * explicit event name. MethodName drops everything up to and including the first dot, and
 * EventName falls back to MethodName without a leading "EXECUTE". Example: "Elem.EXECUTEOnClick"
 * gives method "EXECUTEOnClick" and event "OnClick"; a given event name is returned unchanged.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    internal class InputEvent : IInputEvent
    {
        public InputEvent(IInputAction[] actions, string stMethod)
        {
            // Actions must not be null; the method string is stored as given.
            if (actions == null)
                throw new ArgumentNullException("actions");
            _actions = actions;
            _stMethod = stMethod;
        }

        public InputEvent(IInputAction[] actions, string stMethod, string stEventName)
            : this(actions, stMethod)
        {
            _stEventName = stEventName;
        }

        public IInputAction[] Actions
        {
            get { return _actions; }
        }

        public string EventName
        {
            get
            {
                if (_stEventName != null)
                    return _stEventName;
                else if (MethodName.StartsWith("EXECUTE"))
                    return MethodName.Remove(0, "EXECUTE".Length);
                else
                    return MethodName;
            }
        }

        public string MethodName
        {
            get
            {
                int nPos = _stMethod.IndexOf(".");
                if (nPos != -1)
                    return _stMethod.Remove(0, nPos + 1);
                else
                    return _stMethod;
            }
        }

        #region fields

        private IInputAction[] _actions;
        private string _stMethod;
        private string _stEventName;
        
        #endregion
    }
}
