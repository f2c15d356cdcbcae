using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Components;

//Our namespace
namespace PELTELOR.ElreVia.POUObject
{
	internal class SignatureDumper
	{
		public static String GetTypeText(IType type, IPrecompileScope3 scope, IPreCompileContext2 precomLib, string stLibraryNamespace)
		{
			TypeClass tc = type.Class;
			switch (tc)
			{
				case TypeClass.ARRAY:
					IArrayType arrType = type as IArrayType;
					IArrayDimension[] dims = arrType.Dimensions;
					StringBuilder sb = new StringBuilder();
					sb.Append("ARRAY [");
					for (int i = 0; i < dims.Length; i++)
					{
						// Each dimension is written as lower..upper and dimensions are
						// comma-separated, e.g. two dimensions give "ARRAY [0..9,1..3] OF INT".
						sb.AppendFormat("{0}..{1}", dims[i].LowerBorder.ToString(), dims[i].UpperBorder.ToString());
						if (i < dims.Length - 1)
							sb.AppendFormat(",");
					}
					sb.Append("] OF ");
					// The element type is resolved recursively, so nested arrays, pointers and
					// references are written in full.
					sb.Append(GetTypeText(arrType.Base, scope, precomLib, stLibraryNamespace));
					return sb.ToString();
				case TypeClass.POINTER:
					IPointerType ptrType = type as IPointerType;
					return ("POINTER TO " + GetTypeText(ptrType.Base, scope, precomLib, stLibraryNamespace));
				case TypeClass.USERDEF:
					IUserdefType2 udType = type as IUserdefType2;
					//Get Name of Type from precompilecontext

					String sRealTypeName = udType.ToString();

					if (scope != null)
					{
						string sLibraryName;
						ISignature tmpSig = scope.FindSignatureGlobal(udType.NameExpression, out sLibraryName);
						// An explicit namespace takes precedence over the library in which the
						// type was found; without either, the plain type text is kept.
						if (stLibraryNamespace != null && stLibraryNamespace != string.Empty)
							sRealTypeName = stLibraryNamespace + "." + udType.NameExpression;
						else if (sLibraryName != null && sLibraryName != string.Empty)
							sRealTypeName = sLibraryName + "." + tmpSig.OrgName;
					}
					return sRealTypeName;
				case TypeClass.REFERENCE:
					IReferenceType refType = type as IReferenceType;
					return "REFERENCE TO " + GetTypeText(refType.Base, scope, precomLib, stLibraryNamespace);
			}
			// Basic types and classes not handled above fall back to the type's own text.
			return type.ToString();
		}

		/// <summary>
		/// Determines (returns true) if an implementation exists that is not an interface stub. That's the case when
		/// signType has a valid base expression and the corresponding base type provides an implementation
		/// for the interface implementation, declared in signInterfaceMethod.
		/// </summary>
		/// <param name="signType">The signature of the POU in which the <paramref name="signInterfaceMethod"/> shall be declare</param>
		/// <param name="signInterfaceMethod">Interface method declaration</param>
		/// <param name="comconLocal">Local context of the project in which <paramref name="signType"/> is declared</param>
		public static bool BaseImplementationExists(ISignature2 signType, ISignature2 signInterfaceMethod, IPreCompileContext2 comconLocal)
		{
			if (signType.BaseExpression != null)
			{
				// The scope is built from the POU itself, so a local lookup also reaches members
				// inherited from the base.
				IPrecompileScope3 typeScope = comconLocal.CreatePrecompileScope(signType.ObjectGuid) as IPrecompileScope3;

				//Check base
				//Find method with the same name in our target

                ISignature baseMethod = typeScope.FindSignatureLocal(signInterfaceMethod.Name);
                // A signature with the interface method's name but a different GUID means an
                // implementation already exists elsewhere, not the interface declaration itself.
                if (baseMethod != null && baseMethod.ObjectGuid != signInterfaceMethod.ObjectGuid)
                {
                    return true;
                }
			}
			return false;
		}

        /// <summary>
        /// Determines (returns true) if an implementation exists that is not an interface stub. That's the case when
        /// signType has a valid base expression.
        /// </summary>
        /// <param name="signType">The signature of the POU in which the <paramref name="varProperty"/> shall be declare</param>
        /// <param name="varProperty">Property declaration</param>
        /// <param name="comconLocal">Local context of the project in which <paramref name="signType"/> is declared</param>
        public static bool BaseImplementationExists(ISignature2 signType, IVariable varProperty, IPreCompileContext2 comconLocal)
        {
            if (signType.BaseExpression != null)
            {
                IPrecompileScope3 typeScope = comconLocal.CreatePrecompileScope(signType.ObjectGuid) as IPrecompileScope3;

                //Check for if the property exists within the base type.
                //Find signature with the same name in our target
                IVariable property; ISignature propContainer; IPrecompileScope propContainingScope;

                // Any declaration found with the property's name counts as an existing
                // implementation.
                if (typeScope.FindDeclaration(varProperty.Name, out property, out propContainer, out propContainingScope) && property != null)
                {
                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// Returns the signature information of ISignature2 sign as IEC declaration text
		/// </summary>
		public static String Dump(ISignature2 signType, ISignature2 sign, IPreCompileContext2 comconLib, string stLibraryNamespace)
		{
			StringBuilder sbResult = new StringBuilder();
			//Have Scanner which c makes texts of operators
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(String.Empty, false, false, false, false);

			//Scope for Types
			IPrecompileScope3 scope = null;
			if (comconLib != null)
			{
				// With no library context the scope stays null, and user-defined types are then
				// written with their plain text.
				scope = comconLib.CreatePrecompileScope(Guid.Empty) as IPrecompileScope3;
			}
			//Check Signature Attributes
			foreach (String attrib in sign.Attributes)
			{
				if (!((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) && attrib.Equals(CompileAttributes.ATTRIBUTE_OBJECT_NAME, StringComparison.OrdinalIgnoreCase))
					|| attrib.Equals(CompileAttributes.ATTRIBUTE_DOCUCOMMENT, StringComparison.OrdinalIgnoreCase)
					|| attrib.Equals(CompileAttributes.ATTRIBUTE_COMMENT, StringComparison.OrdinalIgnoreCase)))
				{
					String sValue = sign.GetAttributeValue(attrib);
					sbResult.Append("{");
					if (String.IsNullOrEmpty(sValue))
						sbResult.AppendFormat("attribute '{0}'", attrib);
					else
						sbResult.AppendFormat("attribute '{0}' := '{1}'", attrib, sValue);
					sbResult.Append("}\r\n");
				}
			}

            // check interface method implementation
            bool bIntMethImplErrorSeverity = comconLib != null && BaseImplementationExists(signType, sign, comconLib);
            string sIntMethImplSeverityPragma = string.Empty;
            if (bIntMethImplErrorSeverity)
            {
                sIntMethImplSeverityPragma = "{error '" + APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MethodImplementationError") + "'}\r\n";
            }
            else
            {
                sIntMethImplSeverityPragma = "{warning '" + APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MethodImplementationWarning") + "'}\r\n";
            }
            sbResult.Append(sIntMethImplSeverityPragma);

            // The documentation comment takes precedence; the plain comment attribute is only used
            // when there is none.
            String sDocuComment = sign.GetAttributeValue(CompileAttributes.ATTRIBUTE_DOCUCOMMENT);
            if (String.IsNullOrEmpty(sDocuComment))
                sDocuComment = sign.GetAttributeValue(CompileAttributes.ATTRIBUTE_COMMENT);
            if (!String.IsNullOrEmpty(sDocuComment))
            {
                sbResult.Append("(*" + sDocuComment + "*)");
                sbResult.Append("\r\n");
            }

			//Write Signature with Signature type
			sbResult.AppendFormat("{0} {1}",
				scanner.GetOperatorText(sign.POUType),
				sign.OrgName);
			//If we have a initvariable for the signature we also write the type for IEC 1.0 compatibility
			if (sign.POUType == Operator.ACTION || sign.POUType == Operator.TRANSITION)
			{
				// Actions and transitions store their type in a variable named after the
				// signature; it is written on the header line, e.g. "TRANSITION T1 : BOOL".
				IVariable var = sign[sign.Name];
				if (var != null)
				{
					sbResult.Append(" : " + GetTypeText(var.Type, scope, comconLib, stLibraryNamespace));
					if (var.Comment != null && var.Comment != String.Empty)
						sbResult.Append(" (*" + var.Comment + "*)");
				}
			}
			sbResult.Append("\r\n");
			//Build text for variables with flags
			IVariable[] allVars = sign.All;
			// TOKEN is never a variable section, so the first variable always opens a new section
			// without closing a previous one.
			Operator lastFlagScope = Operator.TOKEN;// Start operator is a operator no variable scope flag can have its current value
			foreach (IVariable2 variable in allVars)
			{
				if (variable.Name == sign.Name && (sign.POUType == Operator.ACTION || sign.POUType == Operator.TRANSITION))// Do not write action and transition INIT variable within type definition section for IEC1.0 compatibility
					continue;
				Operator currentScope = Operator.VAR;
				// In-out takes precedence over output, which in turn takes precedence over input;
				// a variable without any of these flags falls into the VAR section.
				if (variable.GetFlag(VarFlag.InOut))
					currentScope = Operator.VAR_IN_OUT;
				else if (variable.GetFlag(VarFlag.Output))
					currentScope = Operator.VAR_OUTPUT;
				else if (variable.GetFlag(VarFlag.Input))
					currentScope = Operator.VAR_INPUT;

				// A new section is only started when the flag changes, so consecutive variables
				// with the same flag share a single VAR block.
				if (currentScope != lastFlagScope)
				{
					if (lastFlagScope != Operator.TOKEN)//First start row without var keyword
						sbResult.Append(scanner.GetOperatorText(Operator.END_VAR) + "\r\n");
					sbResult.Append(scanner.GetOperatorText(currentScope) + "\r\n");
				}
				if (variable.Comment != null && variable.Comment != String.Empty)
					sbResult.AppendLine("\t(*" + variable.Comment + "*)");
				if (variable.Initial != null)
					sbResult.AppendFormat("\t{0}\t: {1} := {2};\r\n", variable.OrgName, GetTypeText(variable.Type, scope, comconLib, stLibraryNamespace), variable.Initial);
				else
					sbResult.AppendFormat("\t{0}\t: {1};\r\n", variable.OrgName, GetTypeText(variable.Type, scope, comconLib, stLibraryNamespace));
				lastFlagScope = currentScope;
			}
			// End last varscope, if any
			if (lastFlagScope != Operator.TOKEN)//First start row without var keyword
				sbResult.Append(scanner.GetOperatorText(Operator.END_VAR) + "\r\n");

			return sbResult.ToString();
		}
	}
}
