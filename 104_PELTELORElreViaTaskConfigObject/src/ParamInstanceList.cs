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
        private List<ParamInstance> _parameters = new List<ParamInstance>();

        public IParamInstance AddNewParameter()
        {
            ParamInstance instance = new ParamInstance();
            _parameters.Add(instance);
            return instance;
        }

        public IParamInstance FindParameter(string stName)
        {
            return _parameters.Find(p => string.Equals(p.Name, stName, StringComparison.OrdinalIgnoreCase));
        }

        public void Remove(IParamInstance instance)
        {
            _parameters.Remove(instance as ParamInstance);
        }

        /// <summary>A new list that holds the same parameter objects.</summary>
        public IParamInstanceList ShallowCopy()
        {
            ParamInstanceList copy = new ParamInstanceList();
            copy._parameters.AddRange(_parameters);
            return copy;
        }

        public IEnumerator<IParamInstance> GetEnumerator()
        {
            foreach (ParamInstance instance in _parameters)
                yield return instance;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
