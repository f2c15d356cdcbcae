/*
 * Implements the connector editor contract on top of a stored frame and connector id. Both must be
 * set before Reload, because Reload builds a fresh Sercos3Conditions from them. Save then writes
 * those conditions back, but only on commit. The base shows no pages of its own and always hides
 * the generic editor, so a subclass must supply the pages.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;


using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorSercos3;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    #region interface implementation

    public class Sercos3BaseEditor : IConnectorEditor
    {
        private IConnectorEditorFrame _ParentFrame;
        private Int32 _ConnectorId;

        internal Sercos3Conditions Conditions
        {
            get { return _conditions; }
        }
        private Sercos3Conditions _conditions;

        #region IConnectorEditor Members

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public virtual IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set { _ParentFrame = value; }
        }

        public Int32 ConnectorId
        {
            get { return _ConnectorId; }
            set { _ConnectorId = value; }
        }

        /// <summary>
        /// Always true, so the generic editor is hidden for every editor that derives from this
        /// class.
        /// </summary>
        public bool HideGenericEditor
        {
            get { return true; }
        }

        public virtual IEditorPage[] Pages
        {
            get { return null; }
        }

        /// <summary>
        /// With no frame set, _conditions keeps whatever it held before, which is null if it was
        /// never loaded.
        /// </summary>
        public virtual void Reload()
        {
            if (null != _ParentFrame)
            {
                _conditions = new Sercos3Conditions(this._ParentFrame, this._ConnectorId);
            }
        }

        public virtual void Save(bool bCommit)
        {
            // A save without commit, or one made before any Reload had a frame, writes nothing.
            if (bCommit && _conditions != null)
            {
                _conditions.SaveChanges();
            }
        }

        #endregion
    }
    #endregion
}
