// Stand-in for the platform's compiler: a declared variable of the stand-in language model, its
// type, location and attributes (with their values), and the flags of its declaration: the VAR
// block it stands in and the qualifiers CONSTANT, RETAIN and PERSISTENT (each asked for under any
// of the names VarFlag gives it).
using System;
using System.Linq;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class Variable : IVariable4
    {
        readonly System.Collections.Generic.Dictionary<string, string> _attributeValues = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Variable(string stName, ICompiledType type, IDataLocation location, params string[] attributes)
        {
            Name = stName;
            CompiledType = type;
            DataLocation = location;
            Attributes = attributes;
        }

        public string Name { get; private set; }

        public string OrgName
        {
            get { return Name; }
        }

        public ICompiledType CompiledType { get; private set; }

        public IType Type
        {
            get { return CompiledType; }
        }

        public IDataLocation DataLocation { get; internal set; }

        /// <summary>The flags of the declaration, each under the first name VarFlag gives it.</summary>
        readonly System.Collections.Generic.HashSet<VarFlag> _flags = new System.Collections.Generic.HashSet<VarFlag>();

        /// <summary>The flags that name the same thing; the first of each group stands for it.</summary>
        static readonly VarFlag[][] s_synonyms =
        {
            new[] { VarFlag.Input, VarFlag.VAR_INPUT, VarFlag.VarInput, VarFlag.InputVar, VarFlag.InPut, VarFlag.IN, VarFlag.VarIn, VarFlag.INPUT, VarFlag.C2_Input },
            new[] { VarFlag.Output, VarFlag.VAR_OUTPUT, VarFlag.VarOutput, VarFlag.OutputVar, VarFlag.OutPut, VarFlag.OUT, VarFlag.VarOut, VarFlag.OUTPUT, VarFlag.C2_Output },
            new[] { VarFlag.InOut, VarFlag.VAR_IN_OUT, VarFlag.VarInOut, VarFlag.VarInout, VarFlag.InOutVar, VarFlag.InOutPut, VarFlag.INOUT, VarFlag.C2_InOut },
            new[] { VarFlag.Local, VarFlag.VAR, VarFlag.Var, VarFlag.LOCAL, VarFlag.Variable },
            new[] { VarFlag.Global, VarFlag.GlobalVar, VarFlag.VarGlobal, VarFlag.VAR_GLOBAL, VarFlag.GLOBAL },
            new[] { VarFlag.Temp, VarFlag.VAR_TEMP, VarFlag.VarTemp, VarFlag.TempVar, VarFlag.Temporary, VarFlag.TEMP },
            new[] { VarFlag.Static, VarFlag.VAR_STAT, VarFlag.VarStat, VarFlag.Stat, VarFlag.StaticVar, VarFlag.STATIC, VarFlag.StaticVariable },
            new[] { VarFlag.Constant, VarFlag.CONSTANT, VarFlag.ConstVar, VarFlag.Const },
            new[] { VarFlag.Retain, VarFlag.VarRetain, VarFlag.RETAIN, VarFlag.Retentive },
            new[] { VarFlag.Persistent, VarFlag.VarPersistent, VarFlag.PERSISTENT, VarFlag.Persist },
            new[] { VarFlag.External, VarFlag.EXTERNAL },
        };

        static VarFlag Canonical(VarFlag flag)
        {
            VarFlag[] group = s_synonyms.FirstOrDefault(g => g.Contains(flag));
            return group == null ? flag : group[0];
        }

        /// <summary>Marks the variable with the flag (a VAR block or a qualifier of its declaration).</summary>
        public void SetFlag(VarFlag flag)
        {
            _flags.Add(Canonical(flag));
        }

        public string[] Attributes { get; private set; }

        public IExpression Initial
        {
            get { return null; }
        }

        public string Comment
        {
            get { return string.Empty; }
        }

        public IDirectVariable Address
        {
            get { return null; }
        }

        public ISourcePosition SourcePosition
        {
            get { return null; }
        }

        public IOriginalType OriginalType
        {
            get { return null; }
        }

        public Func<string, string> GetAttributeValue
        {
            get { return stName => { string stValue; return stName != null && _attributeValues.TryGetValue(stName, out stValue) ? stValue : null; }; }
        }

        public bool HasAttribute(object stAttribute)
        {
            return Attributes.Contains(Convert.ToString(stAttribute), StringComparer.OrdinalIgnoreCase);
        }

        public bool HasFlag(VarFlag flag)
        {
            return GetFlag(flag);
        }

        /// <summary>
        /// Whether the declaration has the flag; the parameter kinds are bits of their own, so a
        /// combination (Input | InOut) asks for any of them.
        /// </summary>
        public bool GetFlag(VarFlag flag)
        {
            const int PARAMETERS = (int)(VarFlag.Input | VarFlag.InOut | VarFlag.Output);
            if (((int)flag & ~PARAMETERS) == 0 && flag != 0)
                return new[] { VarFlag.Input, VarFlag.InOut, VarFlag.Output }.Any(f => ((int)flag & (int)f) != 0 && _flags.Contains(f));
            return _flags.Contains(Canonical(flag));
        }

        public void WriteValue(object preparedValue, IGlobalContext globalContext)
        {
            throw new NotImplementedException();
        }

        public void WriteValueAsString(string stVariableValue, IGlobalContext globalContext)
        {
            throw new NotImplementedException();
        }

        string IVariable2.GetAttributeValue(string stName)
        {
            return GetAttributeValue(stName);
        }

        void IVariable2.AddAttribute(string stName, string stValue)
        {
            if (!HasAttribute(stName))
                Attributes = Attributes.Concat(new[] { stName }).ToArray();
            _attributeValues[stName] = stValue ?? string.Empty;
        }

        /// <summary>The variable's number in its signature (from 1); 0 for one of no signature.</summary>
        public int PrecompileId { get; internal set; }
    }
}
