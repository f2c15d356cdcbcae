// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ExportedSignatureWithBaseType
    {
        public virtual int MaxPropertyReferenceNestingDepth { get; set; }

        public virtual bool IsSuitableAsCallParameterMember { get; set; }

        public virtual bool IsSuitableAsCallParameter { get; set; }

        public virtual void Visit(object visitor) { }

        public virtual void CalculateSortOrderRank(HashSet<object> cycleDetector) { }

        public virtual string GetFullQualifiedInstanceIdentifier(string stGetSetPrefix = null) { throw new NotImplementedException(); }

        public virtual object EffectiveType { get; set; }

        public virtual void CheckTypeRecursively(HashSet<object> usedTypes) { }

        public IBaseSignature BaseSignature { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IModel Model { get; set; }

        public object Name { get; set; }

        public object OutputAlignment { get; set; }

        public object OutputSwapSize { get; set; }

        public object OutputDataSize { get; set; }

        public int _sortOrderRank { get; set; }

        protected ExportedSignatureWithBaseType(object model, IType compilerType, ISignature contextSignature, string arg3, object arg4)
        {
        }

        protected ExportedSignatureWithBaseType(object model, IType compilerType, ISignature contextSignature, object arg3)
        {
        }

        public void EnsureMembersAndSubTypes()
        {
            throw new NotImplementedException();
        }

        protected ExportedSignatureWithBaseType(object model, IType type, ISignature contextSignature, IType arg3, object arg4, object orgName, TypeClass eNUM)
        {
        }

        protected ExportedSignatureWithBaseType(object model, IType compilerType, ISignature contextSignature, IType baseType, object arg4, string stName)
        {
        }
        public IBaseType BaseType { get; set; }

        public string InstanceBaseName { get; set; }

        public object NativeSize { get; set; }

        public ICommentsAndAttributes CommentsAndAttributes { get; set; }
        protected ExportedSignatureWithBaseType()
        {
        }
    }
}
