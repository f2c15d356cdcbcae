/*
 * Builds the nodes of a tree that mirrors module instances. Each GenDevModuleObj keeps its parent,
 * its child nodes and keyed lookups of devices, IO links and instance-reference links. It shares
 * the parameter dictionary handed to its constructor instead of copying it. The top-level variant
 * adds the root device GUIDs and names for the visible and the hidden tree. GenDevIOObj and its
 * demand variant link one IO declaration to its module node, device object and parameter location.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LogicObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Class for Management of a ModuleInstance an its content as ModuleInstanceGenDevice representative
    /// </summary>
    public class GenDevModuleObj : IGenDevModuleObj
    {
        private IGenDevModuleObj m_Parent;
        private List<IGenDevModuleObj> m_Children = new List<IGenDevModuleObj>();
        
        // Key = Expanded or ExpandedHidden
        private IDictionary<string, IGenDevDeviceObj> m_Devices = new Dictionary<string, IGenDevDeviceObj>();
        /// <summary>
        /// This is the same dictionary instance the caller passed in, so entries added elsewhere
        /// show up here and the other way round.
        /// </summary>
        private IDictionary<string, IGenDevParametersObj> m_Parameters;
        private IModuleInstanceObject        m_Mio;
        /// <summary>
        /// The instance GUID and project handle are captured by the Instance setter; the getter
        /// uses them to resolve the object again.
        /// </summary>
        private Guid                         m_gdMio;
        private int                          m_nProj;
        // Key = IO-ParameterLocation
        private IDictionary<string, IGenDevIOObj> m_IOs = new Dictionary<string, IGenDevIOObj>();        // decl IEC-variables links to IOs (Process images)
        // Key = InstRef DeclId
        private IDictionary<string, IGenDevInstRefObj> m_InstRefs = new Dictionary<string, IGenDevInstRefObj>();    // decl IEC-variables links to instances

        public GenDevModuleObj(IGenDevModuleObj parent, IModuleInstanceObject mio, IDictionary<string, IGenDevParametersObj> parameters)
        {
            m_Parent = parent;
            // Goes through the setter rather than the field, so the GUID and project handle are
            // recorded too; mio and its MetaObject must therefore be non-null here.
            Instance = mio;
            m_Parameters = parameters;
        }

        public IGenDevModuleObj Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        public IDictionary<string, IGenDevDeviceObj> Devices
        {
            get { return m_Devices; }
        }

        public IList<IGenDevModuleObj> Children
        {
            get { return m_Children; }
        }

        public IModuleInstanceObject Instance
        {
            get
            {
                // A null MetaObject is treated as stale: the getter resolves a fresh object from
                // the stored project handle and GUID and keeps it for later calls.
                if (m_Mio.MetaObject == null)
                {
                    m_Mio = OH.Resolve<IModuleInstanceObject>(m_nProj, m_gdMio);
                }
                return m_Mio;
            }
            set
            {
                // Reads value.InstanceGuid and value.MetaObject.ProjectHandle, so assigning null
                // or an object without a MetaObject throws NullReferenceException.
                m_gdMio = value.InstanceGuid;
                m_nProj = value.MetaObject.ProjectHandle;
                m_Mio = value;
            }
        }

        public IDictionary<string, IGenDevIOObj> IOs
        {
            get { return m_IOs; }
        }

        public IDictionary<string, IGenDevInstRefObj> InstRefs
        {
            get { return m_InstRefs; }
        }

        public IDictionary<string, IGenDevParametersObj> Parameters
        {
            get { return m_Parameters; }
        }
    }

    public class GenDevToplevelModuleObj : GenDevModuleObj, IGenDevToplevelModuleObj
    {
        private Guid m_gdToplevelDev; // the Root device objects of the tree
        private Guid m_gdHiddenToplevelDev;

        private string m_stName;
        private string m_stHiddenName;

        public GenDevToplevelModuleObj(IGenDevModuleObj parent, IModuleInstanceObject mio, Guid topDev, Guid hiddenTopDev, string name, string hiddenName)
            : base(parent, mio, new Dictionary<string, IGenDevParametersObj>())
        {
            m_gdToplevelDev = topDev;
            m_gdHiddenToplevelDev = hiddenTopDev;
            m_stHiddenName = hiddenName;
            m_stName = name;
        }

        /// <summary>
        /// Returns the hidden-and-transient root when the flag is true and the regular root
        /// otherwise; both GUIDs come unchanged from the constructor.
        /// </summary>
        public Guid GetToplevelDevice(bool bHiddenAndTransient)
        {
            if (!bHiddenAndTransient)
                return m_gdToplevelDev;
            else
                return m_gdHiddenToplevelDev;
        }

        public string Name
        {
            get { return m_stName; }
        }
        public string HiddenName
        {
            get { return m_stHiddenName; }
        }
    }

    public class GenDevIOObj: IGenDevIOObj
    {
        private IGenDevModuleObj m_ModuleDevObj;
        private IGenDevDeviceObj m_GenDevObj;
        private ParamLoc m_ParLoc;
        private IGenDevIODecl m_Decl;


        public GenDevIOObj(IGenDevModuleObj mdo, IGenDevDeviceObj gdo, ParamLoc parloc, IGenDevIODecl decl)
        {
            m_ModuleDevObj = mdo;
            m_GenDevObj = gdo;
            m_ParLoc = parloc;
            m_Decl = decl;
        }

        public IGenDevModuleObj ModuleDeviceObj
        {
            get { return m_ModuleDevObj; }
        }

        public IGenDevDeviceObj Device
        {
            get { return m_GenDevObj; }
            set { m_GenDevObj = value; }
        }

        public ParamLoc ParamLoc
        {
            get
            {
                return m_ParLoc;
            }
            set
            {
                m_ParLoc = value;
            }
        }

        public IGenDevIODecl Decl
        {
            get { return m_Decl; }
        }
    }

    public class GenDevIODemandObj : GenDevIOObj, IGenDevIODemandObj
    {
        public GenDevIODemandObj(IGenDevModuleObj mdo, IGenDevDeviceObj gdo, ParamLoc parloc, IGenDevIODemandDecl decl)
            : base(mdo, gdo, parloc, decl)
        {
        }

        public IGenDevIODemandDecl DemandDecl
        {
            // The cast holds because the only constructor accepts an IGenDevIODemandDecl and the
            // base exposes Decl without a setter.
            get { return (IGenDevIODemandDecl)this.Decl; }
        }
    }

}
