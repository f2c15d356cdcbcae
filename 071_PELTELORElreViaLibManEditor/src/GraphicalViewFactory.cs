using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Factors a graphical editor view
    /// </summary>
    [TypeGuid("{08E0B72A-BFCD-4fd6-9907-68529F3205BC}")]
    public class GraphicalViewFactory : ILibManEditorViewFactory
    {
        #region ILibManEditorViewFactory Members
        /// <summary>
        /// Create a new graphical view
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
        /// Returns a new graphical view
        /// </returns>
        public System.Windows.Forms.Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid)
        {
            GraphicalView view = new GraphicalView();
            SignatureOrPropertyInfo sigPropInfo = Common.GetSignatureOrPropertyInfo(item, objectGuid, Common.GetParentObjectGuid(nProjectHandle, objectGuid));
            // Assumes AcceptsObject returned true, so the signature is not null.
            view.Initialize(sigPropInfo.Signature, nProjectHandle, objectGuid);
            return view;
        }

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
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GraphicalViewFactory_Description"); }
        }

        /// <summary>
        /// The name
        /// </summary>
        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GraphicalViewFactory_Name"); }
        }

        /// <summary>
        /// The small icon
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.GraphicalView.ico");
            }
        }

        /// <summary>
        /// Determine whether the object is supported
        /// </summary>
        /// <param name="item">
        /// The library item
        /// </param>
        /// <param name="nProjectHandle">
        /// The project handle
        /// </param>
        /// <param name="objectGuid">
        /// The guid of the current object
        /// </param>
        /// <returns>
        /// Return if the item object is supported
        /// </returns>
        public bool AcceptsObject(ILibManItem item, int nProjectHandle, Guid objectGuid)
        {
            // Only callable POU kinds and PLC profiles get a graphical view; other objects are
            // rejected.
            SignatureOrPropertyInfo sigPropInfo = Common.GetSignatureOrPropertyInfo(item, objectGuid, Common.GetParentObjectGuid(nProjectHandle, objectGuid));
            if (sigPropInfo == null)
                return false;

            ISignature sig = sigPropInfo.Signature;
            if (sig == null)
                return false;

            if (sig.POUType == Operator.Function ||
                sig.POUType == Operator.FunctionBlock ||
                sig.POUType == Operator.Program ||
                sig.POUType == Operator.Method ||
                sig.POUType == Operator.PlcProfile)
                return true;

            return false;
        }
        #endregion
    }
}
