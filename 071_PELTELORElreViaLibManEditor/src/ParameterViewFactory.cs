using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Factors a parameter editor view
    /// </summary>
    [TypeGuid("{A04876EE-9893-4957-B625-9A88F1DD1AC3}")]
    public class ParameterViewFactory : ILibManEditorViewFactory3
    {
        #region ILibManEditorViewFactory2 Members

        /// <summary>
        /// Create a new so called parameter view
        /// </summary>
        /// <param name="item">
        /// Point of the library
        /// </param>
        /// <param name="nProjectHandle">
        /// The project handle
        /// </param>
        /// <param name="objectGuid">
        /// The guid of the current object
        /// </param>
        /// <param name="owner">
        /// The libmanview which will contain this view
        /// </param>
        /// <returns>
        /// Returns a new parameter view
        /// </returns>
        public System.Windows.Forms.Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner, bool bTopLevelItem)
        {
            // Expects AcceptsObject to have passed first: it needs non-null signature info and an
            // ILibManItem3, or the cast and dereference throw.
            ParameterView view = new ParameterView();
            SignatureOrPropertyInfo sigPropInfo = Common.GetSignatureOrPropertyInfo(item, objectGuid, Common.GetParentObjectGuid(nProjectHandle, objectGuid));
            view.Initialize(sigPropInfo.Signature, (ILibManItem3)item, owner, bTopLevelItem); 
            return view;
        }


        /// <summary>
        /// Create a new so called parameter view
        /// </summary>
        /// <param name="item">
        /// Point of the library
        /// </param>
        /// <param name="nProjectHandle">
        /// The project handle
        /// </param>
        /// <param name="objectGuid">
        /// The guid of the current object
        /// </param>
        /// <param name="owner">
        /// The libmanview which will contain this view
        /// </param>
        /// <returns>
        /// Returns a new parameter view
        /// </returns>
        public System.Windows.Forms.Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner)
        {
            // With no top-level flag given, the item is treated as top level, unlike the
            // inputs/outputs factory.
            return CreateView(item, nProjectHandle, objectGuid, owner, true);
        }

        /// <summary>
        /// Create a new so called parameter view
        /// </summary>
        /// <param name="item">
        /// Point of the library
        /// </param>
        /// <param name="nProjectHandle">
        /// The project handle
        /// </param>
        /// <param name="objectGuid">
        /// The guid of the current object
        /// </param>
        /// <returns>
        /// Returns a new parameter view
        /// </returns>
        public System.Windows.Forms.Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid)
        {
            return CreateView(item, nProjectHandle, objectGuid, null);
        }

        #endregion

        #region ILibManEditorViewFactory2 Members

        /// <summary>
        /// The large icon
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// The description of this view
        /// </summary>
        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ParameterViewFactory_Description");
            }
        }

        /// <summary>
        /// The name of this view
        /// </summary>
        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ParameterViewFactory_Name");
            }
        }

        /// <summary>
        /// The small icon
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.ParameterView.ico");
            }
        }
        #endregion

        #region ILibManEditorViewFactory Members

        /// <summary>
        /// Determine whether the specific object can should be handled by this view factory.
        /// </summary>
        /// <param name="item">
        /// Point of the library
        /// </param>
        /// <param name="nProjectHandle">
        /// The project handle
        /// </param>
        /// <param name="objectGuid">
        /// The guid of the current object
        /// </param>
        /// <returns>
        /// Returns a boolean which determines whether the specific object is acceptable.
        /// </returns>
        public bool AcceptsObject(ILibManItem item, int nProjectHandle, Guid objectGuid)
        {
            return TestParameterList(item, nProjectHandle, objectGuid);
        }

        /// <summary>
        /// Also used by InputsOutputsViewFactory to exclude parameter-list items, so changing these
        /// rules changes which view both factories offer.
        /// </summary>
        internal static bool TestParameterList(ILibManItem item, int nProjectHandle, Guid objectGuid)
        {
            // Parameter values can only be read through ILibManItem3.
            if (!(item is ILibManItem3))
                return false;

            SignatureOrPropertyInfo sigPropInfo = Common.GetSignatureOrPropertyInfo(item, objectGuid, Common.GetParentObjectGuid(nProjectHandle, objectGuid));
            if (sigPropInfo == null)
                return false;
            if (sigPropInfo.Signature == null)
                return false;

            // a plugin doesn't have a parameter list
            if (!sigPropInfo.Signature.HasAttribute(CompileAttributes.ATTRIBUTE_PARAMETERLIST))
                return false;

            // does it have some parameters?
            System.Collections.Generic.Dictionary<string, IExpression> paramValues = ((ILibManItem3)item).GetParameterValues();

            // A parameter list attribute with no values set yields no view.
            if (paramValues == null || paramValues.Count == 0)
                return false;

            return true;
        }

        #endregion
    }
}
