/*
 * Exposes composer services through a single IComposerHelper entry point. ComposerHelper hands out
 * process-wide singleton helper objects, and each helper forwards its calls to static utilities
 * such as GenH, ModuleH, CompileInfo and PathH, turning path results into strings. Every helper
 * class creates its single instance in a static field initializer, so the properties return the
 * same object on every call and no setup order is needed. ModuleHelpersC also runs the modal IO
 * connection dialog. It resolves the application context of the instance's top-level module, finds
 * or builds the IO mapping for the declaration, initializes the dialog model and returns the
 * user's choice through an out parameter.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ModuleInstance;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Each property returns the shared instance of one of the helper classes or definition
    /// factories, so callers never construct helpers themselves.
    /// </summary>
    [TypeGuid("{301A10D0-0ED5-405C-B7B7-7640B4C0BCD0}")] // implementing component
    class ComposerHelper : IComposerHelper
    {
        public ICompileHelpers CompileHelpers { get { return CompileHelpersC.Instance; } }

        public IModuleHelpers ModuleHelpers { get { return ModuleHelpersC.Instance; } }

        public IGeneratorHelpers GeneratorHelpers { get { return GeneratorHelpersC.Instance; } }

        public IDefSpecFactory DefSpecFactory { get { return DefSpecFactoryC.Instance; } }

        public IDefTypeFactory DefTypeFactory { get { return DefTypeFactoryC.Instance; } }
    }

    public class GeneratorHelpersC : IGeneratorHelpers
    {
        /// <summary>
        /// Created once by the static initializer; Instance returns this same object for the
        /// lifetime of the process.
        /// </summary>
        private static IGeneratorHelpers s_helpers = new GeneratorHelpersC();
        public static IGeneratorHelpers Instance { get { return s_helpers; } }


        /// <summary>
        /// Returns null when GenH finds no path; otherwise joins the path components with dots,
        /// e.g. components A, B, C become "A.B.C".
        /// </summary>
        public string GetInstFBPath(IModuleRepository mrep, IModuleInstance mi, bool bPrefixWithGVLName)
        {
            DPath p = GenH.GetInstFBPath(mrep, mi, bPrefixWithGVLName);
            if (p == null)
                return null;
            return p.ToString(".");
        }

        public string GetGVLName(IModule md, IModuleInstance tl) { return GenH.GetGVLName(md, tl); }

        public string GetQualifiedModulePath(int nProj, IModule md) { return GenH.GetQualifiedModulePath(nProj, md); }

        public string GetQualifiedFBName(int nProj, IDecl dcl) { return GenH.GetQualifiedFBName(nProj, dcl); }

        public Guid FindAppByPath(int nProj, string stAppPath) { return GenH.FindAppByPath(nProj, stAppPath); }
    }

    public class CompileHelpersC : ICompileHelpers
    {
        private static ICompileHelpers s_helpers = new CompileHelpersC();
        public static ICompileHelpers Instance { get { return s_helpers; } }

        /// <summary>
        /// Searches every variable section of the declaration (EVarSection.All) in the global
        /// compile info, not just one section.
        /// </summary>
        public IVar FindVar(IDecl dcl, IInstanceAccess varPath) { return CompileInfo.FindVar(CompileInfo.Singleton, dcl, CompileInfo.EVarSection.All, varPath); }

        public ICompileInfo2 GetCompileInfo() { return CompileInfo.Singleton; }
    }
    public class ModuleHelpersC : IModuleHelpers2
    {
        private static IModuleHelpers2 s_helpers = new ModuleHelpersC();
        public static IModuleHelpers2 Instance { get { return s_helpers; } }

        public IModuleRepository GetModuleRepository() { return ModuleRepository.Singleton; }


        /// <summary>
        /// Resolves the module's qualified path within the primary project before inserting, so md
        /// must be known there; nIndex is passed through as the insertion position.
        /// </summary>
        public Guid AddSubModuleAtIndex(string stInstanceName, IModule md, int nIndex, IModuleSlotObject mso, IMetaObjectStub mos)
        {
            string stModulePath = GenH.GetQualifiedModulePath(PELTELOR.ElreVia.Utilities.Common.PrimaryProject().Handle, md);
            return ModuleH.AddSubmoduleAtIndex(stModulePath, stInstanceName, mso, mos, nIndex);
        }

        public Guid AddReferenceToModule(IModuleInstanceObject mioRef, int nIndex, IModuleSlotObject mso, IMetaObjectStub mos)
        {
            return ModuleH.AddReferenceToModule(mioRef, mso, mos, nIndex);
        }

        /// <summary>
        /// Only modules carrying top-level info can become top-level instances; for any other
        /// module nothing is added and Guid.Empty is returned.
        /// </summary>
        public Guid AddToplevelModule(string stInstanceName, IModule md)
        {
            if (md.ToplevelInfo != null)
                return ModuleH.AddToplevel(md, stInstanceName, PELTELOR.ElreVia.Utilities.Common.PrimaryProject().Handle);
            return Guid.Empty;
        }

        public bool IsCompatibleModuleInstance(bool bLocalApp, IModuleSlotObject mso, IModuleInstanceObject mio)
        {
            return ModuleH.IsCompatibleModuleInstance(bLocalApp, mso, mio);
        }

        public System.Windows.Forms.DialogResult ShowIODialog(IModuleInstanceObject mio, IModuleIoDecl ioDecl, int nProj, out IIoConnection selectedConnection)
        {
            IoConnectionDialogModel model = new IoConnectionDialogModel();
            using (IoConnectionDialog dlg = new IoConnectionDialog(model))
            {
                // Stays Guid.Empty when the top-level instance has no home location, so the dialog
                // model is initialized without an application context.
                Guid guidAppContext = Guid.Empty;
                IModuleInstanceObject miTL = GenH.GetToplevelInst(mio);
                string stLocation = GenH.GetHomeLocationTL(miTL);
                if (stLocation != "")
                {
                    try
                    {
                        // Any exception while resolving the application is reported as Abort with
                        // a null connection, and the dialog is never shown.
                        guidAppContext = GenH.FindAppByPath(((IObject)miTL).MetaObject.ProjectHandle, stLocation);
                    }
                    catch
                    {
                        selectedConnection = null;
                        return System.Windows.Forms.DialogResult.Abort;
                    }
                }
                // Matches the mapping by declaration id, ignoring case. When the instance has no
                // mapping for this declaration, a mapping holding an IoMissingConnection is built,
                // so the model always receives a connection.
                IIoMapping io = Fun.Find<IIoMapping>(m => string.Compare(m.DeclId, ioDecl.Id, StringComparison.InvariantCultureIgnoreCase) == 0, ((IModuleInstance)mio).IoMapping);
                if (io == null)
                {
                    IIoConnection conn_ = new IoMissingConnection();
                    io = new IoMapping(ioDecl.Id, conn_);
                }

                // Passed as a delegate so the dialog model can enumerate the project's top-level
                // instances when it needs them.
                GetToplevelInstances getTLInst = delegate() { return GenH.GetToplevelU(nProj); };
                model.Initialize(guidAppContext, mio, ioDecl, io.Connection, getTLInst, ModuleRepository.Singleton);
                System.Windows.Forms.DialogResult r = dlg.ShowDialog();
                // The model's connection is copied out whichever way the dialog closed, so callers
                // should check the returned result before using it.
                selectedConnection = model.Connection;
                return r;
            }
        }

        public void ChangeIOMapping(IIoConnection con, IModuleIoDecl decl, IModuleInstanceObject mio, int nProj)
        {
            // The instance getter ignores its bToModify flag and always returns the given mio.
            GetToplevelInstances getTL = delegate() { return GenH.GetToplevelU(nProj); };
            GetModuleInstanceObj getInst = delegate(bool bToModify) { return mio; };
            ChangeIOHelpers.ChangeMapping(con, decl, getTL, getInst);
        }

        
        /// <summary>
        /// Returns null when no path exists; otherwise joins the components with slashes, e.g. Top,
        /// Sub become "Top/Sub".
        /// </summary>
        public string GetInstancePath(IModuleInstance mi)
        {
            DPath p = GenH.GetInstancePath(mi);
            if (p == null)
                return null;
            return p.ToString("/");
        }

        /// <summary>
        /// Follows the same null and slash conventions as GetInstancePath, applied to the relative
        /// path from miCur to miTarget.
        /// </summary>
        public string GetRelativePath(IModuleInstance miCur, IModuleInstance miTarget)
        {
            DPath p = PathH.GetRelativePath(miCur, miTarget);
            if (p == null)
                return null;
            return p.ToString("/");
        }
    }
}
