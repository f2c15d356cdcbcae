/*
 * Creates an extension module for a selected external module slot. The command is enabled only
 * when a free, externally owned slot is selected. It asks the user for a name through a dialog
 * validated by CheckName, and passes that name and the slot's path on as batch arguments.
 * DoExecuteBatch needs an engine frame and a primary project. Do then builds, inside one undo
 * transaction, a folder holding a function block that extends the base library's Module and
 * implements the slot's interface type, plus a text list, an image pool, a visualization and a
 * module declaration, and finally adds the module to the slot.
 */
using System;
using System.CodeDom.Compiler;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Composer
{
	[TypeGuid("{C359B64C-3121-4ec9-AC63-7935F9D6BE9A}")]
	[AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_create_extension_module.htm")]
	public sealed class CmdCreateExtModule : BaseModuleCommand
	{
		public CmdCreateExtModule()
			: base("ModuleExt.ico", Strings.Cmd_CreateExtModule_Name, Strings.Cmd_CreateExtModule_Desc, 2, new string[0])
		{}

		/// <summary>
		/// Outside a context menu, visibility follows the global command visibility flag; inside
		/// one, the module tree must be active and writable.
		/// </summary>
		public override bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu && CommandVisibility.CommandsVisible
				|| bContextMenu && CmdH.ModuleTreeActiveAndWritable();
		}

		public override bool Enabled
		{
			get
			{
				IModuleSlotObject mso = CmdH.GetSelObj<IModuleSlotObject>();
				IModuleSlotDecl msd = mso != null ? mso.Declaration : null;
				return mso != null && msd != null && msd.Ownership == ESlotOwnership.eSO_External && GenH.IsSlotFree(mso, msd);
			}
		}

		public override string[] CreateBatchArguments()
		{
			IModuleSlotObject mso = CmdH.GetSelObj<IModuleSlotObject>();
			String stSuggest = String.Empty;
			if (mso.Declaration != null)
			{
				IModuleSlotDecl2 msd2 = mso.Declaration as IModuleSlotDecl2;
				if (msd2.DefaultInstName != String.Empty)
				{
					stSuggest = msd2.DefaultInstName + "_Ext";
				}				
			}
			if (stSuggest == String.Empty)
			{
				stSuggest = mso.Declaration.Type.Name + "_Ext";
				if (stSuggest.StartsWith("i", StringComparison.InvariantCultureIgnoreCase))
				{
					stSuggest = stSuggest.Substring(1);
				}				
			}
			using (ExtensionModuleNameDlg dlg = new ExtensionModuleNameDlg(stSuggest, CheckName))
			{
				if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				{
					// A cancelled dialog yields an empty name, which Do treats as nothing to
					// create.
					return new String[2] { "", "" };
				}
				return new String[2] { dlg.ExtModuleName, OH.GetObjPath(mso) };
			}
		}

		protected override void DoExecuteBatch(String[] arguments)
		{
			// The command runs only when an engine frame exists; otherwise it throws
			// BatchInteractiveException to mark itself as interactive.
			if (SystemInstances.Engine.Frame==null)
			{
				throw new Core.Commands.BatchInteractiveException(BatchCommand);
			}

			IProject primary = Common.PrimaryProject();
			if (primary == null)
			{
				throw new Exception("CreateExtModuleCmd: no primary project");
			}

			Do(arguments[0], arguments[1], primary);
		}

		private static void Do(String stName, String stSlotPath, IProject primary)
		{
			int nProj = primary.Handle;
			// Returning here, before any object is created or any undo transaction is opened,
			// makes a cancelled dialog a no-op.
			if (stName == "")
				return;

			// The batch arguments carry only strings, so the slot is found again from its path and
			// resolved to its object.
			Guid gdSlot = OH.FindObjByPath<IModuleSlotObject>(nProj, new DPath(stSlotPath));
			IModuleSlotObject mso = OH.Resolve<IModuleSlotObject>(nProj, gdSlot);
			IModuleSlotDecl msd = mso.Declaration;

			String stBaseLibNamespace = GenH.GetModuleBaseLibNamespace(nProj, CompileInfo.Singleton);
			if (stBaseLibNamespace == null)
			{
				// If no base library namespace is found, "AC" is used for both the EXTENDS clause
				// and the visu pointer type.
				stBaseLibNamespace = "AC";
			}

			IUndoManager undoManager = OH.GetUndoManager(nProj);
			using (LengthyOperation lop = new LengthyOperation())
			{
				// Every object below is created inside this one transaction; Commit is reached
				// only when every step returns normally.
				using (UndoTransaction ut = new UndoTransaction(undoManager))
				{
					lop.ProgressCallback.NextTask(Strings.Cmd_CreateExtModule_Prog, -1, "");

					// Folder name
					Guid gdFolderName = ObjHelper.CreateFolder(nProj, stName, Guid.Empty, true);

					// FB name
					String stModuleDclName = msd.Type.GetQualifiedName(nProj, Guid.Empty);
					// For example, name Foo, namespace AC and interface Lib.IFoo give
					// "FUNCTION_BLOCK Foo EXTENDS AC.Module IMPLEMENTS Lib.IFoo" followed by an
					// empty VAR_INPUT section.
					String stModuleDecl = String.Format("FUNCTION_BLOCK {0} EXTENDS {1}.Module IMPLEMENTS {2}\nVAR_INPUT\nEND_VAR", stName, stBaseLibNamespace, stModuleDclName);
					Guid gdFBName = ObjHelper.CreatePOU(nProj, Guid.Empty, gdFolderName, stName, stModuleDecl, "", true);
					// This runs right after the POU exists, because the stubs are created as
					// children of gdFBName.
					AddAbstractMethodsAndProperties(nProj, gdFBName, stBaseLibNamespace + ".Module", msd.Type);

					// TL name
					String stTLName = "TL_" + stName;
					var dslistTLProps = Fun.Tuple(
						Fun.Pair("Desc", stName)
					);
					TLH.Create(nProj, Guid.Empty, gdFolderName, stTLName, dslistTLProps, true);

					// Icon
					String stIPName = "IP_" + stName;
					Image img16 = new Icon(MiscHelpers.LoadIcon("ModuleExt.ico"), 16, 16).ToBitmap();
					Image img32 = new Icon(MiscHelpers.LoadIcon("ModuleExt.ico"), 32, 32).ToBitmap();
					var dslistIPImages = Fun.Tuple(
						Fun.Pair("Icon_16", img16),
						Fun.Pair("Icon_32", img32)
					);
					IPH.Create(nProj, Guid.Empty, gdFolderName, stIPName, dslistIPImages, true);

					// Module Visu
					String stVisuName = ObjHelper.GetUniquePOUName(nProj, Guid.Empty, "Visu_M_" + stName);
					String stVarDecl = 
						String.Format("VAR_INPUT\n" + 
							"    paVisuFB : POINTER TO POINTER TO {0}.AC_Visu_Base ;\n" + 
							"    iOwnFrameIndex : INT ;\n" +
							"END_VAR\n" + 
							"VAR_IN_OUT\n    inst: {1} ;\nEND_VAR",
							stBaseLibNamespace,
							stName
						);
					VisuH.Create(nProj, stVisuName, stVarDecl, Guid.Empty, gdFolderName, true);

					// Module Declaration
					String stModDecl = String.Format(
						"MODULE {0} IMPLEMENTED_BY {0}\n"
						+ "SEC MetaData\n"
						+ "    Desc       := {1}.Desc ;\n"
						+ "    Category   := 'Extension' ;\n"
						+ "    Icon_16    := {2}.Icon_16 ;\n"
						+ "    Icon_32    := {2}.Icon_32 ;\n"
						+ "END_SEC\n"
						+ "SEC Visu\n"
						+ "    Embedded   := [{3}] ;\n"
						+ "END_SEC\n",
					stName, stTLName, stIPName, stVisuName);
					IExtensionModuleDeclObject extMDecl = new ExtMDeclObject();
					extMDecl.DeclText.Text = stModDecl;
					ObjHelper.AddObjToFolder(nProj, stName, gdFolderName, extMDecl, true, true);

					// Add new module to slot
					ModuleH.AddSubmodule(stName, stName, mso);
					ut.Commit();
					lop.ProgressCallback.NextTask("", 0, "");
				}
			}
		}
		
		/// <summary>
		/// Returns an empty string when the name is acceptable, or an error message otherwise. The
		/// name must be an IEC identifier and must match, ignoring case, neither a project root
		/// object nor a module in the repository.
		/// </summary>
		private static String CheckName(String stName)
		{
			IProject primary = Common.PrimaryProject();

			//Identifier?
			if (!CompileInfo.IsIECIdent(stName))
			{
				return Strings.Cmd_CreateExtModule_ErrInvalidName;
			}
			//Name used?
			if (Fun.Exists(OH.EnumRoots(primary.Handle), mos => GenH.StrEqCI(stName, mos.Name))
				|| ModuleRepository.Singleton.Find(stName) != null)
			{
				return Strings.Cmd_CreateExtModule_ErrNotUnique;
			}

			return "";
		}
		
		static bool IsNull<T>(T t)
		{
			return object.Equals(t, default(T));
		}
		
		/// <summary>
		/// Gathers the methods and properties of the base function block and of each interface.
		/// Interface members are deduplicated by name, ignoring case and keeping the first one met.
		/// A stub is created only when the base has no member with the same name; a base
		/// declaration that is not found contributes no members, so every interface member is then
		/// stubbed.
		/// </summary>
		static void AddAbstractMethodsAndProperties(int nProj, Guid gdFB, string stBaseFB, params IIECUserDefType[] interfaces)
		{
			// all declarations that we should sync with (FB + all interfaces)
			IDecl dclBase = CompileInfo.FindDeclarationS(nProj, gdFB, stBaseFB);		// baseclass always as string, interface maybe as string
			IEnumerable<IDecl> dclInterfaces = Fun.Map<IIECUserDefType, IDecl>(CompileInfo.FindDeclarationRS, interfaces);
			
			// methods from FB and interfaces
			IEnumerable<IDecl> methodsBase = GetMethods(dclBase);
			ICollection<IDecl> methodsFromInterfaces = RemoveDuplicateMethods(Fun.Join(Fun.Map<IDecl, IEnumerable<IDecl>>(GetMethods, dclInterfaces)));

			// properties from FB and interfaces
			IEnumerable<IVar> propsBase = GetProperties(dclBase);
			IEnumerable<IVar> propsFromInterfaces = RemoveDuplicateProperties(Fun.Join(Fun.Map<IDecl, IEnumerable<IVar>>(GetProperties, dclInterfaces)));
			
			// create methods
			foreach (IDecl dclMethod in methodsFromInterfaces)
			{
				if (!Fun.Exists(methodsBase, dcl => GenH.StrEqCI(dclMethod.Name, dcl.Name)))
				{ 
					ObjHelper.CreatePOUMethod(nProj, gdFB, dclMethod.Name, GetMethodInterface(dclMethod), "", true);
				}
			}
			
			// create properties
			foreach (IVar prop in propsFromInterfaces)
			{
				if (!Fun.Exists(propsBase, prop_ => GenH.StrEqCI(prop.Name, prop_.Name)))
				{
					ObjHelper.CreatePOUProperty(nProj, gdFB, prop.Name, prop.Type.Name, true, true, true);
				}
			}
		}
		
		/// <summary>
		/// For example, a method Check with output Check : BOOL and input x : INT gives "METHOD
		/// Check : BOOL", then "VAR_INPUT", "    x : INT ;" and "END_VAR". The output named after
		/// the method becomes the return type and is left out of VAR_OUTPUT.
		/// </summary>
		static string GetMethodInterface(IDecl dclMethod)
		{
			// signature example: METHOD AnyMethod : TestResult
			// or:                METHOD AnyMethod
			string stReturnType = GetMethodReturnType(dclMethod);
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("METHOD {0}", dclMethod.Name);
			if (stReturnType != "")
			{
				sb.AppendFormat(" : {0}", stReturnType);
			}
			sb.Append("\n");
			
			// according to the convention, var_input is just "inputs", all other outputs (with exception of method name)
			// are var_outputs and all in/out
			SerializeVarSec(sb, "VAR_INPUT", dclMethod.Inputs);
			SerializeVarSec(sb, "VAR_OUTPUT", Fun.Filter<IVar>(v => !GenH.StrEqCI(dclMethod.Name, v.Name), dclMethod.Outputs));
			SerializeVarSec(sb, "VAR_IN_OUT", dclMethod.InOuts);
			return sb.ToString();
		}
		
		static void SerializeVarSec(StringBuilder sb, string stSecName, IEnumerable<IVar> vars)
		{
			// An empty variable list writes no section at all, so no bare VAR_INPUT/END_VAR pair
			// appears.
			if (!Fun.IsEmpty(vars))
			{
				sb.AppendFormat("{0}\n", stSecName);
				foreach (IVar var in vars)
				{
					sb.AppendFormat("    {0} : {1} ;\n", var.Name, var.Type.Name);
				}
				sb.Append("END_VAR\n");
			}
		}
		
		/// <summary>
		/// The match ignores case; an empty result means GetMethodInterface writes no return type
		/// clause.
		/// </summary>
		static string GetMethodReturnType(IDecl dclMethod)
		{
			// convetion: return value in output var with name of function
			foreach (IVar var in dclMethod.Outputs)
			{
				if (GenH.StrEqCI(dclMethod.Name, var.Name))
				{
					 return var.Type.Name;
				}
			}
			return "";
		}
		
		static IList<IDecl> RemoveDuplicateMethods(IEnumerable<IDecl> dcls)
		{
				// by name
			var dupl = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
			var ret = new List<IDecl>();
			foreach (IDecl dcl in dcls)
			{
				if (!dupl.ContainsKey(dcl.Name))
				{
					dupl.Add(dcl.Name, true);
					ret.Add(dcl);
				}
			}
			return ret;
		}
		
		static IEnumerable<IVar> RemoveDuplicateProperties(IEnumerable<IVar> props)
		{
				// by name
			var dupl = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
			var ret = new List<IVar>();
			foreach (IVar var in props)
			{
				if (!dupl.ContainsKey(var.Name))
				{
					dupl.Add(var.Name, true);
					ret.Add(var);
				}
			}
			return ret;
		}

		private static IEnumerable<IDecl> GetMethods(IDecl dcl)
		{
			// A null declaration gives an empty sequence, so callers can join and search the
			// result without a null check.
			return dcl != null ? Fun.Filter<IDecl>(IsMethod, dcl.SubDecls) : Fun.Tuple<IDecl>();
		}

		private static IEnumerable<IVar> GetProperties(IDecl dcl)
		{
			return dcl != null ? dcl.Properties : Fun.Tuple<IVar>();
		}


		/// <summary>
		/// A method is a function block sub-declaration that is neither a property accessor nor a
		/// transition, and whose name does not start with two underscores.
		/// </summary>
		private static bool IsMethod(IDecl dcl)
		{
			return dcl.DeclType == EDeclType.FunctionBlock
				// no properties:
				&& !dcl.Signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY)
				// no transitions:
				&& !dcl.Signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION)
				// no aggregated compile results (see GenFB.e.g.):
				&& !dcl.Name.StartsWith("__");
		}
		
	}
}
