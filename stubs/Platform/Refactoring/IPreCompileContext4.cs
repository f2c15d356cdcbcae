// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InterfaceObject;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IPreCompileContext4 : IPreCompileContext3
    {
        IEnumerable<IIdentifierInfo> FindSubelements(Guid empty, object arg1, FindSubelementsFlags keepImplicits, ref bool bRetain);

        void CalculateVariableSizes(List<ISignature> linearSigns, List<IVariable> linearVars, ref List<int> lstSizes);
    }
}
