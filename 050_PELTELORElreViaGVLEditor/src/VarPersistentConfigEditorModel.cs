/*
 * Holds one editor's access to the persistent-variable configuration object and the application
 * currently selected in it. The object is cached in _mo: read access is fetched on first use,
 * switched to modify access just before a change, and released by Save, so each edit ends with _mo
 * cleared and the next read fetching fresh. Offsets and sizes are kept on each application's
 * segment as text and turned into integers through the segment's TryGetOffset and TryGetSize with
 * the selected application's pointer size. GetSegmentsToDraw gives the parsed values for every
 * application so the editor can draw the bar and map clicks to segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLEditor
{
    /// <summary>
    /// Drop-down entry for one application: Name comes from the application's object stub, Value is
    /// the application's GUID.
    /// </summary>
    internal class ApplicationOption
    {
        /// <summary>
        /// display name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// value
        /// </summary>
        public Guid Value { get; set; }
    }

    /// <summary>
    /// An application's segment with offset and size parsed to integers, in the units the segment's
    /// TryGet methods return.
    /// </summary>
    internal class ConfigurationSegment
    {
        public ApplicationOption Option { get; set; }

        public int Offset { get; set; }

        public int Size { get; set; }
    }

    internal class VarPersistentConfigEditorModel
    {
        /// <summary>
        /// Cached object, either opened for read or for modify; Config and CurrentSegment read
        /// through whichever one is cached.
        /// </summary>
        private IMetaObject _mo;
        private VarPersistentConfigEditor _editor;
        private ApplicationOption _selectedOption;

        LList<ApplicationOption> _applicationOptions = new LList<ApplicationOption>();
        private int _projectHandle = -1;
        private Guid _objectGuid = Guid.Empty;

        public VarPersistentConfigEditorModel(VarPersistentConfigEditor editor, int projectHandle, Guid objectGuid)
        {
            _editor = editor;
            _projectHandle = projectHandle;
            _objectGuid = objectGuid;

            UpdateApplicationList();
        }

        internal IPersistentGVLConfigObject Config
        {
            get
            {
                IMetaObject config = GetObjectToRead();
                if (config == null)
                {
                    return null;
                }
                return config.Object as IPersistentGVLConfigObject;
            }
        }

        /// <summary>
        /// Rebuilds the options from the configuration's application GUIDs and deletes the segments
        /// of applications that have gone. For example, options A, B, C before and GUIDs A, C now
        /// give a removal of B's segment, and if B was selected the selection moves to the first
        /// option. An empty or null GUID list leaves everything unchanged.
        /// </summary>
        internal void UpdateApplicationList()
        {
            //application selection
            if (Config.ApplicationGuids == null
                || Config.ApplicationGuids.Count() == 0)
            {
                return;
            }

            // Starts from every GUID shown before; those still configured are removed in the loop,
            // so what is left is only the applications that are gone.
            var unusedOptions = new LHashSet<Guid>();
            foreach (var appOption in _applicationOptions)
            {
                unusedOptions.Add(appOption.Value);
            }
            _applicationOptions.Clear();

            foreach (Guid application in Config.ApplicationGuids)
            {
                if (unusedOptions.Contains(application))
                {
                    unusedOptions.Remove(application);
                }
                string name = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, application).Name;
                var option = new ApplicationOption()
                {
                    Name = name,
                    Value = application
                };
                _applicationOptions.Add(option);
            }
            if (unusedOptions.Count > 0)
            {
                // Commit is set only after every removal succeeded, so Save in finally writes the
                // changes when all went well and still releases the object when a removal threw.
                bool commit = false;
                try
                {
                    //remove segment for missing application
                    IPersistentGVLConfigObject pco = GetObjectToModify().Object as IPersistentGVLConfigObject;
                    foreach (var missingApp in unusedOptions)
                    {
                        pco.RemoveApplicationConfiguration(missingApp);
                    }
                    commit = true;
                }
                finally
                {
                    Save(commit);
                }
            }

            if (unusedOptions.Contains(SelectedApplicationOption.Value))
            {
                SelectedApplicationOption = Applications[0]; //update selection
            }
        }

        public LList<ApplicationOption> Applications
        {
            get
            {
                return _applicationOptions;
            }
        }

        public int ProjectHandle
        {
            get
            {
                return _projectHandle;
            }
        }

        public Guid ObjectGuid
        {
            get
            {
                return _objectGuid;
            }
        }

        public string Caption
        {
            get
            {
                return Strings.VarPersistentConfigEditorName;
            }
        }

        public IEditor Editor
        {
            get { return _editor; }
        }

        /// <summary>
        /// Acts only on an object opened for modification; it is handed back with the commit flag
        /// and the cache is cleared so the next access fetches anew. A read-only cached object
        /// stays cached.
        /// </summary>
        public void Save(bool commit)
        {
            if (_mo != null && APEnvironment.ObjectMgr.IsObjectToModify(_mo))
            {
                APEnvironment.ObjectMgr.SetObject(_mo, commit, Editor);
                _mo = null;
            }
        }

        public IMetaObject GetObjectToRead()
        {
            if (_mo != null)
            {
                return _mo;
            }
            _mo = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, _objectGuid);
            return _mo;
        }

        /// <summary>
        /// Returns the cached object if it is already open for modification, otherwise opens it for
        /// modification and caches it. If opening throws, the cache is cleared before rethrowing.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            try
            {
                if (_mo != null
                    && _mo.IsToModify)
                {
                    return _mo;
                }
                _mo = APEnvironment.ObjectMgr.GetObjectToModify(_projectHandle, _objectGuid);
                return _mo;
            }
            catch
            {
                _mo = null;
                throw;
            }
        }

        /// <summary>
        /// Defaults lazily to the first application in the list when nothing has been chosen yet.
        /// </summary>
        public ApplicationOption SelectedApplicationOption
        {
            get
            {
                if (_selectedOption == null)
                {
                    _selectedOption = Applications[0];
                }
                return _selectedOption;
            }
            set
            {
                _selectedOption = value;
            }
        }

        #region Access to current segment

        public IPersistentGVLConfigMemorySegment GetSegment(Guid guid)
        {
            return Config.GetApplicationConfiguration(guid);
        }

        public IPersistentGVLConfigMemorySegment CurrentSegment
        {
            get
            {
                return GetSegment(SelectedApplicationOption.Value);
            }
        }

        /// <summary>
        /// Computed from the selected application's language model; offset and size text is parsed
        /// with it.
        /// </summary>
        public int PointerSize
        {
            get
            {
                return APEnvironment.LanguageModelMgr.CalculatePointerSize(SelectedApplicationOption.Value);
            }
        }

        public bool CheckAndUpdate(out string message)
        {
            return Config.CheckSegments(out message);
        }

        /// <summary>
        /// Only the message is kept; the parsed offset is discarded.
        /// </summary>
        public bool CheckOffset(out string message)
        {
            int dummy;
            return CurrentSegment.TryGetOffset(PointerSize, out dummy, out message);
        }

        public bool CheckSize(out string message)
        {
            int dummy;
            return CurrentSegment.TryGetSize(PointerSize, out dummy, out message);
        }

        public void SetOffset(string value
            )
        {
            SetSegmentProperty("Offset", value);
        }

        public void SetSize(string value
            )
        {
            SetSegmentProperty("Size", value);
        }

        /// <summary>
        /// Looks up the named property on the selected segment by reflection and treats its value
        /// as a string. Equal text returns at once, so no object is opened for modification.
        /// </summary>
        private void SetSegmentProperty(string property, string value)
        {
            PropertyInfo prop = CurrentSegment.GetType().GetProperty(property);
            System.Diagnostics.Debug.Assert(prop != null);
            if (((string)prop.GetValue(CurrentSegment, null))
                == value)
            {
                return; //no change
            }
            bool commit = false;
            try
            {
                // The object must be opened for modification before CurrentSegment is read again,
                // so that the value is set on the modifiable segment rather than the read-only
                // one.
                GetObjectToModify();
                prop.SetValue(CurrentSegment, value, null);
                commit = true;
            }
            finally
            {
                Save(commit);
            }
        }

        #endregion Access to current segment

        /// <summary>
        /// Lazily yields one entry per application in list order, parsing offset and size with the
        /// selected application's pointer size; parse messages are ignored, so text that fails to
        /// parse still yields an entry.
        /// </summary>
        public IEnumerable<ConfigurationSegment> GetSegmentsToDraw()
        {
            foreach (var appOption in Applications)
            {
                IPersistentGVLConfigMemorySegment cms = GetSegment(appOption.Value);
                int offset = 0;
                int size = 0;
                string dummy;
                cms.TryGetOffset(PointerSize, out offset, out dummy);
                cms.TryGetSize(PointerSize, out size, out dummy);

                var entry = new ConfigurationSegment()
                {
                    Option = appOption,
                    Offset = offset,
                    Size = size
                };
                yield return entry;
            }
        }
    }
}
