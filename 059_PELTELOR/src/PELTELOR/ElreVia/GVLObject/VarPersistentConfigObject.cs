using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using LocalTargetSettings = PELTELOR.ElreVia.GVLObject.TargetSettings;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>
    /// One configuration object per device application, holding a map from each application guid to
    /// its slice of the static retained area.
    /// </summary>
    [TypeGuidAttribute("{E30A4CD7-CDF1-4FA7-87CB-E1A19D9893CB}")]
    [StorageVersion("3.5.8.0")]
    class VarPersistentConfigObject : GenericObject2, IPersistentGVLConfigObject, IDisposable
    {
        /// <summary>
        /// Parsed copy of a segment used only inside CheckSegments, so sorting by offset does not
        /// touch the stored text values.
        /// </summary>
        internal class SegmentCheckEntry
        {
            public int Offset { get; set; }
            public int Size { get; set; }
            public string ApplicationName { get; set; }
        }

        static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");
        /// <summary>
        /// Name given to the generated global variable list; it is not user-visible.
        /// </summary>
        const string DUMMY_SIGNATURE_NAME = "__VAR_PERSISTENT_CONFIG__";

        private IMetaObject _mo;

        // The persistence config of this object is treated independently from file-body serialization
        // This is useful due to the following reasons:
        //  (1) We need to find out, if the deviceobjekt does have configurations for persistent variables, even if
        //      persistent var objects are absent. Only by that, the objects have can be recreated in this case. --> possible by serialization
        //      The cost of this is, that segment configurations are initialized multiple times, in multiple threads! --> But as long as 
        //      object creation is performed in a single thread, no problem occurs.
        //  (2) Because of (1), it is a must, that the ObjectGuids of ApplicationSegmentConfigurations MUST BE XML-SERIALIZABLE! --> OK so far
        //  (3) Because it is not ensured, that apps still exist, when deserializing the project, we need to care about this accordingly.
        [DefaultSerialization("SegmentsPerApp")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.CallDuplicate)]
        [StorageDefaultValue(null)]
        private LDictionary<Guid, PersistentGVLConfigMemorySegment> _segmentsPerApp;

        /// <summary>
        /// Class constructor
        /// </summary>
        public VarPersistentConfigObject()
        {
            // Remove segment configurations of applications that are removed from the project
            APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(ObjectMgr_ObjectRemoved);
        }

        /// <summary>
        /// IDisposable.Dispose: the object manager disposes a discarded object, which then stops
        /// handling removals.
        /// </summary>
        public void Dispose()
        {
            APEnvironment.ObjectMgr.ObjectRemoved -= new ObjectRemovedEventHandler(ObjectMgr_ObjectRemoved);
        }


        /// <summary>
        /// IObject.MetaObject
        /// </summary>
        public IMetaObject MetaObject{
            get {
                return _mo;
            }
            set {
                _mo = value;
            }
        }

        /// <summary>
        /// The namespace Guid of this object
        /// </summary>
        internal static Guid NamespaceGuid {
            get {
                return GUID_POUNAMESPACE;
            }
        }

        /// <summary>
        /// IObject.Namespace
        /// </summary>
        public Guid Namespace {
            get {
                return VarPersistentConfigObject.NamespaceGuid;
            }
        }

        /// <summary>
        /// IObject.CheckName
        /// </summary>
        /// <param name="stName"></param>
        /// <returns></returns>
        public bool CheckName(string stName)
        {
            return true;
        }

        /// <summary>
        /// IObject.CanRename
        /// </summary>
        public bool CanRename
        {
            get { return false; }
        }

        /// <summary>
        /// IObject.HandleRenamed
        /// </summary>
        public void HandleRenamed()
        { }

        /// <summary>
        /// IObject.GetPositionText
        /// </summary>
        /// <param name="nPosition"></param>
        /// <returns></returns>
        public string GetPositionText(long nPosition)
        {
            return string.Empty;
        }

        /// <summary>
        /// IObject.GetContentString
        /// </summary>
        /// <param name="nPosition"></param>
        /// <param name="nLength"></param>
        /// <param name="bWord"></param>
        /// <returns></returns>
        public string GetContentString (ref long nPosition, ref int nLength, bool bWord) {
            return String.Empty;
        }

        /// <summary>
        /// IObject.EmbeddedObjects
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        /// <summary>
        /// IObject.UniqueIdGenerator
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        /// <summary>
        /// True only when the parent has no child of type IPersistentGVLConfigObject yet;
        /// AcceptsParentObject and CheckRelationships use it to allow one configuration per device
        /// application.
        /// </summary>
        internal static bool IsOnlyChildObjectOfItsKind(IObject parentObject)
        {
            var mo = parentObject.MetaObject;
            foreach (var guid in mo.SubObjectGuids)
            {
                var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, guid);
                if (typeof(IPersistentGVLConfigObject).IsAssignableFrom(mos.ObjectType))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// IObject.AcceptsParentObject
        /// </summary>
        /// <param name="parentObject"></param>
        /// <returns></returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // Only device applications are acceptable as parent
            if (!typeof(IDeviceApplication).IsAssignableFrom(parentObject.GetType()))
                return false;
            if (!IsOnlyChildObjectOfItsKind(parentObject))
                return false;
            // A parent without a positive static area size is refused, so the object only exists
            // where there is memory to split.
            if (GetStaticAreaSize(parentObject.MetaObject.ProjectHandle, parentObject.MetaObject.ObjectGuid) <= 0)
                return false;    // Don't accept new object in this case
            return true;
        }

        /// <summary>
        /// IObject.AcceptsChildObject
        /// </summary>
        /// <param name="childObjectType"></param>
        /// <returns></returns>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;    // no children accepted!
        }

        /// <summary>
        /// IObject.CheckRelationshis
        /// </summary>
        /// <param name="parentObject"></param>
        /// <param name="childObjects"></param>
        /// <returns></returns>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            // Returns -1 for an invalid parent, 1 when any child exists, and 0 otherwise.
            if (parentObject == null)
                return -1;
            if (!(parentObject is IDeviceApplication))
                return -1;
            if ((childObjects != null) && (childObjects.Count() > 0))
                return 1;
            if (!IsOnlyChildObjectOfItsKind(parentObject))
                return -1;
            return 0;
        }        

        /// <summary>
        /// The pointer-siez of the parent-application  of this object
        /// </summary>
        public int PointerSize
        {
            get {
                // The first guid from ApplicationGuids is always the parent device application, so
                // alignment follows that application.
                Guid parentAppGuid = ApplicationGuids.FirstOrDefault();
                return APEnvironment.LanguageModelMgr.CalculatePointerSize(parentAppGuid);
            }
        }

        /// <summary>
        /// Returns 0 when no target settings are found; callers treat any value of 0 or less as
        /// having no static area.
        /// </summary>
        internal static int GetStaticAreaSize(int projectHandle, Guid objectGuid)
        {
            var ts = Common.GetTargetSettings(projectHandle, objectGuid);
            if (ts == null)
                return 0;   // No static area
            return LocalTargetSettings.StaticAreaSize.GetIntValue(ts);
        }

        /// <summary>
        /// The size of the (static-) persistent-data-area beloning to the application of this configuration
        /// </summary>
        public int StaticAreaSize
        {
            get
            {
                if (_mo == null)
                    return 0;
                return GetStaticAreaSize(_mo.ProjectHandle, _mo.ObjectGuid);
            }
        }        

        /// <summary>
        /// Writes the change back through the object manager. If getting a modifiable copy throws,
        /// the change is dropped quietly and is not stored.
        /// </summary>
        private void UpdateMetaObject()
        {
            if (_mo == null)
                return;
            IMetaObject moToUpdate = null;
            try
            {
                if (_mo.IsToModify)
                    moToUpdate = _mo;
                else
                    moToUpdate = APEnvironment.ObjectMgr.GetObjectToModify(_mo);
            }
            catch
            {
                moToUpdate = null;
            }
            finally
            {
                if (moToUpdate != null)
                    APEnvironment.ObjectMgr.SetObject(moToUpdate, true, null);
            }            
        }

        private void UpdateEntry(Guid appGuid, int offset, int size)
        {
            int pointerSize = APEnvironment.LanguageModelMgr.CalculatePointerSize(appGuid);
            // Offset is stored as hex text for the pointer size and size as decimal text;
            // TryGetValue parses both back.
            var segmentCfg = new PersistentGVLConfigMemorySegment()
            {
                Offset = Helper.GetHexString(offset, pointerSize), 
                Size = String.Format("{0}", size)
            };
            // Replaces any earlier entry for this application.
            this.Segments[appGuid] = segmentCfg;
            UpdateMetaObject();
        }

        /// <summary>
        /// Initializes this object (after inserted into project)
        /// </summary>
        /// <param name="projectHandle">Project handle</param>
        /// <param name="defaultApplicationGuid">The guid of the (default) parent application belonging to this obect</param>
        internal void Init(int projectHandle, Guid defaultApplicationGuid)
        {
            // Clearing removes entries for every other application, so Init always starts again
            // from a single entry.
            if (_segmentsPerApp == null)
                _segmentsPerApp = new LDictionary<Guid, PersistentGVLConfigMemorySegment>();
            else
                _segmentsPerApp.Clear();

            // The asserted guid is read through mos before any null check, so an invalid guid
            // throws here in release builds.
            var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, defaultApplicationGuid);
            Debug.Assert((mos != null) && typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType), "Not a valid application guid!");
            int staticAreaSize = VarPersistentConfigObject.GetStaticAreaSize(mos.ProjectHandle, mos.ObjectGuid);

            // Initially assign the whole static area to the default application
            UpdateEntry(defaultApplicationGuid, 0, staticAreaSize);
        }

        /// <summary>
        /// Subscribed for every instance until it is disposed. Removing an application, or a
        /// persistent GVL under it, drops that application's entry.
        /// </summary>
        private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            Guid appGuid = Guid.Empty;
            if (typeof(IApplicationObject).IsAssignableFrom(e.MetaObject.Object.GetType()))
                appGuid = e.MetaObject.ObjectGuid;
            else if (typeof(IPersistentGVLObject).IsAssignableFrom(e.MetaObject.Object.GetType()))
                appGuid = e.MetaObject.ParentObjectGuid;
            if (appGuid != Guid.Empty)
            {
                RemoveApplicationConfiguration(appGuid);
            }
        }

        /// <summary>
        /// Provides a segmentconfiguration for app-guid combinantions
        /// </summary>
        internal LDictionary<Guid, PersistentGVLConfigMemorySegment> Segments
        {
            get
            {
                if (_segmentsPerApp == null)
                {
                    Debug.Assert(_mo != null);
                    // Creates the map lazily for objects loaded without one, and hands the whole
                    // area to the parent application.
                    Init(_mo.ProjectHandle, _mo.ParentObjectGuid);    // Emergency call
                }
                return _segmentsPerApp;
            }
        }

        /// <summary>
        /// Returns the application-configuration-object
        /// </summary>
        public IPersistentGVLConfigMemorySegment GetApplicationConfiguration(Guid applicationGuid)
        {
            // Ensure provided guid does belong to an PLC-appliction
            if (!ApplicationGuids.Any((Guid g) => g == applicationGuid))
                throw new InvalidOperationException(string.Format(Strings.GuidIsNoApplication, applicationGuid));

            // Create override-setting in order for the following use
            if (!Segments.ContainsKey(applicationGuid))
                Segments[applicationGuid] = PersistentGVLConfigMemorySegment.CreateEmpty();

            return Segments[applicationGuid];
        }

        /// <summary>
        /// Removes the application-configuration
        /// </summary>
        public void RemoveApplicationConfiguration(Guid applicationGuid)
        {
            if (Segments.ContainsKey(applicationGuid))
            {
                Segments.Remove(applicationGuid);
                UpdateMetaObject();
            }
        }

        /// <summary>
        /// Enumerates all application guids
        /// </summary>
        public IEnumerable<Guid> ApplicationGuids
        {
            get
            {
                // Yields the parent device application first and then its direct application
                // children; the enumeration is lazy and reads _mo each time.
                var parentDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(_mo.ProjectHandle, _mo.ParentObjectGuid);
                Debug.Assert(typeof(IDeviceApplication).IsAssignableFrom(parentDevice.ObjectType));
                yield return parentDevice.ObjectGuid;
                var guids = parentDevice.SubObjectGuids;
                foreach (Guid g in guids)
                {
                    var childMo = APEnvironment.ObjectMgr.GetMetaObjectStub(_mo.ProjectHandle, g);
                    if (typeof(IApplicationObject).IsAssignableFrom(childMo.ObjectType))
                        yield return g;
                }
            }
        }

        /// <summary>
        /// Is there any error in a segment-configuration?
        /// </summary>
        /// <param name="msg">If error occured: error message; otherwise: empty</param>
        /// <returns>true, if no error occured, false otherwise</returns>
        public bool CheckSegments(out string msg)
        {
            msg = string.Empty;
            int pointerSize = this.PointerSize;
            
            var projectHandle = this.MetaObject.ProjectHandle;
            var entries = new LList<SegmentCheckEntry>();
            // Every stored entry is validated, including entries for applications that no longer
            // exist; their name is then empty.
            foreach(var kv in Segments)
            {
                int offset, size;
                string internalMsg;
                
                var segment = kv.Value;

                string appName = string.Empty;
                if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, kv.Key))
                    appName = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, kv.Key).Name;

                if (!segment.TryGetOffset(pointerSize, out offset, out internalMsg))
                {
                    msg = string.Format(Strings.ErrSegmentConfigInvalid, appName, internalMsg);
                    return false;
                }

                if (!segment.TryGetSize(pointerSize, out size, out internalMsg))
                {
                    msg = string.Format(Strings.ErrSegmentConfigInvalid, appName, internalMsg);
                    return false;
                }
                entries.Add(new SegmentCheckEntry(){Offset = offset, Size = size, ApplicationName = appName});
            }
            // Offsets are sorted ascending so that one pass that keeps the end of the previous
            // slice finds overlaps. Example: 0+16 and 8+8 fail because 8 is less than 16.
            entries.Sort((SegmentCheckEntry s1, SegmentCheckEntry s2) => s1.Offset.CompareTo(s2.Offset)); // ascending offsets
            int nextPossibleOffset = 0;
            foreach (var e in entries)
            {
                // Ignore apps without memory area
                if (e.Size == 0)
                    continue; 

                // Static area not available ?
                if (this.StaticAreaSize <= 0)
                {
                    msg = Strings.ErrStaticAreaNotDefined;
                    return false;    // Error!
                }

                // Segment overlaps?
                if (e.Offset < nextPossibleOffset)
                {
                    msg = string.Format(Strings.ErrSegmentsOverlap, e.Offset, e.ApplicationName, nextPossibleOffset);
                    return false;    // Error!
                }
                // The end is exclusive, so a slice that starts exactly at the previous end is
                // accepted.
                nextPossibleOffset = e.Offset + e.Size;

                // Segment exceeds static data area ?
                if (nextPossibleOffset > this.StaticAreaSize)
                {
                    msg = string.Format(Strings.ErrOffsetOutsideStaticArea, e.ApplicationName, nextPossibleOffset, this.StaticAreaSize);
                    return false;    // Error!
                }
            }
            return true;
        }

        #region IStructuredLanguageModelProvider member

        public string GetLanguageModel()
        {
            return string.Empty;
        }

        public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
        {
            Debug.Assert(_mo != null);
            var mo = _mo;

            var sb = new StringBuilder();
            sb.AppendLine("{implicit on}");
            // The generated names are only reachable when qualified with the list name.
            sb.AppendLine("{attribute 'qualified_only'}");      // This is a MUST!!
            sb.AppendLine("VAR_GLOBAL");

            // fetch configuration from this object
            string msg;
            if (this.CheckSegments(out msg))
            {
                foreach (var appGuid in this.ApplicationGuids)
                {
                    var config = this.GetApplicationConfiguration(appGuid);
                    
                    // Create variable name (e.g. SEGMENT_8f7f9a23_763f_43c5_9b92_f58c513ddb0c_OFFSET)
                    string appGuidStr = appGuid.ToString().Replace('-', '_');

                    int offset, size;
                    bool offsetValid = config.TryGetOffset(this.PointerSize, out offset, out msg);
                    bool sizeValid = config.TryGetSize(this.PointerSize, out size, out msg);
                    Debug.Assert(offsetValid);
                    Debug.Assert(sizeValid);

                    sb.AppendLine(string.Format("SEGMENT_{0}_OFFSET : DINT := {1};", appGuidStr, offset));
                    sb.AppendLine(string.Format("SEGMENT_{0}_SIZE : DINT := {1};", appGuidStr, size));
                }
            }
            else
            {
                sb.AppendLine(string.Format("{{error '{0}' show_compile}}", msg));
            }
            sb.AppendLine("END_VAR");
            sb.AppendLine("{implicit off}");            

            // The language model is attached to the parent application, with the device as its
            // parent object.
            var nsGuid = mo.ParentObjectGuid;       // Application Guid
            var poGuid = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, nsGuid).ParentObjectGuid;      // Device Guid
            var lmbuilder5 = (ILanguageModelBuilder5)lmbuilder;
            var lm = lmbuilder5.CreateLanguageModel(nsGuid, poGuid, mo.ObjectGuid, string.Empty);
            var gvl = lmbuilder5.CreateGlobVarlist(DUMMY_SIGNATURE_NAME, mo.ObjectGuid);
            var stat = lmbuilder5.CreateSequenceStatement(null);
            IStatement vardecl_statement = lmbuilder5.ParseInterfaceSnippet(sb.ToString(), false);
            stat.AddStatement(vardecl_statement);
            gvl.Interface = stat;
            lm.AddGlobalVariableList(gvl);

            // Ensure, that compiler always generates the following information per application (app-independent info):
            //  -segment-offset
            //  -segment-size
            Debug.Assert(lm is ILanguageModel2);            
            // Segments are registered even when CheckSegments failed; in that case the values that
            // failed to parse are -1.
            foreach (var appGuid in this.ApplicationGuids)
            {
                var config = this.GetApplicationConfiguration(appGuid);
                int offset, size;
                config.TryGetOffset(this.PointerSize, out offset, out msg);
                config.TryGetSize(this.PointerSize, out size, out msg);
                (lm as ILanguageModel2).AddStaticMemorySegment(appGuid, offset, size);
            }


            return lm;
        }

        #endregion
    }
}
