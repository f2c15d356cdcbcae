// Stand-in for the online commands' login service (a plug-in of the platform that this repo holds
// only the user dialog of): it reports each login of an application through the online manager as
// a finished compound login of that application.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineCommands
{
    [TypeGuid("{560cff22-3aab-4707-853d-91b6d702c666}")]
    public class LoginServiceWrapper : ILoginService
    {
        public LoginServiceWrapper()
        {
            SystemInstances.OnlineMgr.AfterApplicationLogin += OnAfterApplicationLogin;
        }

        public event EventHandler<LoginServiceEventArgs> CompoundLoginFinished;

        private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            if (CompoundLoginFinished != null)
                CompoundLoginFinished(this, new LoginServiceEventArgs { ApplicationObjectGuids = new[] { e.GuidObject } });
        }
    }
}
