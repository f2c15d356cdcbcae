// Stand-in for the platform's compiler: a type named by the user (a structure, enumeration or
// alias), not resolved further.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class CompiledUserdefType : CompiledType, IUserdefType
    {
        readonly string _stName;

        public CompiledUserdefType(string stName)
            : base(TypeClass.Userdef, 0, null)
        {
            _stName = stName;
        }

        public new string Name
        {
            get { return _stName; }
        }

        public int SignatureId
        {
            get { return -1; }
        }
    }
}
