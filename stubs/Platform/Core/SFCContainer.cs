// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SFCContainer
    {
        public virtual void Accept(PELTELOR.ElreVia.SFCObject.ISFCElementVisitor sfcvisitor) { }

        public virtual void AfterClone() { }

        public virtual void AfterDeserialize() { }

        public virtual PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] GetInputAssistantCategories(System.Guid guidAttribute) { throw new System.NotImplementedException(); }

        public virtual string GetVariableType(string stNamespace) { throw new System.NotImplementedException(); }

        public virtual string VariableName { get; set; }

        public int Count { get; set; }

        public object Name { get; set; }

        public void Remove(int idx)
        {
            throw new System.NotImplementedException();
        }

        public void Append(object aa)
        {
            throw new System.NotImplementedException();
        }

        public void Insert(int idx, object aa)
        {
            throw new System.NotImplementedException();
        }

        public object Get(int idx)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.SFCObject.ISFCAttribute GetMandatoryAttribute(System.Guid gUID_ATTRIBUTE_INITSTEP)
        {
            throw new System.NotImplementedException();
        }
        public long IdParent { get; set; }

        public long Id { get; set; }
    }
}
