/*
 * Shared half of the trace object factories. Creation opens an online-modification window, and the
 * follow-up callback for the new object fills in its record and closes that window. Each Create
 * call therefore expects a matching ObjectCreated call, or the begin and end calls on the online
 * UI manager go unbalanced. The wizard page is built at most once per factory instance and then
 * reused.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.TraceObject
{
    public class TraceFactoryBase
    {
        private static readonly Guid GUID_NAMESPACE
            = new Guid("{CB50B5A1-F9F6-4743-ACD6-E9918DFCD607}");

        /// <summary>
        /// Built lazily by WizardPage and kept for the life of the factory.
        /// </summary>
        private TraceObjectWizard m_confWizard;

        public TraceFactoryBase()
        {
            m_confWizard = null;
        }

        #region IObjectFactory Members

        /// <summary>
        /// Names the record after the object, then gives a trace record one diagram named from the
        /// numbered pattern with index 1, a default time axis and reset appearance. If a storage
        /// format upgrade is needed and the upgrade call returns false, the diagram setup is
        /// skipped, but the name change is still written back.
        /// </summary>
        public void ObjectCreated(int nProj, Guid gd)
        {
            IMetaObject meta = null;

            try
            {
                meta = APEnvironment.ObjectMgr.GetObjectToModify(nProj, gd);
                ITraceObject6 to = (ITraceObject6)meta.Object;

                to.Record.stRecordName = meta.Name;
                TraceRecord rec = to.Record as TraceRecord;
                if (rec != null)
                {
                    bool mayContinue = true;
                    if (rec.StorageFormatUpgradeForDiagramsNecessary(nProj, gd))
                    {
                        if (!APEnvironment.ObjectMgr.UpgradeStorageProfileWithUserInteraction(nProj, gd))
                        {
                            mayContinue = false;
                        }
                    }
                    if (mayContinue)
					{
                        rec.Diagrams = new TraceDiagramCollection();
                        rec.Diagrams.Add(rec.Diagrams.CreateDiagram());
                        rec.Diagrams[0].Name = string.Format(Strings.NumberedDiagramNamePattern, 1);
                        rec.TimeAxis = AxisSettings.CreateDefault(true);
                        rec.ResetDiagramBasedAppearance();
                    }
                }
            }
            finally
            {
                // Runs even when the setup throws. The modified object is written back if it was
                // obtained, and then the window opened by DoCreate is closed.
                if (meta != null)
                {
                    APEnvironment.ObjectMgr.SetObject(meta, true, null);
                }
                EndAllowOnlineModification();
            }
        }

        public Type ObjectType
        {
            get { return (typeof(TraceObject)); }
        }

        public Type[] EmbeddedObjectTypes
        {
            get { return (null); }
        }

        public Icon SmallIcon
        {
            get { return (APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TraceObject.Resources.TraceSmall.ico")); }
        }

        public Icon LargeIcon
        {
            get { return (APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TraceObject.Resources.TraceLarge.ico")); }
        }

        public Control WizardPage
        {
            get
            {
                if (m_confWizard == null)
                    m_confWizard = new TraceObjectWizard();
                return m_confWizard;
            }
        }

        public Control ObjectNameControl
        {
            // Goes through the WizardPage property, so asking for the name control alone also
            // creates and caches the wizard.
            get { return ((TraceObjectWizard)WizardPage).NameControl; }
        }

        public Guid Namespace
        {
            get { return GUID_NAMESPACE; }
        }

        /// <summary>
        /// Batch arguments are ignored, and both overloads build the same new trace object.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return DoCreate();
        }

        public IObject Create()
        {
            return DoCreate();
        }

        private static TraceObject DoCreate()
        {
            // Opens the window that ObjectCreated closes in its finally block.
            BeginAllowOnlineModification();
            return new TraceObject();
        }

        private static void BeginAllowOnlineModification()
        {
            // Without an online UI manager, both begin and end do nothing, so the pairing only
            // matters when a manager is present.
            if (APEnvironment.OnlineUIMgrOrNull != null)
            {
                APEnvironment.OnlineUIMgrOrNull.BeginAllowOnlineModification();
            }
        }

        private static void EndAllowOnlineModification()
        {
            if (APEnvironment.OnlineUIMgrOrNull != null)
            {
                APEnvironment.OnlineUIMgrOrNull.EndAllowOnlineModification();
            }
        }

        #endregion
    }
}
