// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SFCElement
    {
        public virtual void Accept(PELTELOR.ElreVia.SFCObject.ISFCElementVisitor sfcvisitor) { }

        public virtual long Id { get; set; }

        public virtual PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] InputAssistantCategories { get; set; }

        public virtual string GetVariableType(string stNamespace) { throw new System.NotImplementedException(); }

        public virtual string VariableName { get; set; }

        public PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_JUMPS { get; set; }

        public PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_TRANS { get; set; }

        public void AddAttributes(object arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
