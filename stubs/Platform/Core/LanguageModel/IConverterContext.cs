// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConverterContext
    {
        PELTELOR.ElreVia.Core.LanguageModel.ITargetLanguageSpecials TargetLanguageSpecials { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IPouFactory PouFactory { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext CompileContext { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataTypeFactory DataTypeFactory { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IIdentifierGenerator IdentifierGenerator { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IUtilities Utilities { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IIndentation Indent { get; }

        void AddError(string message, object invalidChildElementsListAttribute);
    }
}
