using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class VariableInfo
    {
        public readonly IVariable Variable;
        public readonly string InheritedFrom;
        /// <summary>
        /// This starts as the variable's own initial value but is writable, so it can later hold a
        /// different initial value.
        /// </summary>
        public IExpression ExpInitialValue;//can contain also external var initial values

        internal VariableInfo(IVariable variable, string stInheritedFrom)
        {
            Variable = variable;
            InheritedFrom = stInheritedFrom;
            ExpInitialValue = variable.Initial;
        }
    }

    /// <summary>
    /// Only one of the two is set, depending on which constructor was used; the other stays null.
    /// </summary>
    internal class SignatureOrPropertyInfo
    {
        private ISignature _signature;
        private PropertyInfo _propertyInfo;
        
        internal SignatureOrPropertyInfo(ISignature signature)
        {
            _signature = signature;
        }

        /// <summary>
        /// Used for a property
        /// </summary>
        internal SignatureOrPropertyInfo(PropertyInfo propertyInfo)
        {
            _propertyInfo = propertyInfo;
        }

        internal ISignature Signature
        {
            get { return _signature; }
        }

        internal PropertyInfo PropertyInfo
        {
            get { return _propertyInfo; }
        }
    }

    internal class PropertyInfo
    {
        private IVariable _variable;
        private SignatureFlag _getterVisibility;
        private SignatureFlag _setterVisibility;

        internal PropertyInfo(IVariable variable,
            ISignature getterSignature, ISignature setterSignature)
        {
            _variable = variable;
            //Getter/Setter: internal = public for lib user in PLC (declaration representation)
            _getterVisibility = Common.ExtractVisibilityFlags(getterSignature);
            _setterVisibility = Common.ExtractVisibilityFlags(setterSignature);
        }

        internal IVariable Variable
        {
            get { return _variable; }
        }

        internal SignatureFlag GetterVisibility
        {
            get { return _getterVisibility; }
        }

        internal SignatureFlag SetterVisibility
        {
            get { return _setterVisibility; }
        }
    }

    internal static class VisibilityUtil
    {
        /// <summary>
        /// get the corresponding project according to the signature
        /// </summary>
        /// <returns>IProject object if found, otherwise null</returns>
        internal static IProject GetProject(ISignature signature)
        {
            foreach (IProject p in APEnvironment.Engine.Projects.Projects)
            {
                // A project whose Id equals the signature's LibraryPath, ignoring case, is taken
                // as the one that owns the signature; the first match wins.
                if (String.Compare(p.Id, signature.LibraryPath, StringComparison.OrdinalIgnoreCase) == 0)
                    return p;
            }
            return null;
        }
        
        /// <summary>
        /// Hides a POU when the object implementing the ILibManVisibility interface reports it as not visible
        /// </summary>
        internal static bool IsHiddenByILibManVisibility(ISignature signature, out bool bHasInterface)
        {
            bool bIsHidden = false;
            bHasInterface = false;
            IProject project = GetProject(signature);

            if (project != null)
            {
                IMetaObjectStub stubILibManVis = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, signature.ObjectGuid);
                if (typeof(ILibManVisibility).IsAssignableFrom(stubILibManVis.ObjectType))
                {
                    ILibManVisibility objIlibManVis = APEnvironment.ObjectMgr.GetObjectToRead(stubILibManVis.ProjectHandle, stubILibManVis.ObjectGuid).Object as ILibManVisibility;
                    if (objIlibManVis != null)
                    {
                        //if the method IsVisible return false, the POU will be hidden
                        bIsHidden = !objIlibManVis.IsVisible(signature);
                        bHasInterface = true;
                    }
                }                
            }
            return bIsHidden;
        }

        /// <summary>
        /// checks if a specific signature is hidden
        /// </summary>
        /// <param name="signature">the signature</param>
        /// <param name="flags">GUIHidingFlags used for the test</param>
        /// <returns>true if this signature should not be shown for the current user</returns>
        internal static bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags)
        {
            ISignature6 sig6 = signature as ISignature6;
            if (sig6 != null && !sig6.IsCompiledLibraryObject && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
            {
                //always show inherited interface methods and properties regardless of the preference setting in the hiding flags
                flags &= ~GUIHidingFlags.InheritedSignatures;
                if (sig6.HasAttribute("property"))
                    flags &= ~GUIHidingFlags.Properties;
            }

            if (signature != null)
            {
                bool bHasInterface;
                //is the signature hidden based on the examine of described interface
                bool bIsHiddenByILibManVis = IsHiddenByILibManVisibility(signature, out bHasInterface);
                // The object's own visibility decision overrides the flag-based check completely,
                // whether it hides or shows.
                if (bHasInterface)
                    return bIsHiddenByILibManVis;
            }

            // If the signature is not an ISignature6, null is passed on to the language model in
            // release builds.
            System.Diagnostics.Debug.Assert(sig6 != null);
            return APEnvironment.LanguageModelMgr.IsHiddenSignature(sig6, flags);
        }

        internal static bool IsHiddenVariable(ISignature signature, IVariable var, GUIHidingFlags flags)
        {
            ISignature6 sig6 = signature as ISignature6;
            if (signature != null)
            {
                bool bHasInterface;
                //is the signature hidden based on the examine of described interface
                bool bIsHiddenByILibManVis = IsHiddenByILibManVisibility(signature, out bHasInterface);
                if (bHasInterface)
                    return bIsHiddenByILibManVis;
            }

            System.Diagnostics.Debug.Assert(sig6 != null);
            return APEnvironment.LanguageModelMgr.IsHiddenVariable(sig6, var, flags);
        }
    }
}
