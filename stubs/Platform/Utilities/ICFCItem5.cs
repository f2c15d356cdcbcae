// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ICFCItem5 : ICFCItem4
    {
        bool IsPartOfAGroup { get; }

        Guid? ElementGroupId { get; set; }

        string FullStatementsNotImplicit { get; }
    }
}
