/*
 * Relays the language model manager's compile and location events to its own subscribers and
 * tracks whether a compile or location run is in progress. The constructor only subscribes to the
 * component manager's all-instances-created event; when that fires, the handler fetches the
 * language model manager and hooks five wrappers. The before-compile and before-location wrappers
 * set the flag, and the after-compile and after-location wrappers clear it after forwarding.
 * IsCompilingOrLocatingChanged is raised whenever the flag changes, and also at every compile
 * start.
 */
namespace Protocols
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using CodeBase.CommonInterfaces;

    [TypeGuid("{4c851d98-0345-4d9f-b094-319e23c9ede2}")]
    [SystemInterface("CodeBase.CommonInterfaces.IEventManager")]
    public class EventManager : IEventManager
    {
        public EventManager()
        {
            this.RegisterEvents();
        }

        public event LocalCompileEventHandler OnBeforeCompile;

        public event LocalCompileEventHandler OnAfterCompile;

        public event LocalAddLanguageModelEventHandler OnAddLateLanguageModel;

        public event LocalCompileEventHandler OnAfterLocation;

        public event EventHandler IsCompilingOrLocatingChanged;

        public bool IsCompilingOrLocating { get; private set; }

        /// <summary>
        /// The language model manager is fetched only in the handler, after every system instance
        /// has been created, rather than in the constructor.
        /// </summary>
        private void RegisterEvents()
        {
            ComponentManager.Singleton.AllSystemInstancesCreated += new EventHandler(this.OnAllSystemInstancesCreated);
        }

        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            ILanguageModelManager17 languageModelMgr = (ILanguageModelManager17)SystemInstances.LanguageModelMgr;
            languageModelMgr.BeforeCompile += new CompileEventHandler(this.OnBeforeCompileWrapper);
            languageModelMgr.AfterCompile += new CompileEventHandler(this.OnAfterCompileWrapper);
            languageModelMgr.AfterLocation += new CompileEventHandler(this.OnAfterLocationWrapper);
            languageModelMgr.AddLateLanguageModel += new AddLanguageModelEventHandler(this.OnAddLateLanguageModelWrapper);
            languageModelMgr.BeforeLocation += new CompileEventHandler(this.OnBeforeLocationWrapper);
        }

        /// <summary>
        /// Forces the changed event even when the flag is already true, for example while a
        /// location run is still flagged, so listeners such as PerformanceBuffer reset at every
        /// compile start.
        /// </summary>
        private void OnBeforeCompileWrapper(object sender, CompileEventArgs e)
        {
            this.SetCompilingOrLocation(true, true);
            if (this.OnBeforeCompile != null)
            {
                this.OnBeforeCompile(this, e);
            }
        }

        /// <summary>
        /// Subscribers run while the flag is still true; it is cleared only after they return.
        /// </summary>
        private void OnAfterCompileWrapper(object sender, CompileEventArgs e)
        {
            if (this.OnAfterCompile != null)
            {
                this.OnAfterCompile(this, e);
            }

            this.SetCompilingOrLocation(false);
        }

        private void OnAddLateLanguageModelWrapper(object sender, AddLanguageModelEventArgs e)
        {
            if (this.OnAddLateLanguageModel != null)
            {
                this.OnAddLateLanguageModel(this, e);
            }
        }

        /// <summary>
        /// No public before-location event exists, so only the flag is set, and the changed event
        /// fires only if the flag was false.
        /// </summary>
        private void OnBeforeLocationWrapper(object sender, CompileEventArgs e)
        {
            this.SetCompilingOrLocation(true);
        }

        private void OnAfterLocationWrapper(object sender, CompileEventArgs e)
        {
            if (this.OnAfterLocation != null)
            {
                this.OnAfterLocation(this, e);
            }

            this.SetCompilingOrLocation(false);
        }

        /// <summary>
        /// Example: with the flag false, newValue true raises the event; with the flag already
        /// true, newValue true raises it only when forceFireEvent is set.
        /// </summary>
        private void SetCompilingOrLocation(bool newValue, bool forceFireEvent = false)
        {
            bool hasChanged = newValue != this.IsCompilingOrLocating;
            this.IsCompilingOrLocating = newValue;
            if ((hasChanged || forceFireEvent) && this.IsCompilingOrLocatingChanged != null)
            {
                this.IsCompilingOrLocatingChanged(this, EventArgs.Empty);
            }
        }
    }
}
