/*
 * Keeps an ordered, persisted list of task parameter values and exposes it as an IList, with extra
 * helpers to append a new parameter, find one by name and copy the list. Every list operation
 * passes straight to the inner List<T>, so its ordering, index checks and exceptions apply
 * unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>The parameter values of one kind of a task, found by name regardless of case.</summary>
    [TypeGuid("{2DF32CE5-1989-4812-A302-27BF528272C0}")]
    [StorageVersion("3.3.0.0")]
    public class ParamInstanceList : GenericObject2, IParamInstanceList
    {
        [DefaultSerialization("Parameters"), StorageVersion("3.3.0.0")]
        private List<IParamInstance> _parameters = new List<IParamInstance>();

        /// <summary>
        /// Appends a new ParamInstance with an empty name and value and returns it for the caller
        /// to fill.
        /// </summary>
        public IParamInstance AddNewParameter()
        {
            ParamInstance instance = new ParamInstance();
            _parameters.Add(instance);
            return instance;
        }

        public IParamInstance FindParameter(string stName)
        {
            // Returns the first match in list order, or null if there is none; duplicates after
            // the first match are never found. Example: "Cycle" finds a parameter named "CYCLE".
            return _parameters.Find(p => string.Equals(p.Name, stName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A new list that holds the same parameter objects.</summary>
        public IParamInstanceList ShallowCopy()
        {
            // Only the list is new: editing a parameter through the copy changes the original, but
            // adding or removing entries does not.
            ParamInstanceList copy = new ParamInstanceList();
            copy._parameters.AddRange(_parameters);
            return copy;
        }

        public IParamInstance this[int nIndex]
        {
            get { return _parameters[nIndex]; }
            set { _parameters[nIndex] = value; }
        }

        public int Count
        {
            get { return _parameters.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Duplicates are allowed; nothing checks names.
        /// </summary>
        public void Add(IParamInstance instance)
        {
            _parameters.Add(instance);
        }

        public void Insert(int nIndex, IParamInstance instance)
        {
            _parameters.Insert(nIndex, instance);
        }

        public bool Remove(IParamInstance instance)
        {
            return _parameters.Remove(instance);
        }

        public void RemoveAt(int nIndex)
        {
            _parameters.RemoveAt(nIndex);
        }

        public void Clear()
        {
            _parameters.Clear();
        }

        public int IndexOf(IParamInstance instance)
        {
            return _parameters.IndexOf(instance);
        }

        public bool Contains(IParamInstance instance)
        {
            return _parameters.Contains(instance);
        }

        public void CopyTo(IParamInstance[] array, int nIndex)
        {
            _parameters.CopyTo(array, nIndex);
        }

        public IEnumerator<IParamInstance> GetEnumerator()
        {
            // Changing the list during enumeration makes the List<T> enumerator throw
            // InvalidOperationException.
            return _parameters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
