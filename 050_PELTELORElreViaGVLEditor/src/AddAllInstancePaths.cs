/*
 * Batch command that fills the persistent variable list open in the focused GVL editor with every
 * PERSISTENT variable of the compiled application, under each instance path that declares it. It
 * walks from the list up to its application and reads the compiled signatures. It skips names the
 * list already has, declares the rest in one modifiable copy of the list and stores it.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.GVLEditor
{
	public partial class AddAllInstancePaths
	{
		/// <summary>
		/// Declares in the edited persistent variable list the instance path of each variable that
		/// a program or a function block instance declares PERSISTENT and that the list does not
		/// hold yet. Needs a compiled application.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

			GVLEditor editor = Common.FocusedGVLEditor;
			if (editor == null)
				return;

			// The application that the list belongs to.
			Guid guidApplication = Guid.Empty;
			// Walks up the parent chain from the list until an application object is found;
			// reaching an empty parent guid ends the loop with no application, and the command
			// does nothing.
			for (Guid guid = editor.ObjectGuid; guid != Guid.Empty; )
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(editor.ProjectHandle, guid);
				if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(mos.ObjectType))
				{
					guidApplication = mos.ObjectGuid;
					break;
				}
				guid = mos.ParentObjectGuid;
			}
			if (guidApplication == Guid.Empty)
				return;

			ICompileContext compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(guidApplication);
			IPreCompileContext preContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApplication);
			if (compileContext == null || preContext == null)
			{
				APEnvironment.MessageService.Information(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Query_ProjectNeedsToBeCompiled"), "Query_ProjectNeedsToBeCompiled");
				return;
			}
			ISignature listSignature = preContext.GetSignature(editor.ObjectGuid);
			if (listSignature == null)
				return;

			// The paths the list declares already, upper-cased to compare without case.
			var existing = new HashSet<string>();
			foreach (IVariable variable in listSignature.All)
				existing.Add(variable.Name.ToUpperInvariant());

			var declarations = new List<MyVarDeclaration>();
			foreach (ISignature signature in compileContext.AllSignatures)
			{
				IVariable[] foundVar;
				ISignature[] foundSignature;
				// Every instance path of this signature; for example, path PLC_PRG.inst and
				// variable nCount give PLC_PRG.inst.nCount.
				string[] instancePaths = compileContext.InstancePaths(signature, out foundVar, out foundSignature);
				foreach (IVariable variable in signature.All)
				{
					if (!variable.GetFlag(VarFlag.Persistent))
						continue;
					foreach (string stPath in instancePaths)
					{
						string stFullName = stPath + "." + variable.Name;
						// HashSet.Add returns false for a name already present in any case, so
						// names the list holds, or that an earlier signature produced, are not
						// declared twice.
						if (existing.Add(stFullName.ToUpperInvariant()))
							declarations.Add(new MyVarDeclaration(stFullName, variable, variable.Name, true));
					}
				}
			}
			if (declarations.Count == 0)
				return;

			IMetaObject mo = Common.GetPersistentObjectEditedToModify();
			if (mo == null)
				return;
			// All declarations go onto the one modifiable copy, which is stored with a single
			// SetObject before the editor reloads.
			IVarDeclObject declaration = (mo.Object as GVLObject.IGVLObject).Interface;
			foreach (MyVarDeclaration decl in declarations)
				declaration.Declare(decl);
			APEnvironment.ObjectMgr.SetObject(mo, true, editor);
			editor.Reload();
		}
	}
}
