// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICFCParameterView
    {
        event EventHandler<EventArgs> ViewClosing;

        IDictionary<long, string> ChangedParameters { get; }

        void Execute();

        void Initialize(ICFCParameterPresenter cfcParameterPresenter);

        void Dispose();

        void Close();

        void Refresh();

        void SetParameters(LDictionary<ICFCParameter2, ICFCWatchBox> parameterToWatchBox);
    }
}
