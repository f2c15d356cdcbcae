// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.SFCObject;

namespace PELTELOR.ElreVia.Core
{
    public class SFCContainer
    {
        public virtual void Accept(ISFCElementVisitor sfcvisitor) { }

        public virtual void AfterClone() { }

        public virtual void AfterDeserialize() { }

        public virtual IInputAssistantCategory[] GetInputAssistantCategories(Guid guidAttribute) { throw new NotImplementedException(); }

        public virtual string GetVariableType(string stNamespace) { throw new NotImplementedException(); }

        public virtual string VariableName { get; set; }

        public int Count { get; set; }

        public object Name { get; set; }

        public void Remove(int idx)
        {
            throw new NotImplementedException();
        }

        public void Append(object aa)
        {
            throw new NotImplementedException();
        }

        public void Insert(int idx, object aa)
        {
            throw new NotImplementedException();
        }

        public object Get(int idx)
        {
            throw new NotImplementedException();
        }

        public ISFCAttribute GetMandatoryAttribute(Guid gUID_ATTRIBUTE_INITSTEP)
        {
            throw new NotImplementedException();
        }
        public long IdParent { get; set; }

        public long Id { get; set; }
    }
}
