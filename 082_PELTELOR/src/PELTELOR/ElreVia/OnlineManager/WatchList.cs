namespace PELTELOR.ElreVia.OnlineManager {
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Core.Online;

    using PELTELOR.ElreVia.Utilities;

    using System.Diagnostics;
    using PELTELOR.ElreVia.Core;

    /// <summary>
    /// Represents the monitoring expressions that shall be monitored
    /// </summary>
    internal class WatchList {
        /// <summary>
        /// List with the expressions that shall be monitored 
        /// </summary>
        private LList<IMonitoringExpression> _alWatches = new LList<IMonitoringExpression>();
        /// <summary>
        /// Snapshot of the unsuspended expressions; while it is set, the list must not be changed.
        /// Callers reset it before changing the list.
        /// </summary>
        private IMonitoringExpression[] _cachedArray = null;

        /// <summary>
        /// Add a new expression that shall be monitored
        /// </summary>
        public void Add(IMonitoringExpression monexp) {
            // Add and Remove assert that no snapshot is outstanding, so ResetCache must come
            // first.
            Debug.Assert(this._cachedArray == null, "Cannot add monitoring expression while updating watch list. Cache is not null!");
            this._alWatches.Add(monexp);
        }

        /// <summary>
        /// Remove an expression from monitoring list
        /// </summary>
        public void Remove(IMonitoringExpression monexp) {
            Debug.Assert(this._cachedArray == null, "Cannot remove monitoring expression while updating watch list. Cache is not null!");
            this._alWatches.Remove(monexp);
        }

        /// <summary>
        /// Clear the monitoring list
        /// </summary>
        public void Clear() {
            this._alWatches.Clear();
            _cachedArray = null;
        }

        public void ResetCache() {
            this._cachedArray = null;
        }

        internal LList<IMonitoringExpression> AllExpressions
        {
            get { return _alWatches; }
        }

        /// <summary>
        /// Build a monitoring array out of all expressions that are not suspended.
        /// </summary>
        public IMonitoringExpression[] GetExpressions() {

            // The snapshot is rebuilt only after ResetCache or Clear, so suspension changes made
            // after that are not seen until the next reset.
            if (this._cachedArray == null) {
                List<IMonitoringExpression> vars = new List<IMonitoringExpression>();
                foreach (IMonitoringExpression monexp in this._alWatches) {
                    if (!monexp.MonitoringSuspended) {
                        vars.Add(monexp);  
                    }
                }
                this._cachedArray = vars.ToArray();
            }
          
            return this._cachedArray;

        }

        public int Length {
            get { return _alWatches.Count; }
        }




    }



}
