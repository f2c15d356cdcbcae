/*
 * Module editor for a module under a Sercos III slave: Reload builds four page objects, Pages
 * decides which of them to show, and Save writes all of them. To choose the real-time page, Pages
 * walks up the object tree to the owning slave and reads that slave's FSP type parameter. A drive,
 * encoder or power-supply profile switches the generic real-time page for the drive page. The init
 * page is dropped when the adaption's hide flag is set and there are no parameters. Reload must
 * run before Pages or Save, since the page fields stay null until then.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class Sercos3ModulEditorBase : Sercos3BaseEditor
    {
        private SercosModulPage _modulPage;
        private SercosModulInitPage _modulInitPage;
        private SercosModulRealTimeDataPage _modulRealtimePage;
        private SercosModuleRealTimeDrive _modulDrivePage;

        /// <summary>
        /// Climbs ParentObjectGuid links until it reaches an explicit connector whose module type
        /// is the slave type, returning that connector's device, or a device whose identification
        /// type is the slave type. Exceptions at any ancestor are swallowed and the climb
        /// continues; it returns null when the root is reached or a parent can't be read.
        /// </summary>
        private IDeviceObject GetSlaveDevice(IDeviceObject moduledevice)
        {
            Core.Objects.IMetaObject metaObj = moduledevice.MetaObject;
            while (null != metaObj
                && Guid.Empty != metaObj.ParentObjectGuid)
            {
                Core.Objects.IMetaObject metaobjParent = Core.SystemInstances.ObjectMgr.GetObjectToRead(metaObj.ProjectHandle,
                                                                    metaObj.ParentObjectGuid);
                if (null != metaobjParent)
                {
                    IDeviceObject parent = null;
                    try
                    {
                        if (metaobjParent.Object is IExplicitConnector)
                        {
                            IExplicitConnector connSlave = metaobjParent.Object as IExplicitConnector;
                            if (null != connSlave && connSlave.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE)
                            {
                                parent = connSlave.GetDeviceObject();
                                return parent;
                            }
                        }
                        if (metaobjParent.Object is IDeviceObject)
                        {
                            parent = metaobjParent.Object as IDeviceObject;
                            if (null != parent && parent.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE)
                            {
                                return parent;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // If the parent could not be read, metaObj becomes null here and the loop ends.
                metaObj = metaobjParent; //go up one level
            }
            return null;
        }

        public Sercos3ModulEditorBase() : base()
        {
        }



        /// <summary>
        /// The page count starts at 3: the module page, then exactly one of the real-time or drive
        /// pages, then optionally the init page. Example: hide flag set and zero parameters gives
        /// pageCount 2, so the result is [module page, real-time or drive page].
        /// </summary>
        public override IEditorPage[] Pages
        {
            get
            {
                bool bInitArgsNeeded = true;
                int pageCount = 3;

                IDeviceObject ad = ConnectorEditorFrame.GetAssociatedDeviceObject(false);

                // Both conditions must hold; if any parameter exists, the init page stays even
                // when the hide flag is set.
                if (SercosIIIAdaption.HideModuleParamPage &&
                    this.Conditions.Parameters.Count == 0)
                {
                    bInitArgsNeeded = false;
                    pageCount--;
                }
                bool slaveIsDrive = false;
                IDeviceObject slave = GetSlaveDevice(ad);
                if (null != slave)
                {
                    // Every connector is checked, and a later connector can set slaveIsDrive but
                    // never clear it.
                    foreach (IConnector conn in slave.Connectors)
                    {
                        if (conn.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEFSPTYPE))
                        {
                            UInt64 uiFspType = 0;
                            // The value is IEC literal text, parsed by the language model
                            // converter and then narrowed through Convert.ToUInt32. Any parse or
                            // conversion failure is ignored and leaves slaveIsDrive unchanged.
                            string stFspType = conn.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEFSPTYPE).Value;
                            try
                            {
                                Core.LanguageModel.IConverterFromIEC fspTypeConv = Core.SystemInstances.LanguageModelMgr.GetConverterFromIEC();
                                Core.LanguageModel.TypeClass fspTypeClass;
                                object fspTypeObj;
                                fspTypeConv.GetInteger(stFspType, out fspTypeObj, out fspTypeClass);
                                uiFspType = Convert.ToUInt32(fspTypeObj);
                                // Only the bits under FSP_MASK are compared, so extra bits outside
                                // the mask do not affect which profile matches.
                                if ((uiFspType & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_DRIVE)
                                {
                                    slaveIsDrive = true;
                                }
                                if ((uiFspType & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_ENCODER)
                                {
                                    slaveIsDrive = true;
                                }
                                if ((uiFspType & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_POWERSUPPLY)
                                {
                                    slaveIsDrive = true;
                                }
                            }
                            catch //ignore, can't determine type
                            {
                            }
                        }
                    }
                }
                // iPage fills the array in order, so its final value always equals pageCount and
                // no slot is left null.
                IEditorPage[] pages = new IEditorPage[pageCount];
                int iPage = 0;
                pages[iPage++] = _modulPage;
                if(!slaveIsDrive) {
                    pages[iPage++] = _modulRealtimePage;
                }
                else
                {
                    pages[iPage++] = _modulDrivePage;
                }
                if (bInitArgsNeeded)
                    pages[iPage++] = _modulInitPage;
                
                return pages;
            }
        }

        /// <summary>
        /// Each call discards the previous page instances and builds new ones. Each page gets its
        /// editor, frame and connector id before its own Reload, which runs after base.Reload.
        /// </summary>
        public override void Reload()
        {
            base.Reload();
            _modulPage = new SercosModulPage();
            _modulPage.Editor = this;
            _modulPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
            _modulPage.ConnectorId = this.ConnectorId;
            _modulPage.Reload();
            _modulInitPage = new SercosModulInitPage();
            _modulInitPage.Editor = this;
            _modulInitPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
            _modulInitPage.ConnectorId = this.ConnectorId;
            _modulInitPage.Reload();
            _modulRealtimePage = new SercosModulRealTimeDataPage();
            _modulRealtimePage.Editor = this;
            _modulRealtimePage.ConnectorEditorFrame = this.ConnectorEditorFrame;
            _modulRealtimePage.ConnectorId = this.ConnectorId;
            _modulRealtimePage.Reload();

            _modulDrivePage = new SercosModuleRealTimeDrive();
            _modulDrivePage.Editor = this;
            _modulDrivePage.ConnectorEditorFrame = this.ConnectorEditorFrame;
            _modulDrivePage.ConnectorId = this.ConnectorId;
            _modulDrivePage.Reload();

        }

        /// <summary>
        /// All four pages are saved, including pages that Pages is not currently showing, and the
        /// base class saves last.
        /// </summary>
        public override void Save(bool bCommit)
        {
            _modulPage.Save(bCommit);
            _modulInitPage.Save(bCommit);
            _modulRealtimePage.Save(bCommit);
            _modulDrivePage.Save(bCommit);
            base.Save(bCommit);
        }
    }

}
