/*
 * ComposerHelper hands out five helper objects, each a single static instance of one of the
 * classes below, so every caller shares the same helper. The helper classes hold no per-call
 * state. They forward each call to GenH, ModuleH, PathH, CompileInfo, ChangeIOHelpers or
 * ModuleRepository, and turn any DPath result into a string or null. ModuleHelpersC also drives
 * the modal I/O connection dialog and I/O mapping changes. DefSpecFactoryC builds a new spec
 * object on every call, while DefTypeFactoryC returns shared type instances.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Helpers Component for Composer
	/// </summary>
	[TypeGuid("{301A10D0-0ED5-405C-B7B7-7640B4C0BCD0}")]
	internal class ComposerHelper : IComposerHelper
	{
		#region IComposerHelper Members

		/// <summary>
		/// Each property returns the same static instance on every call; ComposerHelper itself
		/// keeps no state.
		/// </summary>
		public ICompileHelpers CompileHelpers
		{
			get { return CompileHelpersC.Instance; }
		}

		public IModuleHelpers ModuleHelpers
		{
			get { return ModuleHelpersC.Instance; }
		} 

		public IGeneratorHelpers GeneratorHelpers
		{
			get { return GeneratorHelpersC.Instance; }
		}

		public IDefSpecFactory DefSpecFactory
		{
			get { return DefSpecFactoryC.Instance; }
		}

		public IDefTypeFactory DefTypeFactory
		{
			get { return DefTypeFactoryC.Instance; }
		}
		#endregion
	}

    public class GeneratorHelpersC : IGeneratorHelpers {

        /// <summary>
        /// Built once when the type is initialised and returned by Instance under the interface
        /// type, so callers cannot reach the concrete class through it.
        /// </summary>
        private static IGeneratorHelpers s_helpers = new GeneratorHelpersC();

        public static IGeneratorHelpers Instance {
            get { return s_helpers; }
        }

        #region IGeneratorHelpers Members

        /// <summary>
        /// GenH yields a DPath whose segments are joined with "." here, unlike the "/" used for
        /// instance paths in ModuleHelpersC; a null path is returned as null instead of throwing.
        /// </summary>
        public string GetInstFBPath(IModuleRepository mrep, IModuleInstance mi, bool bPrefixWithGVLName) {
            DPath dp = GenH.GetInstFBPath(mrep, mi, bPrefixWithGVLName);
            if (dp == null) return null;
            return dp.ToString(".");
        }

        public string GetGVLName(IModule md, IModuleInstance tl) {
            return GenH.GetGVLName(md, tl);
        }

		public string GetQualifiedModulePath(int nProj, IModule md) 
		{
			return GenH.GetQualifiedModulePath(nProj, md);
		}
        
        public string GetQualifiedFBName(int nProj, IDecl dcl) {
            return GenH.GetQualifiedFBName(nProj, dcl);
        }

        /// <summary>
        /// Exceptions from GenH.FindAppByPath are not caught here and reach the caller;
        /// ShowIODialog wraps the same call in a try/catch.
        /// </summary>
        public Guid FindAppByPath(int nProj, string stAppPath) {
            return GenH.FindAppByPath(nProj, stAppPath);
        }
        
        #endregion

    }
    
    public class CompileHelpersC : ICompileHelpers {

        private static ICompileHelpers s_helpers = new CompileHelpersC();

        public static ICompileHelpers Instance {
            get { return s_helpers; }
        }

        #region ICompileHelpers Members

        /// <summary>
        /// The lookup runs against CompileInfo.Singleton across every variable section, with a
        /// fresh library info from CompileInfo.PCU.CreateLibInfo() on each call.
        /// </summary>
        public IVar FindVar(IDecl dcl, IInstanceAccess varPath) {
            return CompileInfo.FindVar(CompileInfo.Singleton, dcl, CompileInfo.EVarSection.All, varPath, CompileInfo.PCU.CreateLibInfo());
        }

		/// <summary>
		/// This is the same singleton FindVar searches, so variables found there belong to the
		/// compile info returned here.
		/// </summary>
		public ICompileInfo2 GetCompileInfo()
		{
			return CompileInfo.Singleton;
		}
		#endregion
	}

    public class ModuleHelpersC : IModuleHelpers3 {

        /// <summary>
        /// The instance is typed as IModuleHelpers3, the widest interface; ComposerHelper exposes
        /// it as IModuleHelpers, so callers need a cast to reach the later members.
        /// </summary>
        private static IModuleHelpers3 s_helpers = new ModuleHelpersC();

        public static IModuleHelpers3 Instance {
            get { return s_helpers; }
        }

        #region IModuleHelpers Members

        public IModuleRepository GetModuleRepository() {
            return ModuleRepository.Singleton;
        }

		/// <summary>
		/// The module is resolved to a qualified path in the primary project only; note that nIndex
		/// moves to the last position in the ModuleH call.
		/// </summary>
		public Guid AddSubModuleAtIndex(string stInstanceName, IModule md, int nIndex, IModuleSlotObject mso, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos) {
            string stModulePath = GenH.GetQualifiedModulePath(Common.PrimaryProject().Handle, md);
            return ModuleH.AddSubmoduleAtIndex(stModulePath, stInstanceName, mso, mos, nIndex);
        }

		public Guid AddReferenceToModule(IModuleInstanceObject mioRef, int nIndex, IModuleSlotObject mso, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos) {
            return ModuleH.AddReferenceToModule(mioRef, mso, mos, nIndex);
        }

        /// <summary>
        /// Only modules with a non-null ToplevelInfo are added, always to the primary project; for
        /// any other module nothing is created and Guid.Empty is returned, so callers must test the
        /// result.
        /// </summary>
        public Guid AddToplevelModule(string stInstanceName, IModule md) {
            if (md.ToplevelInfo != null)
                return ModuleH.AddToplevel(md, stInstanceName, Common.PrimaryProject().Handle);
            return Guid.Empty;
        }

        public bool IsCompatibleModuleInstance(bool bLocalApp, IModuleSlotObject mso, IModuleInstanceObject mio) {
            return ModuleH.IsCompatibleModuleInstance(bLocalApp, mso, mio);
        }

		/// <summary>
		/// Sequence: find the app of the instance's top-level home, find the existing mapping for
		/// ioDecl or seed a "missing" one, initialise the model, show the dialog modally, then
		/// return its result and the model's connection.
		/// </summary>
		public System.Windows.Forms.DialogResult ShowIODialog(IModuleInstanceObject mio, IModuleIoDecl ioDecl, int nProj, out IIoConnection selectedConnection) {
            IoConnectionDialogModel model = new IoConnectionDialogModel();
            using (IoConnectionDialog dialog = new IoConnectionDialog(model)) {

                // find app of local toplevel
                Guid guidApp = Guid.Empty;
                // An empty home location leaves guidApp as Guid.Empty, and the dialog is
                // initialised without an app.
                IModuleInstanceObject miToplevel = GenH.GetToplevelInst(mio);
                string stHomeLocation = GenH.GetHomeLocationTL(miToplevel);
                if (stHomeLocation != "") {
                    try {
                        guidApp = GenH.FindAppByPath(miToplevel.MetaObject.ProjectHandle, stHomeLocation);
                    } catch {
                        selectedConnection = null;
                        return System.Windows.Forms.DialogResult.Abort;
                    }
                }
				// The first mapping whose DeclId equals ioDecl.Id, compared case-insensitively in
				// the invariant culture, is used.
				IIoMapping mapping = Fun.Find<IIoMapping>(
					delegate(IIoMapping m) { return string.Compare(m.DeclId, ioDecl.Id, StringComparison.InvariantCultureIgnoreCase) == 0; },
                    mio.IoMapping);

                // no connection existing yet, take default connection "missing"
                if (mapping == null) {
                    // The placeholder mapping only seeds the dialog; it is not added to
                    // mio.IoMapping.
                    IIoConnection con = new IoMissingConnection();
                    mapping = new IoMapping(ioDecl.Id, con);
                }
				
				//alle Toplevel-Elemente im Projekt ermitteln
                GetToplevelInstances getToplevelFn = new GetToplevelInstances(delegate {
                    // The delegate is handed to the model, so the top-level list is read when the
                    // model calls it rather than here.
                    return GenH.GetToplevelU(nProj);
                });
                model.Initialize(guidApp, mio, ioDecl, mapping.Connection, getToplevelFn, ModuleRepository.Singleton);

                // The connection is read from the model whatever button closed the dialog, so
                // callers must check the DialogResult before using it.
                System.Windows.Forms.DialogResult result = dialog.ShowDialog();
                selectedConnection = model.Connection;
                return result;
            }
        }

		/// <summary>
		/// The plain arguments are wrapped in the delegate types ChangeIOHelpers.ChangeMapping
		/// expects; getMioFn ignores bToModify and always returns the given mio.
		/// </summary>
		public void ChangeIOMapping(IIoConnection con, IModuleIoDecl decl, IModuleInstanceObject mio, int nProj) {
            GetToplevelInstances getToplevelFn = new GetToplevelInstances(delegate {
                return GenH.GetToplevelU(nProj);
            });
            GetModuleInstanceObj getMioFn = new GetModuleInstanceObj(delegate(bool bToModify) {
                return mio;
            });
            ChangeIOHelpers.ChangeMapping(con, decl, getToplevelFn, getMioFn);
        }

        #endregion

        #region IModuleHelpers2 Members

        /// <summary>
        /// Path segments are joined with "/", and a null DPath gives null.
        /// </summary>
        public string GetInstancePath(IModuleInstance mi) {
            DPath dp = GenH.GetInstancePath(mi);
            if (dp == null) return null;
            return dp.ToString("/");
        }

        /// <summary>
        /// The relative path from miCur to miTarget is computed by PathH and joined with "/"; null
        /// means PathH produced no path.
        /// </summary>
        public string GetRelativePath(IModuleInstance miCur, IModuleInstance miTarget) {
            DPath dp = PathH.GetRelativePath(miCur, miTarget);
            if (dp == null) return null;
            return dp.ToString("/");
        }

        #endregion

        #region IModuleHelpers3 Members

		/// <summary>
		/// Only the literal home "POU Pool" maps to Guid.Empty without a lookup; any other
		/// location, an empty one included, goes to FindAppByPath, and its exceptions propagate.
		/// </summary>
		public Guid GetToplevelHome(IModuleInstanceObject toplevel) {
            string stHomeLocation = GenH.GetHomeLocationTL(toplevel);
			Guid guidApp = Guid.Empty;
            if (stHomeLocation != "POU Pool") {
				guidApp = GenH.FindAppByPath(toplevel.MetaObject.ProjectHandle, stHomeLocation);
            }
            return guidApp;
        }

        #endregion
    }

    public class DefSpecFactoryC : IDefSpecFactory2 {

        /// <summary>
        /// The singleton is typed as the concrete class, so Instance exposes every overload,
        /// including the obsolete ones.
        /// </summary>
        private static DefSpecFactoryC s_inst = new DefSpecFactoryC();

        public static DefSpecFactoryC Instance {
            get { return s_inst; }
        }

        #region IDfeSpecFactory Members

        public ISourcePos CreateSourcePos(ISignature2 sig, ISourcePosition p) {
            return new SourcePos(sig, p);
        }

        /// <summary>
        /// Each factory method builds a new object per call, passing its arguments unchanged to the
        /// constructor.
        /// </summary>
        public IDefSpec CreateDefSpec(string stName, bool bIsMandatory, IList<string> allowedModifiers, IDefType dt, string stUrlOnlineHelp) {
            return new DefSpec(stName, bIsMandatory, allowedModifiers, dt, stUrlOnlineHelp);
        }

        public ISecSpec CreateSecSpec(string stName, bool bIsMandatory, IList<string> allowedModifiers, bool bHasTarget, string stUrlOnlineHelp, IEnumerable<IEntrySpec> entries, SectionChecker checkEntries) {
            return new SecSpec(stName, bIsMandatory, allowedModifiers, bHasTarget, stUrlOnlineHelp, entries, checkEntries);
        }

		public IDefSpec CreateDefSpecText(string stName, bool bIsMandatory, IList<string> allowedModifiers, string stUrlOnlineHelp) {
            return new DefSpecText(stName, bIsMandatory, allowedModifiers, stUrlOnlineHelp);
        }

		public IDefSpec CreateDefSpecImage(string stName, bool bIsMandatory, IList<string> allowedModifiers, string stUrlOnlineHelp) {
            return new DefSpecImage(stName, bIsMandatory, allowedModifiers, stUrlOnlineHelp);
        }
	
		/// <summary>
		/// The fourth constructor argument is always null here; only the help URL comes from the
		/// caller.
		/// </summary>
		public IDefSpec CreateDefSpecFBVar(string stName, bool bIsMandatory, IList<string> allowedModifiers, string stUrlOnlineHelp) {
			return new DefSpecFBVar(stName, bIsMandatory, allowedModifiers, null, stUrlOnlineHelp);
		}

		#region obsolete - do not use
		/// <summary>
		/// These older overloads call the same constructors with a null help URL.
		/// </summary>
		public IDefSpec CreateDefSpec(string stName, bool bIsMandatory, IList<string> allowedModifiers, IDefType dt)
		{
			return new DefSpec(stName, bIsMandatory, allowedModifiers, dt, null);
		}

		public ISecSpec CreateSecSpec(string stName, bool bIsMandatory, IList<string> allowedModifiers, bool bHasTarget, IEnumerable<IEntrySpec> entries, SectionChecker checkEntries)
		{
			return new SecSpec(stName, bIsMandatory, allowedModifiers, bHasTarget, null, entries, checkEntries);
		}

		public IDefSpec CreateDefSpecText(string stName, bool bIsMandatory, IList<string> allowedModifiers)
		{
			return new DefSpecText(stName, bIsMandatory, allowedModifiers, null);
		}

		public IDefSpec CreateDefSpecImage(string stName, bool bIsMandatory, IList<string> allowedModifiers)
		{
			return new DefSpecImage(stName, bIsMandatory, allowedModifiers, null);
		}

		public IDefSpec CreateDefSpecFBVar(string stName, bool bIsMandatory, IList<string> allowedModifiers)
		{
			return new DefSpecFBVar(stName, bIsMandatory, allowedModifiers, null, null);
		} 
		#endregion

		#endregion
	}

    public class DefTypeFactoryC : IDefTypeFactory {

        private static DefTypeFactoryC s_inst = new DefTypeFactoryC();

        public static DefTypeFactoryC Instance {
            get { return s_inst; }
        }
        #region IDefTypeFactory Members

        /// <summary>
        /// The def types are shared instances, so the same object comes back on every call.
        /// </summary>
        public IDefType GetDefTypeId() {
            return DTId.Instance;
        }

        public IDefType GetDefTypeBoolFlag() {
            return DTBoolFlag.Instance;
        }

        public IDefType GetDefTypeStringLiteral() {
            return DTStringLit.Instance;
        }

        public IDefType GetDefTypeTimeLiteral() {
            return DTTime.Instance;
        }

        public IDefType GetDefTypeLiteral() {
            return DTLiteral.Instance;
        }

        /// <summary>
        /// The instance-path type is requested with a null argument.
        /// </summary>
        public IDefType GetDefTypeInstancePath() {
            return DTVarPath.Instance(null);
        }

        #endregion
    }
}
