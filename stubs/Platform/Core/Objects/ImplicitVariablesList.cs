// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ImplicitVariablesList
    {
        public ImplicitVariablesList()
        {
        }
        public IEnumerable<ImplicitVariable> List { get; set; }

        public void Add(string stActionName, object id, int iIndex)
        {
            throw new NotImplementedException();
        }

        public void RemoveAll()
        {
            throw new NotImplementedException();
        }
    }
}
