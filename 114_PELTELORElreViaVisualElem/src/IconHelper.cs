/*
 * Finds the icon to show for an identifier. Variables get one of several embedded resource icons
 * chosen by their flags and attributes. Signatures get the icon of their object, found through the
 * language model and the object manager in the project that owns it. Anything else gets null.
 */
using System;
using System.Diagnostics;

using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.VisualElem
{
    internal static class IconHelper
    {
        #region public methods
        internal static Icon GetIcon(IIdentifierInfo iii)
        {
            if (iii == null)
                throw new ArgumentNullException("iii");

            // The variable flag is tested first, so an identifier that has both flags is treated
            // as a variable.
            if (((IdFlag)iii.Flags & IdFlag.Var) != 0)
                return GetIcon(iii.Variable);
            else if (((IdFlag)iii.Flags & IdFlag.Signature) != 0)
                return GetIcon(iii.Signature);
            else
                return null;
        }
        #endregion

        #region private methods for querying intellisense items
        private static Icon GetIcon(ISignature signature)
        {
            if (signature == null)
                return null;

            IPreCompileContext pou;
            // FindSignature fills pou through its out parameter; without a match there is no
            // owning object to take an icon from.
            APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out pou);
            if (pou == null)
                return null;

            // pou.Library contains the project id of the pou's project
            // we search for the corresponding project
            int projectHandle = -1;
            string stLib = pou.LibraryPath;
            // An empty library path means the object lives in the primary project; otherwise the
            // project whose Id matches the path, ignoring case, is used.
            if (stLib == null || stLib.Length == 0)
            {
                projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            else
            {
                IProject[] prjs = APEnvironment.Engine.Projects.Projects;
                Debug.Assert(prjs != null);
                foreach (IProject prj in prjs)
                {
                    // If no project matches, projectHandle keeps its value of -1 and is passed on
                    // as is; a failing lookup then ends in the catch below.
                    if (String.Compare(prj.Id, stLib, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        projectHandle = prj.Handle;
                        break;
                    }
                }
            }

            // since managed addins are, in principle, allowed to perform sorting, autocompletion, etc.,
            // all evaluated based on icons, we may not defer the icon retrieval here
            try
            {
                IMetaObjectStub obj = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, signature.ObjectGuid);
                Debug.Assert(obj != null);

                // Is available the icon of the project?
                Icon Icon = APEnvironment.Engine.Frame.GetIconForObject(obj, false);

                // When the first request returns no icon, it is retried with the second argument
                // set to true.
                if (Icon == null)
                    Icon = APEnvironment.Engine.Frame.GetIconForObject(obj, true);

                return Icon;
            }
            catch
            {
                // Any exception during the stub or icon lookup becomes a null result, not an error
                // for the caller.
                return null;
            }
        }

        private static Icon GetIcon(IVariable variable)
        {
            if (variable == null)
                return null;

            // The flags are tested in a fixed order and the first hit wins: a variable marked both
            // as input and as a constant gets the input icon.
            if (variable.GetFlag(VarFlag.Input))
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.VarInputSmall.ico");
            else if (variable.GetFlag(VarFlag.Output))
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.VarOutputSmall.ico");
            else if (variable.GetFlag(VarFlag.InOut))
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.VarInOutSmall.ico");
            else if (variable.GetFlag(VarFlag.ConstantValue))
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.VarStatSmall.ico");
            else if (variable.GetFlag(VarFlag.Temporary))
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.VarTempSmall.ico");
            else if (variable.GetFlag(VarFlag.EnumValue))
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.EnumSmall.ico");
            else
            {
                // Only variables with none of the tested flags get here: the property attribute
                // selects the transition or the property icon, and everything else gets the plain
                // variable icon.
                if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                {
                    if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
                        return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.TransitionSmall.ico");
                    else return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.PropertySmall.ico");
                }
                else
                {
                    return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.VarSmall.ico");
                }
            }
        }
        #endregion
    }
}
