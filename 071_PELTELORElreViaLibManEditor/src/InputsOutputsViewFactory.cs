using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Factors a inputs outputs editor view
    /// </summary>
    [TypeGuid("{004A3CAF-3951-43a4-8791-47DC217FB232}")]
    public class InputsOutputsViewFactory : ILibManEditorViewFactory4
    {
        #region ILibManEditorViewFactory2 Members

        /// <summary>
        /// Create a new inputs outputs view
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
        /// <returns></returns>
        public System.Windows.Forms.Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid)
        {
            // Passes no owner; the view build does not use the owner anyway.
            return CreateView(item, nProjectHandle, objectGuid, null);
        }

        #endregion

        #region ILibManEditorViewFactory3 Members

        /// <summary>
        /// Create a new inputs outputs view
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
        /// Retruns a new inputs outputs view
        /// </returns>
        public System.Windows.Forms.Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner)
        {
            // Items reached through this overload count as not top level.
            return CreateView(item, nProjectHandle, objectGuid, owner, false);
        }
        #endregion

        #region ILibManEditorViewFactory4 Members
        /// <summary>
        /// Create a new inputs outputs view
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
        /// <param name="bTopLevelItem">
        /// this parameter is true when the item is a toplevle item
        /// </param>
        /// <returns>
        /// Retruns a new inputs outputs view
        /// </returns>
        public System.Windows.Forms.Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner, bool bTopLevelItem)
        {
            // The control to focus is dropped because no variable is asked to be selected.
            System.Windows.Forms.Control temp;
            return CreateView(item, nProjectHandle, objectGuid, owner, bTopLevelItem, null, out temp);
        }

        /// <summary>
        /// Create a new inputs outputs view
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
        /// <param name="bTopLevelItem">
        /// this parameter is true when the item is a toplevle item
        /// </param>
        /// <param name="variableToSelect">
        /// The name of the variable to select
        /// </param>
        /// <param name="variableControlToFocus">
        /// The control to get focus
        /// </param>
        /// <returns>
        /// Retruns a new inputs outputs view
        /// </returns>
        public System.Windows.Forms.Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid, ILibManEditor owner, 
                                                        bool bTopLevelItem, string variableToSelect, out System.Windows.Forms.Control variableControlToFocus)
        {
            // Every overload ends here; only the signature or property info and the variable to
            // select shape the view.
            InputsOutputsView view = new InputsOutputsView();
            // The parent guid is looked up first so the info can also be found for nested objects
            // such as methods or properties.
            SignatureOrPropertyInfo sigPropInfo = Common.GetSignatureOrPropertyInfo(item, objectGuid, Common.GetParentObjectGuid(nProjectHandle, objectGuid));
            // The view itself decides which control gets focus for the given variable; a null name
            // selects nothing in particular.
            view.Initialize(sigPropInfo, variableToSelect, out variableControlToFocus);
            return view;
        }
        #endregion

        #region ILibManEditorViewFactory Members
        /// <summary>
        /// The large icon
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// The description
        /// </summary>
        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputsOutputsViewFactory_Description");
            }
        }

        /// <summary>
        /// The name
        /// </summary>
        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InputsOutputsViewFactory_Name");
            }
        }

        /// <summary>
        /// The small icon
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.InputsOutputsView.ico");
            }
        }

        /// <summary>
        /// Determine whether the object is supported
        /// </summary>
        /// <param name="item">
        /// The library item
        /// </param>
        /// <returns>
        /// Return if the item object is supported
        /// </returns>
        public bool AcceptsObject(ILibManItem item, int nProjectHandle, Guid objectGuid)
        {
            // Items that have a parameter list go to the parameter view instead, so the two views
            // never both accept the same item.
            if (ParameterViewFactory.TestParameterList(item, nProjectHandle, objectGuid))
                return false;

            // Any item with signature or property info is accepted; the POU type does not matter
            // here.
            SignatureOrPropertyInfo sigInfo = Common.GetSignatureOrPropertyInfo(item, objectGuid, Common.GetParentObjectGuid(nProjectHandle, objectGuid));
            return sigInfo != null;
        }

        #endregion

        #region ILibManEditorViewFactory2 Members
        ///<see cref="ILibManEditorViewFactory2.SupportsVariableSelection"/>
        public bool SupportsVariableSelection
        {
            get
            {
                // The variable-selecting CreateView overload is supported, so callers may pass a
                // variable name.
                return true;
            }
        }

        #endregion
    }
}
