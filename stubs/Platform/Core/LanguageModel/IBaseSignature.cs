// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IBaseSignature
    {
        int MaxPropertyReferenceNestingDepth { get; }

        bool IsSuitableAsCallParameterMember { get; }

        string InstanceBaseName { get; }

        object Name { get; }

        object OutputAlignment { get; }

        object OutputSwapSize { get; }

        object OutputDataSize { get; }

        void Visit(object arg0);

        string GetFullQualifiedInstanceIdentifier();
    }
}
