using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// What the trace editor asks about the expressions of a trace: their type information in an
    /// application and whether they dereference a pointer (the trace utilities answer).
    /// </summary>
    [TypeGuid("{300bd1ec-c424-4866-9450-25e331ff1ade}")]
    public class TraceTypeHelper : ITraceTypeHelper2
    {
        public IIECExprInfo GetIECExprInfo(string stExpr, Guid guidApp)
        {
            return TOU.GetIECExprInfo(stExpr, guidApp);
        }

        public bool IsPointerDeref(string stExp, out string sVariable)
        {
            return TOU.IsPointerDeref(stExp, out sVariable);
        }

        public bool ContainsPointerDeref(string stCondition)
        {
            return TOU.ContainsPointerDeref(stCondition);
        }
    }
}
