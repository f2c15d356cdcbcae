// Stand-in for the platform's online UI services (a platform plug-in this repo holds none of): the
// system instance for IOnlineUIServices. No device is logged in, so an editor opens offline (no
// application, no instance) unless a state was preselected for the views opened meanwhile.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineUI
{
    [SystemInterface("PELTELOR.ElreVia.OnlineUI.IOnlineUIServices")]
    public class OnlineUIServices : IOnlineUIServices
    {
        private readonly Stack<OnlineState> _preselected = new Stack<OnlineState>();

        public void BeginPreselectOnlineState(OnlineState onlineState)
        {
            _preselected.Push(onlineState);
        }

        public void EndPreselectOnlineState()
        {
            if (_preselected.Count > 0)
                _preselected.Pop();
        }

        /// <summary>The preselected state if any, else offline; true as the state is always known.</summary>
        public bool SelectOnlineState(object projectHandle, object objectGuid, out OnlineState onlineState)
        {
            onlineState = _preselected.Count > 0 ? _preselected.Peek() : new OnlineState { OnlineApplication = Guid.Empty, InstancePath = null };
            return true;
        }
    }
}
