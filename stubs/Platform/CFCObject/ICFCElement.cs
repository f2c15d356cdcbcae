// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCElement : ICFCItem
    {

        IList<ICFCPin> Inputs { get; }

        IList<ICFCPin> Outputs { get; }

        IList<object> Parameters { get; }

        IList<ICFCText> Texts { get; }

        KindOfCall KindOfCall { get; }

        int MinOutputPinCount { get; }

        bool EnEno { get; }

        int MinInputPinCount { get; }

        int MaxInputPinCount { get; }

        bool HasEnEno { get; }

        int MaxOutputPinCount { get; }

        object GetExpression(int index);
    }
}
