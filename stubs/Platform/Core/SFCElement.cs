// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.SFCObject;

namespace PELTELOR.ElreVia.Core
{
    public class SFCElement
    {
        public virtual void Accept(ISFCElementVisitor sfcvisitor) { }

        public virtual long Id { get; set; }

        public virtual IInputAssistantCategory[] InputAssistantCategories { get; set; }

        public virtual string GetVariableType(string stNamespace) { throw new NotImplementedException(); }

        public virtual string VariableName { get; set; }

        public IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_JUMPS { get; set; }

        public IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_TRANS { get; set; }

        public void AddAttributes(object arg0)
        {
            throw new NotImplementedException();
        }
    }
}
