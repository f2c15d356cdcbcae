// Stand-in for the platform's compiler: the type of a variable declared with the name of a POU or
// data type (an instance of a function block, TON_0 : TON); its signature is found by that name
// through the context the declaration belongs to.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class UserdefType : DeclaredType, IUserdefType2
    {
        readonly Func<string, ISignature> _resolve;

        public UserdefType(string stName, Func<string, ISignature> resolve)
            : base(TypeClass.Userdef, stName)
        {
            _resolve = resolve;
        }

        /// <summary>A structure (a data type declared TYPE ... STRUCT) is of the class STRUCT.</summary>
        public override TypeClass Class
        {
            get { ISignature signature = Signature; return signature != null && signature.POUType == Operator.Struct ? TypeClass.STRUCT : base.Class; }
        }

        /// <summary>The signature of the type; null when no context declares it.</summary>
        public ISignature Signature
        {
            get { return _resolve == null ? null : _resolve(ToString()); }
        }

        public int SignatureId
        {
            get { ISignature signature = Signature; return signature == null ? -1 : signature.Id; }
        }

        public IExpression NameExpression
        {
            get { return new VariableExpression(new Variable(ToString(), null, null), -1); }
        }
    }
}
