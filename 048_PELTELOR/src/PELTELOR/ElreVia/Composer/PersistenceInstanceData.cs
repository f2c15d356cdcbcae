/*
 * Stores a module instance's persistence groups in its instance data dictionary under the key
 * "groups" and decides what a module change does to them. The factory registers the data under the
 * id "persistence", creates an empty dictionary element and wraps it in PersistenceInstanceData. A
 * missing key means the instance has no list of its own, which Groups reports as null rather than
 * as an empty list. List edits need AddGroups to have run first and a writable instance. Diff
 * yields a PersistenceInstanceDataDiff whose Apply builds an undoable removal of the list that can
 * restore the old names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    #region Factories
    public class PersistenceInstanceDataFactory : IModuleInstanceDataFactory
    {
        public static string SDataId
        {
            get { return "persistence"; }
        }
        #region IModuleInstanceDataFactory implementation
        public string DataId
        {
            get { return PersistenceInstanceDataFactory.SDataId; }
        }
        public IModuleDataElem CreateElem(IModuleDataElemFactory def)
        {
            return def.CreateDict();
        }
        public IInstanceData Create(IModuleDataElemFactory def, IModuleDataElem e, bool bIsToModify)
        {
            return new PersistenceInstanceData(def, (IModuleDataDictW)e, bIsToModify);
        }
        #endregion
    }
    #endregion
    #region PersistenceInstanceData

    [DebuggerDisplay("Groups: {ListH.ToStr(Groups)}")]
    class PersistenceInstanceData : IInstanceData
    {
        private IModuleDataElemFactory m_def;
        private IModuleDataDictW m_dict;
        /// <summary>
        /// When false, each write method throws InvalidOperationException through AssertIsToModify,
        /// while reads still work.
        /// </summary>
        private bool m_bIsToModify;
        public PersistenceInstanceData(
            IModuleDataElemFactory def, IModuleDataDictW dict, bool bIsToModify)
        {
            m_def         = def;
            m_dict        = dict;
            m_bIsToModify = bIsToModify;
        }

        #region Data access
        public IList<string> Groups
        {
            get
            {
                IModuleDataList dlist = GetGroupList();
                if (dlist == null) return null;
                else return IListFromDataList<string>(dlist);
            }
        }

        /// <summary>
        /// Throws when no list is stored. idx is handed to the data list without a range check
        /// here.
        /// </summary>
        public void InsertGroup(int idx, string stGroupName)
        {
            AssertIsToModify();
            IModuleDataList dlist  = (IModuleDataList)GetGroupList();
            if (dlist == null) throw new InvalidOperationException("Groups is null");
            ((IModuleDataListW)dlist).Insert(idx, m_def.CreateItem(stGroupName));
        }
        public void RemoveGroup(int idx)
        {
            AssertIsToModify();
            IModuleDataList dlist = (IModuleDataList)GetGroupList();
            if (dlist == null) throw new InvalidOperationException("Groups is null");
            ((IModuleDataListW)dlist).Remove(idx);
        }

        /// <summary>
        /// AddGroups and RemoveGroups each throw if the list is already in the state they would
        /// create, so calls must alternate. AddGroups stores an empty list.
        /// </summary>
        public void AddGroups()
        {
            AssertIsToModify();
            if (m_dict.Get("groups") != null) throw new InvalidOperationException("Groups is not null");
            m_dict.Set("groups", m_def.CreateList());
        }

        public void RemoveGroups()
        {
            AssertIsToModify();
            if (m_dict.Get("groups") == null) throw new InvalidOperationException("Groups is null");
            m_dict.Remove("groups");
        }
        #endregion

        #region IInstanceData implementation

        /// <summary>
        /// Groups are removed only when a list is stored and the module has no persistence groups.
        /// With no stored list, HasPersistenceGroups is not called and nothing changes.
        /// </summary>
        public IInstanceDataDiff Diff(ICompileInfo ci, IModule md)
        {
            bool bHasGroupsData = (GetGroupList() != null);
            bool bFbKeepsGroups = bHasGroupsData && LMH.HasPersistenceGroups(ci, md);
            bool bRemoveGroups  = bHasGroupsData && !bFbKeepsGroups;
            return new PersistenceInstanceDataDiff(bRemoveGroups);
        }

        #endregion

        #region Helper functions

        private IModuleDataList GetGroupList()
        {
            return (IModuleDataList)m_dict.Get("groups");
        }
        /// <summary>
        /// Converts each element with DataH.ItemValT and casts the mapped sequence to
        /// IList&lt;T&gt;.
        /// </summary>
        private static IList<T> IListFromDataList<T>(IModuleDataList l)
        {
            return (IList<T>)
                Fun.Map<IModuleDataElem, T>(DataH.ItemValT<T>, l.Elems)
            ;
        }
        private void AssertIsToModify()
        {
            if (!m_bIsToModify) throw new InvalidOperationException("Object is read-only");
        }
        #endregion
    }
    class PersistenceInstanceDataDiff : IInstanceDataDiff
    {
        bool m_bRemoveGroups;
        public PersistenceInstanceDataDiff(bool bRemoveGroups)
        {
            m_bRemoveGroups = bRemoveGroups;
        }
        public bool NeedsChange
        {
            get { return m_bRemoveGroups; }
        }
        /// <summary>
        /// Only a pending removal produces a warning; otherwise the text is empty.
        /// </summary>
        public string GetDataLossWarning()
        {
            if (m_bRemoveGroups)
                return Strings.Persist_Warn_DataLoss;
            else
                return "";
        }
        /// <summary>
        /// The action is bound to the primary project's handle and the instance GUID.
        /// </summary>
        public IUndoableAction Apply(IModuleInstance mi)
        {
            int nProj = Common.PrimaryProject().Handle;
            return PersistenceInstanceDataDiff.ActionRemoveGroupList(nProj, mi);
        }
        
        /// <summary>
        /// The current names are read when the action is built. One delegate removes the whole
        /// list; the other re-creates it and inserts those names at 0, 1, 2 and so on in their
        /// stored order.
        /// </summary>
        private static IUndoableAction ActionRemoveGroupList(int nProj, IModuleInstance mi)
        {
            PersistenceInstanceData data = LMH.GetPersistenceInstanceData(mi);
            List<string> oldGroups = ListH.Create(data.Groups);
            if (oldGroups == null) throw new ArgumentException("No group list");
            return new GenericObjAction<IModuleInstanceObject>(
                nProj,
                mi.InstanceGuid,
                delegate(IModuleInstanceObject mioW)
                {
                    PersistenceInstanceData dataW = LMH.GetPersistenceInstanceData(mioW);
                    dataW.RemoveGroups();
                },
                delegate(IModuleInstanceObject mioW)
                {
                    PersistenceInstanceData dataW = LMH.GetPersistenceInstanceData(mioW);
                    dataW.AddGroups();
                    int i = 0;
                    foreach (string stGroup in oldGroups)
                    {
                        dataW.InsertGroup(i, stGroup);
                        i ++;
                    }
                },
                Strings.SubEd_Persist_Act_RemoveGroupList,
                Strings.SubEd_Persist_Act_AddGroupList
            );
        }
    }
    #endregion
}
