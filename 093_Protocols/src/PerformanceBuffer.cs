/*
 * Caches identifier info by access path, but only during a compile or location run. It learns the
 * run state from the event manager, which it fetches once all system instances exist. The cache is
 * emptied whenever the manager reports a state change, so entries stored during a run are dropped
 * when that run ends or a new compile starts.
 */
namespace Protocols
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using CodeBase.CommonInterfaces;

    [TypeGuid("{30db9d9c-b1cb-4204-9157-0f17a8de1e96}")]
    [SystemInterface("CodeBase.CommonInterfaces.IPerformanceBuffer")]
    public class PerformanceBuffer : IPerformanceBuffer
    {
        private Dictionary<string, IIdentifierInfo> _identifierInfoDict;
        private IEventManager _eventManager;

        public PerformanceBuffer()
        {
            this._identifierInfoDict = new Dictionary<string, IIdentifierInfo>();
            this.RegisterEvents();
        }

        private bool IsCompilingOrLocating
        {
            get
            {
                // Until the event manager has been fetched, the buffer counts as idle, so nothing
                // can be stored.
                return this._eventManager != null && this._eventManager.IsCompilingOrLocating;
            }
        }

        public IIdentifierInfo GetStoredIdentifierInfo(string accessPath)
        {
            IIdentifierInfo info = null;
            // Returns null when the path was never stored or when the cache has been cleared
            // since.
            this._identifierInfoDict.TryGetValue(accessPath, out info);
            return info;
        }

        public void StoreIdentifierInfo(string accessPath, IIdentifierInfo identifierInfo)
        {
            // The first value stored for a path wins; later stores for the same path during the
            // run are ignored.
            if (this.IsCompilingOrLocating && !this._identifierInfoDict.ContainsKey(accessPath))
            {
                this._identifierInfoDict.Add(accessPath, identifierInfo);
            }
        }

        private void RegisterEvents()
        {
            ComponentManager.Singleton.AllSystemInstancesCreated += new EventHandler(this.OnAllSystemInstancesCreated);
        }

        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            this._eventManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IEventManager>();
            this._eventManager.IsCompilingOrLocatingChanged += new EventHandler(this.OnCompilingOrLocatingChanged);
        }

        private void OnCompilingOrLocatingChanged(object sender, EventArgs e)
        {
            this._identifierInfoDict.Clear();
        }
    }
}
