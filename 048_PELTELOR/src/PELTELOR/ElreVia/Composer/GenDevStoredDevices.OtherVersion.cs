/*
 * Records which device guid belongs to each device position. A position is a
 * GenDevStoredDevicePath: the chain of module instance guids, outermost first, plus the device's
 * ID within its module. GenDevStoredDevices keys a dictionary by these paths, which works because
 * path equality and hashing both rest on the path's string form. Several paths may share one guid,
 * so removal and lookup are offered by path, by device object and by guid. The remaining classes
 * hold the declarations and IDs they are given.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Archive;

using PELTELOR.ElreVia.Composer.SupportDialogObjects;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ContextMenu;
using PELTELOR.ElreVia.Core.DocWin;

namespace PELTELOR.ElreVia.Composer
{
    [TypeGuid("{ED8DB831-D9A0-429F-8903-CE3CFAF94B32}")]
    [StorageVersion("3.5.2.0")]
    public class GenDevStoredDevices : GenericObject2
    {
        /// <summary>
        /// Keys compare by their string form, so two separately built paths with the same guids and
        /// device ID reach the same entry.
        /// </summary>
        [StorageVersion("3.5.2.0")]
        [DefaultSerialization("PathedDevices")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private Dictionary<GenDevStoredDevicePath, Guid> m_PathedDevices;

        public GenDevStoredDevices()
        {
            m_PathedDevices = new Dictionary<GenDevStoredDevicePath, Guid>();
        }

        /// <summary>
        /// Device guids can repeat across paths; the values pass through Fun.Unique before being
        /// returned.
        /// </summary>
        public IEnumerable<Guid> AllDeviceGuids
        {
            get
            {
                return Fun.Unique(m_PathedDevices.Values);
            }
        }

        public IEnumerable<GenDevStoredDevicePath> AllPathes
        {
            get
            {
                return m_PathedDevices.Keys;
            }
        }

        /// <summary>
        /// Scans all values, since the dictionary is indexed only by path.
        /// </summary>
        public bool IsDeviceGuidSet(Guid gd)
        {
            return m_PathedDevices.ContainsValue(gd);
        }

        public void Set(IGenDevDeviceObj devObj, Guid gdDevice)
        {
            GenDevStoredDevicePath path = new GenDevStoredDevicePath(devObj);
            this.Set(path, gdDevice);
        }

        /// <summary>
        /// Overwrites any guid already stored for an equal path.
        /// </summary>
        public void Set(GenDevStoredDevicePath path, Guid gdDevice)
        {
            m_PathedDevices[path] = gdDevice;
        }

        /// <summary>
        /// A path that is not present is ignored.
        /// </summary>
        public void Remove(GenDevStoredDevicePath path)
        {
            Guid gd;
            if (m_PathedDevices.TryGetValue(path, out gd))
            {
                m_PathedDevices.Remove(path);
            }
        }

        public void Remove(IGenDevDeviceObj devObj)
        {
            GenDevStoredDevicePath path = new GenDevStoredDevicePath(devObj);
            this.Remove(path);
        }

        /// <summary>
        /// Iterates over a copy of the keys because removing entries while enumerating the
        /// dictionary's own key collection throws InvalidOperationException; every path mapped to
        /// the guid is removed.
        /// </summary>
        public void Remove(Guid gdDev)
        {
           
            foreach (GenDevStoredDevicePath pathCur in new List<GenDevStoredDevicePath>(m_PathedDevices.Keys))
            {
                if (m_PathedDevices[pathCur].Equals(gdDev))
                {
                    m_PathedDevices.Remove(pathCur);
                }
            }
        }

        public Guid Get(IGenDevDeviceObj devObj)
        {
            GenDevStoredDevicePath path = new GenDevStoredDevicePath(devObj);
            return this.Get(path);
        }

        /// <summary>
        /// Returns Guid.Empty for a path that is not stored.
        /// </summary>
        public Guid Get(GenDevStoredDevicePath path)
        {
            Guid gdDev;
            if (m_PathedDevices.TryGetValue(path, out gdDev))
            {
                return gdDev;
            }
            return Guid.Empty;
        }

        public void Clear()
        {
            m_PathedDevices.Clear();
        }
    }

    /// <summary>
    /// Identity of a device position and also a mutable list of guids. It must not be changed while
    /// used as a key in GenDevStoredDevices, because any change alters its string form and hash.
    /// </summary>
    [TypeGuid("{3177F8B8-6EDF-4D8E-AFDE-3BBBD604452D}")]
    [StorageVersion("3.5.2.0")]
    public class GenDevStoredDevicePath : GenericObject2, System.Collections.Generic.IList<Guid>
    {
        [StorageVersion("3.5.2.0")]
        [DefaultSerialization("GuidPath")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private List<Guid> m_GuidPath;

        [StorageVersion("3.5.2.0")]
        [DefaultSerialization("DeviceID")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private string m_DeviceID;

        /// <summary>
        /// Starts with no guids and an empty device ID, so ToString yields an empty string.
        /// </summary>
        public GenDevStoredDevicePath()
        {
            m_GuidPath = new List<Guid>();
            m_DeviceID = string.Empty;
        }

        public GenDevStoredDevicePath(string deviceID, IEnumerable<Guid> guidpath)
        {
            m_GuidPath = new List<Guid>(guidpath);
            m_DeviceID = deviceID;
        }

        /// <summary>
        /// Takes as device ID the first key of the module's Devices whose entry compares equal (==)
        /// to devObj; if none does, m_DeviceID stays null and adds nothing to the string form. The
        /// loop then climbs from the device's module through Parent, inserting each instance guid
        /// at the front, and stops at the first module without an instance or MetaObject. For a
        /// device in module M under C under R, the walk visits M, C and R, and the list ends as R,
        /// C, M.
        /// </summary>
        public GenDevStoredDevicePath(IGenDevDeviceObj devObj)
        {
            m_GuidPath = new List<Guid>();
            foreach (string deviceIDCur in devObj.ModuleDeviceObj.Devices.Keys)
            {
                if (devObj.ModuleDeviceObj.Devices[deviceIDCur] == devObj)
                {
                    m_DeviceID = deviceIDCur;
                    break;
                }
            }

            for (IGenDevModuleObj moduleObj = devObj.ModuleDeviceObj;
                moduleObj != null && moduleObj.Instance != null && ((IObject)moduleObj.Instance).MetaObject != null;
                moduleObj = moduleObj.Parent)
            {

                m_GuidPath.Insert(0, ((IModuleInstance)moduleObj.Instance).InstanceGuid);
            }


        }

        #region IList<Guid> Members

        public int IndexOf(Guid item)
        {
            return m_GuidPath.IndexOf(item);
        }

        public void Insert(int index, Guid item)
        {
            m_GuidPath.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            m_GuidPath.RemoveAt(index);
        }

        public Guid this[int index]
        {
            get
            {
                return m_GuidPath[index];
            }
            set
            {
                m_GuidPath[index] = value;
            }
        }

        #endregion

        #region ICollection<Guid> Members

        public void Add(Guid item)
        {
            m_GuidPath.Add(item);
        }

        public void Clear()
        {
            m_GuidPath.Clear();
        }

        public bool Contains(Guid item)
        {
            return m_GuidPath.Contains(item);
        }

        public void CopyTo(Guid[] array, int arrayIndex)
        {
            m_GuidPath.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return m_GuidPath.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(Guid item)
        {
            return m_GuidPath.Remove(item);
        }

        #endregion

        #region IEnumerable<Guid> Members

        public IEnumerator<Guid> GetEnumerator()
        {
            return m_GuidPath.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_GuidPath.GetEnumerator();
        }

        #endregion

        #region Object-Ueberschreibungen
        /// <summary>
        /// Concatenates each guid's default string form with no separator, then appends the device
        /// ID; guids g1 and g2 with ID "Dev" give g1's text, then g2's, then "Dev".
        /// </summary>
        public override string ToString()
        {
            string stGuidPath = string.Empty;
            for (int i = 0; i < (m_GuidPath.Count); i++)
            {
                stGuidPath += m_GuidPath[i].ToString();
            }

            return (stGuidPath + m_DeviceID);
        }


        /// <summary>
        /// Equality compares the string forms, so two paths are equal only when their strings
        /// match exactly.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is GenDevStoredDevicePath))
            {
                return false;
            }
            return this.ToString() == (obj as GenDevStoredDevicePath).ToString();
        }


        /// <summary>
        /// Hashes the same string that Equals compares, so equal paths land in the same dictionary
        /// bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }


        #endregion


        /// <summary>
        /// The casts to object test for null by reference and avoid calling this operator
        /// recursively; a null left side equals only a null right side, and otherwise Equals
        /// decides, returning false for a null right side.
        /// </summary>
        public static bool operator ==(GenDevStoredDevicePath left, GenDevStoredDevicePath right)
        {
            if ((object)left == null)
                return (object)right == null;
            return left.Equals(right);
        }

        /// <summary>
        /// Mirrors == with the same null handling.
        /// </summary>
        public static bool operator !=(GenDevStoredDevicePath left, GenDevStoredDevicePath right)
        {
            if ((object)left == null)
                return (object)right != null;
            return !left.Equals(right);
        }
    }

    /// <summary>
    /// Holds the declaration list it is given; ParameterDecls returns that same instance, so
    /// changes made through either reference show through both.
    /// </summary>
    public class GenDevParametersObj : IGenDevParametersObj
    {
        /// <summary>
        /// Das komplette Kommunikationsmodell
        /// </summary>
        private IList<IGenDevParameterDecl> m_ParameterDecls;

        public GenDevParametersObj(IList<IGenDevParameterDecl> parDecls)
        {
            m_ParameterDecls = parDecls;
        }

        public IList<IGenDevParameterDecl> ParameterDecls
        {
            get { return m_ParameterDecls; }
        }

    }

    /// <summary>
    /// Keeps the two IDs passed to the constructor and exposes them read-only.
    /// </summary>
    public class GenDevInstRefDecl : IGenDevInstRefDecl
    {
        /// <summary>
        /// Referenz-ID im Modell der Moduldefinition
        /// </summary>
        string m_InstRefID;

        /// <summary>
        /// ID im Komm.Modell des übergeordneten Moduls
        /// </summary>
        string m_ParentID;

        public GenDevInstRefDecl(string instRefID, string parentID)
        {
            m_InstRefID = instRefID;
            m_ParentID = parentID;
        }

        public string InstRefID
        {
            get { return m_InstRefID; }
        }

        public string ParentID
        {
            get { return m_ParentID; }
        }
    }

    public class GenDevInstRefDemandDecl : GenDevInstRefDecl, IGenDevInstRefDemandDecl
    {
        /// <summary>
        /// Beschreibung
        /// </summary>
        private string m_Desc;

        /// <summary>
        /// Liste der Pflichtproperties
        /// </summary>
        private List<string> m_Props;

        public GenDevInstRefDemandDecl(string instRefID, string parentID, List<string> props, string desc)
        :base(instRefID, parentID)
        {
            m_Desc = desc;
            m_Props = props;
        }

        /// <summary>
        /// AsReadOnly wraps the stored list, so callers cannot change it through Properties, while
        /// changes that the constructor's caller makes to the original list still show through.
        /// </summary>
        public IList<string> Properties
        {
            get { return m_Props.AsReadOnly(); }
        }

        public string Desc
        {
            get { return m_Desc; }
        }

    }
}
