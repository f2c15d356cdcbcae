// Stand-in for the platform's online user interface services (the system instance for
// IOnlineUIServices): the online state a command preselects for the next login dialog and the
// login and logout events. This host has no login dialog, so nothing raises those events and no
// state is chosen without a preselection.
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.OnlineUI
{
    [SystemInterface("PELTELOR.ElreVia.OnlineUI.IOnlineUIServices")]
    public class OnlineUIServices  : IOnlineUIServices5, IOnlineUIServices
    {
        OnlineState? _preselected;

        public event AfterLoginEventHandler AfterLogin;

        public event AfterLogoutEventHandler AfterLogout;

        public void BeginPreselectOnlineState(OnlineState onlineState)
        {
            _preselected = onlineState;
        }

        public void EndPreselectOnlineState()
        {
            _preselected = null;
        }

        /// <summary>The preselected state; false (no choice) without one.</summary>
        public bool SelectOnlineState(object projectHandle, object objectGuid, out OnlineState onlineState)
        {
            onlineState = _preselected.GetValueOrDefault();
            return _preselected != null;
        }

        /// <summary>Nothing here guards online applications against changes, so there is nothing to allow.</summary>
        public void BeginAllowOnlineModification()
        {
        }

        public void EndAllowOnlineModification()
        {
        }
    }
}
