/*
 * Runs device-binding verification on the primary project before each compile. When all system
 * instances are available, the handler is attached to the event manager's OnBeforeCompile event,
 * and each compile then calls Verifier. Verifier scans an assembly for device-binding types, loads
 * the primary project's devices through a DeviceAdapter and verifies each one. The static
 * AllowVerify flag can switch the check off.
 */
namespace CodeBase
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase.CommonInterfaces;
    using CodeBase.DeviceBinding;
    using System;
    using System.Reflection;

    public class BaseProjectConstraintsVerifier : ISystemInstanceRequiresInitialization
    {
        private IEventManager _eventManager;
        /// <summary>
        /// Static, so one setting applies to every verifier instance; it starts as true.
        /// </summary>
        private static bool _allowVerify = true;

        protected virtual void AttachEventManager()
        {
            this.EventManager.OnBeforeCompile += new LocalCompileEventHandler(this.OnBeforeCompile);
        }

        protected virtual void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            this.Verifier();
        }

        public virtual void OnAllSystemInstancesAvailable()
        {
            // The event manager is first looked up here, through AttachEventManager, rather than
            // in the constructor.
            this.AttachEventManager();
        }

        protected virtual void Verifier()
        {
            if (AllowVerify)
            {
                DeviceAdapter adapter = new DeviceAdapter();
                // GetType returns the runtime type, so a derived verifier scans its own assembly,
                // not this one.
                foreach (Type type in DeviceBindingScan.GetTypesFromAssembly(base.GetType().Assembly))
                {
                    adapter.AddDeviceBindType(new Type[] { type });
                }
                int primaryProjectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                foreach (IDeviceBinding binding in adapter.LoadDevices(primaryProjectHandle, false, true))
                {
                    adapter.Verifier(binding, true);
                }
            }
        }

        public static bool AllowVerify
        {
            get { return _allowVerify; }
            set { _allowVerify = value; }
        }

        protected IEventManager EventManager
        {
            get
            {
                // The first read resolves the system instance and caches it; setting null makes
                // the next read resolve it again.
                if (this._eventManager == null)
                {
                    this._eventManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IEventManager>();
                }
                return this._eventManager;
            }
            set
            {
                this._eventManager = value;
            }
        }
    }
}
