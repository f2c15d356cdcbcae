// Stand-in for the platform's exporter of runtime system components: writes the interface of a
// library's POUs for a runtime system component written in C, from the signatures handed in (in
// the order given, each after what it depends on). The M4 file (NAMEItf.m4) defines for each POU
// its kind and its parameters; the C header (NAMEItf.h, with GenerateC) declares for each POU the
// structure of its instance (function block) or of its parameters and result (function) and the
// function the runtime system implements. Names get the namespace as prefix with the CAA
// guidelines. Each file written is reported in the message category given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.Components
{
    [TypeGuid("{3F6A0C2E-8B1D-4E57-9A64-2D7C5E0B91F3}")]
    public class RTSComponentExporter : IRTSComponentExporter
    {
        public object MessageCategory { get; set; }

        public uint LibVersion { get; set; }

        public bool UseCAAGuidelines { get; set; }

        public bool GenerateC { get; set; }

        public bool GenerateM4 { get; set; }

        public string Namespace { get; set; }

        public string ProjectName { get; set; }

        public string ProjectDirectory { get; set; }

        string Version
        {
            get { return string.Format("{0}.{1}.{2}.{3}", LibVersion >> 24, (LibVersion >> 16) & 0xFF, (LibVersion >> 8) & 0xFF, LibVersion & 0xFF); }
        }

        /// <summary>The name of a POU or type in the files: with the namespace as prefix under the CAA guidelines.</summary>
        string NameOf(string stName)
        {
            return UseCAAGuidelines && !string.IsNullOrEmpty(Namespace) ? Namespace + "_" + stName : stName;
        }

        static readonly Dictionary<TypeClass, string> s_cTypes = new Dictionary<TypeClass, string>
        {
            { TypeClass.Bool, "uint8_t" }, { TypeClass.Byte, "uint8_t" }, { TypeClass.Word, "uint16_t" }, { TypeClass.DWord, "uint32_t" },
            { TypeClass.LWord, "uint64_t" }, { TypeClass.SInt, "int8_t" }, { TypeClass.Int, "int16_t" }, { TypeClass.DInt, "int32_t" },
            { TypeClass.LInt, "int64_t" }, { TypeClass.USInt, "uint8_t" }, { TypeClass.UInt, "uint16_t" }, { TypeClass.UDInt, "uint32_t" },
            { TypeClass.ULInt, "uint64_t" }, { TypeClass.Real, "float" }, { TypeClass.LReal, "double" }, { TypeClass.Time, "uint32_t" },
            { TypeClass.LTime, "uint64_t" }, { TypeClass.Date, "uint32_t" }, { TypeClass.DateAndTime, "uint32_t" }, { TypeClass.TimeOfDay, "uint32_t" },
            { TypeClass.String, "char" }, { TypeClass.WString, "uint16_t" },
        };

        /// <summary>The C declaration of a member of the type: "int16_t x", "char s[81]", "Motor_t m[10]".</summary>
        string CMember(IType type, string stName)
        {
            var dimensions = new StringBuilder();
            while (type is IArrayType)
            {
                foreach (IArrayDimension dimension in ((IArrayType)type).Dimensions)
                {
                    bool bValid = true;
                    dimensions.AppendFormat("[{0}]", dimension.UpperBorderInt(out bValid, null) - dimension.LowerBorderInt(ref bValid, null) + 1);
                }
                type = ((IArrayType)type).Base;
            }
            string stType;
            if (type is IUserdefType)
                stType = NameOf(type.ToString()) + "_t";
            else if (!s_cTypes.TryGetValue(type.Class, out stType))
                stType = "uint8_t";
            if (type.Class == TypeClass.String || type.Class == TypeClass.WString)
                dimensions.AppendFormat("[{0}]", type.Size(null) / (type.Class == TypeClass.WString ? 2 : 1));
            return stType + " " + stName + dimensions;
        }

        /// <summary>The IEC text of the type: "INT", "STRING(20)", "ARRAY [0..9] OF INT", "Motor".</summary>
        static string TypeText(IType type)
        {
            IArrayType array = type as IArrayType;
            if (array != null)
                return "ARRAY [" + string.Join(", ", array.Dimensions.Select(d => d.LowerBorder + ".." + d.UpperBorder)) + "] OF " + TypeText(array.Base);
            if (type.Class == TypeClass.String || type.Class == TypeClass.WString)
                return type + "(" + (type.Size(null) / (type.Class == TypeClass.WString ? 2 : 1) - 1) + ")";
            return type.ToString();
        }

        static string Section(IVariable variable)
        {
            return variable.GetFlag(VarFlag.Input) ? "VAR_INPUT" : variable.GetFlag(VarFlag.Output) ? "VAR_OUTPUT" : variable.GetFlag(VarFlag.InOut) ? "VAR_IN_OUT" : "VAR";
        }

        static string KindOf(ISignature signature)
        {
            return signature.POUType == Operator.FB ? "FUNCTION_BLOCK" : signature.POUType == Operator.Function ? "FUNCTION" : signature.POUType.ToString().ToUpperInvariant();
        }

        /// <summary>The members of a POU's structure: of a function its parameters, of a function block all its variables (its base's first).</summary>
        static IEnumerable<IVariable> Members(ISignature signature)
        {
            if (signature.POUType != Operator.FB)
                return signature.All.Where(v => v.GetFlag(VarFlag.Input | VarFlag.InOut | VarFlag.Output));
            ISignature baseSignature = signature.BaseSignature as ISignature;
            return (baseSignature == null || baseSignature == signature ? new IVariable[0] : Members(baseSignature)).Concat(signature.All);
        }

        static ICompiledType ResultOf(ISignature signature)
        {
            LanguageModel.Compiler.Signature own = signature as LanguageModel.Compiler.Signature;
            return own == null ? null : own.ReturnType;
        }

        public void Run(ICompileContext comcon, ISignature[] signatures)
        {
            if (GenerateM4)
                Write(ProjectName + "Itf.m4", M4(signatures));
            if (GenerateC)
                Write(ProjectName + "Itf.h", C(signatures));
        }

        void Write(string stFileName, string stText)
        {
            string stPath = Path.Combine(ProjectDirectory ?? string.Empty, stFileName);
            File.WriteAllText(stPath, stText);
            IMessageCategory category = MessageCategory as IMessageCategory;
            if (category != null)
                SystemInstances.MessageStorage.AddMessage(category, new PELTELOR.ElreVia.Core.Online.OnlineMessage("Written " + stPath, Severity.Information));
        }

        string M4(ISignature[] signatures)
        {
            var text = new StringBuilder();
            text.AppendFormat("dnl {0}Itf.m4: the interface of the library {0}, version {1}, for a runtime system component\n", ProjectName, Version);
            text.AppendFormat("define(`LIBRARY_NAME', `{0}')dnl\ndefine(`LIBRARY_VERSION', `{1}')dnl\n", NameOf(ProjectName), Version);
            foreach (ISignature signature in signatures)
            {
                string stName = NameOf(signature.OrgName);
                text.AppendFormat("dnl {0} {1}\n", KindOf(signature), signature.OrgName);
                text.AppendFormat("define(`{0}_KIND', `{1}')dnl\n", stName, KindOf(signature));
                ICompiledType result = ResultOf(signature);
                if (result != null)
                    text.AppendFormat("define(`{0}_RESULT', `{1}')dnl\n", stName, TypeText(result));
                text.AppendFormat("define(`{0}_PARAMETERS', `{1}')dnl\n", stName,
                    string.Join(", ", Members(signature).Select(v => Section(v) + " " + v.OrgName + " " + TypeText(v.Type))));
            }
            return text.ToString();
        }

        string C(ISignature[] signatures)
        {
            string stGuard = NameOf(ProjectName).ToUpperInvariant() + "ITF_H";
            var text = new StringBuilder();
            text.AppendFormat("/* {0}Itf.h: the interface of the library {0}, version {1}, for a runtime system component */\n", ProjectName, Version);
            text.AppendFormat("#ifndef {0}\n#define {0}\n\n#include <stdint.h>\n", stGuard);
            foreach (ISignature signature in signatures)
            {
                string stName = NameOf(signature.OrgName);
                text.AppendFormat("\n/* {0} {1} */\ntypedef struct\n{{\n", KindOf(signature), signature.OrgName);
                foreach (IVariable variable in Members(signature))
                    text.AppendFormat("\t{0};\n", CMember(variable.Type, variable.OrgName));
                ICompiledType result = ResultOf(signature);
                if (result != null)
                    text.AppendFormat("\t{0};\n", CMember(result, signature.OrgName));
                text.AppendFormat("}} {0}_t;\n", stName);
                if (signature.POUType == Operator.FB || signature.POUType == Operator.Function)
                    text.AppendFormat("void {0}({0}_t *p);\n", stName);
            }
            text.AppendFormat("\n#endif /* {0} */\n", stGuard);
            return text.ToString();
        }
    }
}
