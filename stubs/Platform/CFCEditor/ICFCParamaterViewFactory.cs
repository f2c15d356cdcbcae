// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCParamaterViewFactory
    {
        ICFCParameterView Create();

        bool AccecptsObject(Type type);
    }
}
