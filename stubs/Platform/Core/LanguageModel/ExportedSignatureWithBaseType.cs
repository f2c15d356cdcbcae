// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ExportedSignatureWithBaseType
    {
        public virtual int MaxPropertyReferenceNestingDepth { get; set; }

        public virtual bool IsSuitableAsCallParameterMember { get; set; }

        public virtual bool IsSuitableAsCallParameter { get; set; }

        public virtual void Visit(object visitor) { }

        public virtual void CalculateSortOrderRank(System.Collections.Generic.HashSet<object> cycleDetector) { }

        public virtual string GetFullQualifiedInstanceIdentifier(string stGetSetPrefix = null) { throw new System.NotImplementedException(); }

        public virtual object EffectiveType { get; set; }

        public virtual void CheckTypeRecursively(System.Collections.Generic.HashSet<object> usedTypes) { }

        public PELTELOR.ElreVia.Core.LanguageModel.IBaseSignature BaseSignature { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IModel Model { get; set; }

        public object Name { get; set; }

        public object OutputAlignment { get; set; }

        public object OutputSwapSize { get; set; }

        public object OutputDataSize { get; set; }

        public int _sortOrderRank { get; set; }

        protected ExportedSignatureWithBaseType(object model, PELTELOR.ElreVia.Core.LanguageModel.IType compilerType, PELTELOR.ElreVia.Core.LanguageModel.ISignature contextSignature, string arg3, object arg4)
        {
        }

        protected ExportedSignatureWithBaseType(object model, PELTELOR.ElreVia.Core.LanguageModel.IType compilerType, PELTELOR.ElreVia.Core.LanguageModel.ISignature contextSignature, object arg3)
        {
        }

        public void EnsureMembersAndSubTypes()
        {
            throw new System.NotImplementedException();
        }

        protected ExportedSignatureWithBaseType(object model, PELTELOR.ElreVia.Core.LanguageModel.IType type, PELTELOR.ElreVia.Core.LanguageModel.ISignature contextSignature, PELTELOR.ElreVia.Core.LanguageModel.IType arg3, object arg4, object orgName, PELTELOR.ElreVia.Core.LanguageModel.TypeClass eNUM)
        {
        }

        protected ExportedSignatureWithBaseType(object model, PELTELOR.ElreVia.Core.LanguageModel.IType compilerType, PELTELOR.ElreVia.Core.LanguageModel.ISignature contextSignature, PELTELOR.ElreVia.Core.LanguageModel.IType baseType, object arg4, string stName)
        {
        }
        public PELTELOR.ElreVia.Core.LanguageModel.IBaseType BaseType { get; set; }

        public string InstanceBaseName { get; set; }

        public object NativeSize { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.ICommentsAndAttributes CommentsAndAttributes { get; set; }
        protected ExportedSignatureWithBaseType()
        {
        }
    }
}
