// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModel
    {
        ILMLibraryList LMLibraryList { get; set; }

        ILMApplication LMApplication { get; }

        Guid LanguageModelObject { get; }

        IEnumerable<ILMPOU> Pous { get; }

        IEnumerable<ILMGlobVarlist> GlobalVariableLists { get; }

        IEnumerable<ILMDataType> DataTypes { get; }

        void AddPou(ILMPOU method);

        void AddGlobalVariableList(ILMGlobVarlist gvl);

        void AddDataType(ILMDataType type);
    }
}
