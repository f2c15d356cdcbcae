/*
 * Builds the slave editor from up to two pages, a slave page and an init page, on top of the base
 * conditions. Reload first rebuilds the base conditions. It then creates both pages anew and
 * passes each one the frame and connector id before calling its Reload. Pages lists the init page
 * only when SercosIIIAdaption.HideSlaveParamPage is false. Save calls both pages directly, so it
 * must follow a Reload. Pages are saved before the base conditions.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;


using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorSercos3;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    #region editor tools
    public class Sercos3SlaveEditorBase : Sercos3BaseEditor
    {
        private SercosSlavePage _slavePage;
        private SercosSlaveInitPage _slaveInitPage;
        /// <summary>
        /// This is a separate copy of the frame. The setter stores only non-null values here, so
        /// after the frame is set to null the getter still returns the last non-null frame.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame;

        public override IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set
            {
                // The base keeps its own copy of the frame, which its Reload uses to build
                // Conditions.
                base.ConnectorEditorFrame = value;
                if (null != _slavePage) _slavePage.ConnectorEditorFrame = value;
                if (null != _slaveInitPage) _slaveInitPage.ConnectorEditorFrame = value;
                if (null == value)
                    return;
                _ParentFrame = value;
            }
        }

        public override IEditorPage[] Pages
        {
            get
            {
                // For example, when HideSlaveParamPage is true, pageNum becomes 1 and the array
                // holds only _slavePage. Otherwise it holds two entries, with the init page
                // second. Each get builds a new array.
                bool bAddInit = true;
                int pageNum = 2;
                if (SercosIIIAdaption.HideSlaveParamPage)
                {
                    bAddInit = false;
                    pageNum--;
                }
                IEditorPage[] pages = new IEditorPage[pageNum];
                int curPage = 0;
                    pages[curPage++] = _slavePage;
                if(bAddInit)
                    pages[curPage++] = _slaveInitPage;
                return pages;
            }
        }

        public override void Reload()
        {
            // Runs first so Conditions is rebuilt before the pages reload. The pages are then
            // replaced, and the old instances are dropped.
            base.Reload();

            _slavePage = new SercosSlavePage();
            _slavePage.ConnectorEditorFrame = this.ConnectorEditorFrame;
            _slavePage.ConnectorId = this.ConnectorId;
            _slavePage.Reload();

            _slaveInitPage = new SercosSlaveInitPage();
            // The init page also gets a reference back to this editor.
            _slaveInitPage.Editor = this;
            _slaveInitPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
            _slaveInitPage.ConnectorId = this.ConnectorId;
            _slaveInitPage.Reload();
        }

        public override void Save(bool bCommit)
        {
            // Both pages save before the base, so the base conditions are written last.
            _slavePage.Save(bCommit);
            _slaveInitPage.Save(bCommit);
            base.Save(bCommit);
        }
    }

    #endregion
}
