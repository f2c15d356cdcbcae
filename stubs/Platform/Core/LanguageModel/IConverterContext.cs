// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConverterContext
    {
        ITargetLanguageSpecials TargetLanguageSpecials { get; }

        IPouFactory PouFactory { get; }

        ICompileContext CompileContext { get; }

        IDataTypeFactory DataTypeFactory { get; }

        IIdentifierGenerator IdentifierGenerator { get; }

        IUtilities Utilities { get; }

        IIndentation Indent { get; }

        void AddError(string message, object invalidChildElementsListAttribute);
    }
}
