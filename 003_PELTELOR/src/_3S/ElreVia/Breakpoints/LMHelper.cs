/*
 * Resolves language-model data for breakpoints. It turns a user-entered instance path into an
 * application-qualified path of a program instance. It also maps a project object, given by handle
 * and GUID or by an editor view, to its signature and compiled POU in a compile context.
 * Signatures are matched by object GUID and by library path, and nested objects fall back to the
 * sub-signatures of their nearest ancestor that has a signature. For programs, the compiled POU is
 * taken from the "__MAIN" sub-signature when one exists.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Breakpoints
{
	internal abstract partial class LMHelper
	{
        /// <summary>
        /// Object GUID of the project information object that GetDisplayName reads to build a
        /// project's display name.
        /// </summary>
        private static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

        /// <summary>
        /// The instance path without its resource (the application it starts with), parsed as an
        /// expression; null when nothing is left or it cannot be parsed.
        /// </summary>
        internal static IExpression StripResourceFromInstancePath(string instancePath)
        {
            if (string.IsNullOrEmpty(instancePath))
                return null;
            // Everything up to and including the first dot is dropped, so "App1.PLC_PRG.x" becomes
            // "PLC_PRG.x". Without a dot the whole string is kept, while "App1." leaves nothing
            // and returns null.
            int nDot = instancePath.IndexOf('.');
            string stPath = nDot >= 0 ? instancePath.Substring(nDot + 1) : instancePath;
            if (stPath.Length == 0)
                return null;
            return ((ILanguageModelBuilder3)APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder()).ParseExpression(stPath, true);
        }

		/// <summary>
        /// Extract a valid instance path from the user input. An instance path is a variable term, but may not include array indices.
        /// </summary>
        /// <param name="appGuid">GUID of the application</param>
        /// <param name="instancePath">user input</param>
        /// <returns>valid instance path without array indices, otherwise <c>String.Empty</c></returns>
        internal static string ExtractValidInstancePath(Guid appGuid, string instancePath)
        {
            // Any exception thrown while parsing, typifying or walking the term, including a
            // failed cast, falls through to the String.Empty result.
            try
            {
                IExpression expression = StripResourceFromInstancePath(instancePath);
                if (expression != null)
                {
                    // The resource the user typed is discarded, and the result is prefixed with
                    // this name derived from appGuid.
                    string appName = Common.GetApplicationName(appGuid);

                    // Zugriffe auf GetVariable brauchen verlaesslichen Typ-Trafo
                    ((PELTELOR.ElreVia.Core.LanguageModel.IExpressionTypifier2)((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateTypifier(appGuid, -1)).TypifyExpression(expression);

                    ICompileContext comcon = GetCompileContext(appGuid);
                    IScope global = comcon.CreateGlobalIScope();

                    IExpression5 term = expression as IExpression5;
                    ISignature sig = null;

                    // Walks from the full access term towards its root until a non-constant
                    // variable whose type is a PROGRAM is found; term then holds the program
                    // instance part, without any deeper members or indices.
                    while (true)
                    {
                        IVariable var = term.GetVariable(global);
                        // Constants are skipped even when their type is a program.
                        if (var != null && !var.HasFlag(VarFlag.AnyConst))
                        {
                            // Only user-defined types can yield a signature, so elementary-typed
                            // terms keep the walk going.
                            sig = TryGetSignatureForType(comcon, term.Type);
                            if (sig != null && sig.POUType == Operator.Program)
                                break;
                        }

                        // Each branch strips the outermost component, member access, dereference
                        // or index, so indices only survive if the program itself is reached
                        // through them. A term of another kind ends the loop, just like a plain
                        // variable.
                        if (term is ICompoAccessExpression)
                        {
                            term = (term as ICompoAccessExpression).Left as IExpression5;
                            System.Diagnostics.Trace.Assert(term != null);
                        }
                        else if (term is IDeRefAccessExpression)
                        {
                            term = (term as IDeRefAccessExpression).Base as IExpression5;
                            System.Diagnostics.Trace.Assert(term != null);
                        }
                        else if (term is IIndexAccessExpression)
                        {
                            term = (term as IIndexAccessExpression).Var as IExpression5;
                            System.Diagnostics.Trace.Assert(term != null);
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Example: with input "App1.PLC_PRG.fb.x", the walk strips ".x" and then ".fb"
                    // until PLC_PRG resolves to a program variable, and the result is appName +
                    // ".PLC_PRG". If the root is reached without finding a program, the method
                    // returns String.Empty.
                    if (sig != null && sig.POUType == Operator.Program)
                        return string.Format("{0}.{1}", appName, term.ToString());
                }
            }
            catch { }

            return String.Empty;
        }

        /// <summary>
        /// Returns null for any type that is not user-defined, and otherwise the signature looked
        /// up by its id.
        /// </summary>
        private static ISignature TryGetSignatureForType(ICompileContext comcon, IType type)
        {
            if (type is IUserdefType)
                return comcon.GetSignatureById((type as IUserdefType).SignatureId);
            return null;
        }

        /// <summary>
        /// Returns the compile context for this application project.
        /// </summary>
        /// <param name="applicationGuid"></param>
        /// <returns></returns>
        public static ICompileContext GetCompileContext(System.Guid applicationGuid)
        {
            // A reference context is preferred when one is available, and the application's own
            // compile context is used only as the fallback.
            ICompileContext comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(applicationGuid);
            if (comcon != null)
                return comcon;

            return APEnvironment.LanguageModelMgr.GetCompileContext(applicationGuid);
        }

        private static ISignature GetSignature(ICompileContext comcon, IMetaObjectStub mos)
        {
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(mos.ProjectHandle);
            if (project == null)
                return null;

            // An empty path matches only signatures whose LibraryPath is also empty, as
            // IsLibraryPathMatch requires. A library project uses its project id, and any other
            // non-primary project uses its display name.
            string libraryPath = string.Empty;
            if (!project.Primary)
            {
                if (project.Library)
                    libraryPath = project.Id; //take the id from the aplication project => the library was imported by the plc configuration
                else
                    libraryPath = GetDisplayName(mos.ProjectHandle);
            }

            // Each top-level signature is checked before its sub-signatures, and the first match
            // in enumeration order is returned.
            foreach (ISignature signature in comcon.AllSignatures)
            {
                if (signature.ObjectGuid == mos.ObjectGuid && IsLibraryPathMatch(signature.LibraryPath, libraryPath))
                    return signature;

                foreach (ISignature subSignature in signature.SubSignatures)
                {
                    if (subSignature.ObjectGuid == mos.ObjectGuid && IsLibraryPathMatch(subSignature.LibraryPath, libraryPath))
                        return subSignature;
                }
            }
            return null;
        }

        private static ISignature FindSignature(ICompileContext comcon, IEditorView editorView)
        {
            return FindSignature(comcon, editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid);
        }

        /// <summary>
        /// Returns null when the object does not exist or no signature is found directly or through
        /// its ancestors.
        /// </summary>
        internal static ISignature FindSignature(ICompileContext comcon, Int32 nProjectHandle, Guid guidObject)
        {
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidObject))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
                Debug.Assert(comcon != null);
                Debug.Assert(mos != null);

                ISignature sig = GetSignature(comcon, mos);
                if (sig != null)
                    return sig;

                // Kept because mos is reassigned to each parent while the loop climbs.
                Guid guidChild = mos.ObjectGuid;
                // The climb runs up to the root object. Every ancestor that has a signature of its
                // own gets its sub-signatures searched for the original child, and the nearest
                // ancestor with a match wins.
                while (mos.ParentObjectGuid != Guid.Empty)
                {
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                    if (GetSignature(comcon, mos) != null)
                    {
                        ISignature[] subSigs = comcon.GetSubSignatures(mos.ObjectGuid);
                        if (subSigs != null)
                        {
                            foreach (ISignature subSig in subSigs)
                            {
                                if (subSig.ObjectGuid == guidChild)
                                    return subSig;
                            }
                        }
                    }
                }
            }
            return null;
        }

        internal static ICompiledPOU FindCompiledPOU(ICompileContext comcon, Int32 nProjectHandle, Guid guidObject)
        {
            ISignature signature = FindSignature(comcon, nProjectHandle, guidObject);
            
            if (signature == null)
                return null;

            // Program signatures are redirected to their "__MAIN" sub-signature when present, and
            // otherwise the program's own id is used.
            if (signature.POUType == Operator.Program)
            {
                ISignature subSignature = signature.GetSubSignature("__MAIN");
                if (subSignature != null)
                    signature = subSignature;
            }
            return comcon.GetCompiledPOUById(signature.Id); 
        }

        /// <summary>
        /// Same lookup as the overload above, but with the project handle and object GUID taken
        /// from the view's editor.
        /// </summary>
        internal static ICompiledPOU FindCompiledPOU(ICompileContext comcon, IEditorView editorView)
        {
            ISignature signature = FindSignature(comcon, editorView);
            
            if (signature == null)
                return null;

            if (signature.POUType == Operator.Program)
            {
                ISignature subSignature = signature.GetSubSignature("__MAIN");
                if (subSignature != null)
                    signature = subSignature;
            }
            return comcon.GetCompiledPOUById(signature.Id);
        }

        internal static string GetDisplayName(int nProjectHandle)
        {
            // Reads the project's information object, whose Title, Version and Company values form
            // the display name.
            IMetaObject projectInfoObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, GUID_PROJECTINFOOBJECT);
            Debug.Assert(projectInfoObject != null);

            ProjectInfoObject.IProjectInfoObject projInfoObj = projectInfoObject.Object as ProjectInfoObject.IProjectInfoObject;
            if (projInfoObj == null)
                return string.Empty;

            string title = projInfoObj.GetValue("Title") as string;
            ProjectInfoObject.IVersion version = projInfoObj.GetValue("Version") as ProjectInfoObject.IVersion;
            string company = projInfoObj.GetValue("Company") as string;

            return string.Format("{0}, {1} ({2})", title, version, company);
        }

        /// <summary>
        /// Two empty or null values match each other. An empty value never matches a non-empty one,
        /// and otherwise the comparison is ordinal and ignores case.
        /// </summary>
        private static bool IsLibraryPathMatch(string libraryPath, string projectId)
        {
            bool libraryPathIsNullOrEmpty = string.IsNullOrEmpty(libraryPath);
            bool projectIdIsNullOrEmpty = string.IsNullOrEmpty(projectId);

            if (libraryPathIsNullOrEmpty)
                return projectIdIsNullOrEmpty;

            if (projectIdIsNullOrEmpty)
                return false;

            return string.Equals(libraryPath, projectId, StringComparison.OrdinalIgnoreCase);
        }
	}
}
