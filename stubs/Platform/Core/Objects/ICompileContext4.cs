// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICompileContext4 : ICompileContext3
    {

        string[] InstancePaths(ISignature curSignature, ref IVariable[] foundVar, ref ISignature[] foundSignature);
    }
}
