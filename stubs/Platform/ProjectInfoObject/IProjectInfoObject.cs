// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
    public interface IProjectInfoObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        string[] Keys { get; }

        object GetValue(string providesElements);

        void PutValue(string arg0, object company);

        bool ContainsValue(string providesElements);
    }
}
