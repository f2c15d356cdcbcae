/*
 * Clears the messages of the visual message category after a login to an application for which a
 * visual manager is found. The single instance subscribes to the online manager's
 * AfterApplicationLogin event. It does so at once if the online manager exists, or otherwise once
 * the instance factory reports that system instance created.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;
using System;



using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    [SystemInterface("PELTELOR.ElreVia.VisualEditor.VisualMessageWatcher")]
    [TypeGuid("{34960763-582D-4805-8F55-BBA65845577D}")]
    public class VisualMessageWatcher
    {
        static VisualMessageWatcher s_singleton = null;

        public VisualMessageWatcher() {
            // A second construction throws, and the static reference is never cleared.
            if (s_singleton != null) {
                throw new InvalidOperationException("Only one instance of VisualMessageWatcher allowed");
            }
            s_singleton = this;

            if (this.NeededSystemInstancesAvailable()) {
                this.AttachToSystemInstances();
            }
            else {
                // The handler runs for every system instance created. It unsubscribes itself once
                // it has attached, so the login handler is registered only once.
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += this.OnSystemInstanceCreated;
            }
        }

        void OnSystemInstanceCreated(object sender, EventArgs e) {
            if (NeededSystemInstancesAvailable()) {
                AttachToSystemInstances();
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= this.OnSystemInstanceCreated;
            }
        }

        void AttachToSystemInstances() {            
            SystemInstances.OnlineMgr.AfterApplicationLogin += OnAfterApplicationLogin;            
        }

        void OnAfterApplicationLogin(object sender, OnlineEventArgs e) {
            try {
                // The visual manager is searched in the primary project, for the object named by
                // the login event. Any exception is swallowed inside the handler.
                Int32 iProjHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                Guid gdVM = Utilities.FindVisualManager(iProjHandle, e.GuidObject);
                if(gdVM != Guid.Empty) {
                    SystemInstances.MessageStorage.ClearMessages(VisualMessageCategory.Singleton);
                }               
            }
            catch { }
        }

        bool NeededSystemInstancesAvailable() {
            return ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(typeof(IOnlineManager).FullName);
        }
    }
}
