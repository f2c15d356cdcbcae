// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCElement : ICFCItem
    {

        ICFCItemList Inputs { get; }

        ICFCItemList Outputs { get; }

        IList<ICFCParameter> Parameters { get; }

        ICFCItemList Texts { get; }

        KindOfCall KindOfCall { get; set; }

        int MinOutputPinCount { get; }

        bool EnEno { get; set; }

        int MinInputPinCount { get; }

        int MaxInputPinCount { get; }

        bool HasEnEno { get; }

        int MaxOutputPinCount { get; }

        string GetExpression(int index);
    }
}
