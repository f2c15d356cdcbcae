using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download {
    /// <summary>
    /// Encapsulates the following scenario:
    /// 
    /// If an existing AlarmStorageX.sqlite has not the newest version, all necessary updaters for
    /// all versions have to be created between target and the the newest version. Therefore
    /// a 1 to N-relation exists between a target version and alarm storage updaters and only
    /// a maximum of a single updater is allowed for a target version!
    /// 
    /// As several updaters can depend on others, they have to be sorted in dependency order!
    /// 
    /// </summary>
    internal sealed class AlarmStorageUpdaterBundle {

        private List<IAlarmStorageUpdater> _lstUpdater;
        private Dictionary<EAlarmStorageVersions, IAlarmStorageUpdater> _htVersionModifyingUpdater;
        private string _stAlarmStorageFileName;
        private bool _bTblAlarmEnlargerAdded;


        internal AlarmStorageUpdaterBundle(string stAlarmStorageFileName) {
            _lstUpdater = new List<IAlarmStorageUpdater>();
            _htVersionModifyingUpdater = new Dictionary<EAlarmStorageVersions, IAlarmStorageUpdater>();
            _stAlarmStorageFileName = stAlarmStorageFileName;
        }


        internal void Add(EAlarmStorageVersions eTargetVersion) {
            // Version1_Initial is the oldest version and has no updater migrating to it.
            Debug.Assert(EAlarmStorageVersions.Version1_Initial < eTargetVersion, string.Format("{0}: unsupported version", eTargetVersion));
            IAlarmStorageUpdater updater = AlarmStorageUpdaterFactory.Instance.CreateInstance(eTargetVersion, _stAlarmStorageFileName);
            // The factory may return null for a version that needs no updater; nothing is added
            // then.
            if (updater != null) {
                Add(updater);
            }
        }


        internal void AddTblAlarmEnlarger(int iCountLatchVariablesCurr, int iCountLatchVariablesMax) {
            // A second enlarger would share the Undefined-or-same slot rules below; only one call
            // is expected.
            Debug.Assert(!_bTblAlarmEnlargerAdded, "AddTblAlarmEnlarger can be only called once");

            IAlarmStorageUpdater updater = AlarmStorageUpdaterFactory.Instance.CreateInstance(_stAlarmStorageFileName, iCountLatchVariablesCurr, iCountLatchVariablesMax);
            Add(updater);

            _bTblAlarmEnlargerAdded = true;
        }


        internal void AddTblVersionUpdater() {
            IAlarmStorageUpdater updater = AlarmStorageUpdaterFactory.Instance.CreateVersionUpdater(_stAlarmStorageFileName);
            Add(updater);
        }


        private void Add(IAlarmStorageUpdater alarmStorageUpdater) {
            bool bAdd = false;

            EAlarmStorageVersions eAlarmStorageVersionsCurr = alarmStorageUpdater.TargetVersion;

            // Undefined updaters, such as the enlarger and the version updater, are always added;
            // versioned ones only once per version.
            if (EAlarmStorageVersions.Undefined == eAlarmStorageVersionsCurr) {
                bAdd = true;
            } else {
                bAdd = !_htVersionModifyingUpdater.ContainsKey(eAlarmStorageVersionsCurr);
            }

            if (bAdd) {
                _lstUpdater.Add(alarmStorageUpdater);
                if (EAlarmStorageVersions.Undefined != eAlarmStorageVersionsCurr) {
                    _htVersionModifyingUpdater.Add(eAlarmStorageVersionsCurr, alarmStorageUpdater);
                }
            }
        }


        /// <summary>
        /// Last update of all is version 3!
        /// For each version only a single updater exists (see Add method)!
        /// 
        /// There is one missing updater for each new version.
        /// For each missing version its <code>Updater.TargetVersion</code> will
        /// be the only value in the 1:N relation.
        /// </summary>
        /// <param name="versionCurrent">version of <code>AlarmStorageX.sqlite</code> on device for which updaters to create with 1:N-relation</param>
        internal void AddMissingUpdaters(EAlarmStorageVersions versionCurrent) {
            // Gaps are filled only if some change is already needed; an up-to-date file stays
            // untouched.
            if (ContainsUpdates) {
                EAlarmStorageVersions versionLast = EAlarmStorageVersions.Version3_TblLatchVarStrings;
                if (versionCurrent < versionLast) {
                    // Adds every version after the current one up to version 3, e.g. from
                    // Version1_Initial all steps through Version3.
                    for (EAlarmStorageVersions ver = versionCurrent + 1; ver <= versionLast; ver++) {
                        if (!_htVersionModifyingUpdater.ContainsKey(ver)) {
                            Add(ver); // always <= version3
                        }
                    }
                }
            }
        }


        internal bool ContainsUpdates {
            get {
                return 0 < _lstUpdater.Count;
            }
        }


        private class AlarmStorageUpdaterComparer : IComparer<IAlarmStorageUpdater> {
            #region IComparer<IAlarmStorageUpdater> Members

            /// <summary>
            /// Orders purely by TargetVersion; List.Sort is not stable, so updaters sharing a
            /// version may run in any order.
            /// </summary>
            public int Compare(IAlarmStorageUpdater x, IAlarmStorageUpdater y) {
                return x.TargetVersion.CompareTo(y.TargetVersion);
            }

            #endregion
        }

        /// <summary>
        /// Needed because of certain dependencies amongst the updaters
        /// </summary>
        internal void SortUpdates() {
            if (ContainsUpdates) {
                _lstUpdater.Sort(new AlarmStorageUpdaterComparer());
            }
        }


        internal ICollection<IAlarmStorageUpdater> Updates {
            get {
                return _lstUpdater;
            }
        }
    }
}
