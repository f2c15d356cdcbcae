// Stand-in for the platform: the hidden variables of a network, one per element and index, named
// after them (and after the action that holds them).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ImplicitVariablesList
    {
        readonly List<ImplicitVariable> _list = new List<ImplicitVariable>();

        public IList<ImplicitVariable> List
        {
            get { return _list.AsReadOnly(); }
        }

        public static string GetName(string stActionName, long id, int nIndex)
        {
            string stName = "_x" + id + "_" + nIndex;
            return string.IsNullOrEmpty(stActionName) ? stName : stName + "_" + stActionName;
        }

        /// <summary>Adds the variable of that element and index once.</summary>
        public void Add(string stActionName, long id, int nIndex)
        {
            foreach (ImplicitVariable v in _list)
            {
                if (v.Id == id && v.Index == nIndex)
                    return;
            }
            _list.Add(new ImplicitVariable(GetName(stActionName, id, nIndex), id, nIndex));
        }

        public void RemoveAll()
        {
            _list.Clear();
        }
    }
}
