// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModel
    {
        PELTELOR.ElreVia.Core.ILMLibraryList LMLibraryList { get; set; }

        object LMApplication { get; }

        System.Guid LanguageModelObject { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.ILMPOU> Pous { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.ILMGlobVarlist> GlobalVariableLists { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.ILMDataType> DataTypes { get; }

        void AddPou(PELTELOR.ElreVia.Core.LanguageModel.ILMPOU method);

        void AddGlobalVariableList(PELTELOR.ElreVia.Core.LanguageModel.ILMGlobVarlist gvl);

        void AddDataType(PELTELOR.ElreVia.Core.LanguageModel.ILMDataType type);
    }
}
