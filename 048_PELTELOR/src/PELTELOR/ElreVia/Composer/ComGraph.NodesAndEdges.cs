/*
 * Holds the data types for a communication graph between applications. A ComNode stands for one
 * application path and carries its com address, per-Guid addresses, an address allocator, proxy
 * instances and two lists of ComEdges, one incoming and one outgoing. Each edge list is kept
 * sorted by the target's AppPath. Adding an edge whose target is already in the list merges the
 * two edges instead of adding a second one. ComEdge records flags, an NVL Guid, an RMP exchange
 * variable and the direct I/O and proxy mirror records that travel along the link.
 */
namespace PELTELOR.ElreVia.Composer
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.ApplicationComposer;
    using PELTELOR.ElreVia.LibraryManagement;
    using PELTELOR.ElreVia.PlcLogicObject;
    using PELTELOR.ElreVia.POUObject;
    using Utilities = PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.LanguageModelUtilities;
	using PELTELOR.ElreVia.ScriptEngine;
	using System.Windows.Forms.Design;
	using System.Drawing.Drawing2D;
	using System.Linq;
	using PELTELOR.ElreVia.ProjectInfoObject;
	using System.Drawing.Printing;



	#region Internal Classes

	/// <summary>
	/// Holds one proxy: its FB instance path, local com address, proxy declaration and remote
	/// module instance, all set by the constructor and only readable afterwards.
	/// </summary>
	internal class ProxyInstance
	{
		private string m_stFBInstancePath;
		private uint m_uiLocalComAddress;
		private IModuleProxyDecl2 m_proxyDecl;
		private IModuleInstance m_miRemote;

		public ProxyInstance(string stFBInstPath, uint uiLocAddr, IModuleProxyDecl2 proxyDecl, IModuleInstance miRemote)
		{
			m_stFBInstancePath = stFBInstPath;
			m_uiLocalComAddress = uiLocAddr;
			m_proxyDecl = proxyDecl;
			m_miRemote = miRemote;
		}

		public string FBInstancePath
		{
			get { return m_stFBInstancePath; }
		}

		public uint LocalComAddress
		{
			get { return m_uiLocalComAddress; }
		}

		public IModuleProxyDecl2 ProxyDecl
		{
			get { return m_proxyDecl; }
		}

		public IModuleInstance RemoteInstance
		{
			get { return m_miRemote; }
		}
	}

	/// <summary>
	/// As a struct, a ComNode's AppInfo holds default values (Guid.Empty and a null task name)
	/// until the setter is called.
	/// </summary>
	internal struct RMPAppInfo
	{
		private Guid m_gdApp;

		private string m_stRMPTaskName;
		private Guid m_gdRMPTask;
		private Guid m_gdFolderRMP;

		public RMPAppInfo(Guid gdApp, string stRMPTaskName, Guid gdRMPTask, Guid gdFolderRMP)
		{
			m_gdApp = gdApp;
			m_stRMPTaskName = stRMPTaskName;
			m_gdRMPTask = gdRMPTask;
			m_gdFolderRMP = gdFolderRMP;
		}

		public Guid AppGuid
		{
			get { return m_gdApp; }
		}

		public string RMPTaskName
		{
			get { return m_stRMPTaskName; }
		}

		public Guid RMPTaskGuid
		{
			get { return m_gdRMPTask; }
		}

		public Guid RMPFolderGuid
		{
			get { return m_gdFolderRMP; }
		}
	}

	internal class ComNode : IComNode
	{
		private string m_stAppPath;
		private ushort m_usComAddress;
		private IDictionary<Guid, uint> m_diComAddresses;
		private List<ComEdge> m_in;
		private List<ComEdge> m_out;
		private RMPAppInfo m_appInfo;
		private IComAddrAllocator m_addrAllocator;
		private IDictionary<IModuleInstance, ProxyInstance> m_diProxyInstances;

		public ComNode(string stAppPath)
		{
			m_stAppPath = stAppPath;
			// Address 0 and a null allocator stand until SetComAddress and SetAddressAllocator are
			// called.
			m_usComAddress = 0;
			m_diComAddresses = new Dictionary<Guid, uint>();
			m_in = new List<ComEdge>();
			m_out = new List<ComEdge>();
			m_addrAllocator = null;
			m_diProxyInstances = new Dictionary<IModuleInstance, ProxyInstance>();
		}

		public string AppPath
		{
			get { return m_stAppPath; }
		}

		public ushort ComAddress
		{
			get { return m_usComAddress; }
		}

		public void SetComAddress(ushort usAddr)
		{
			m_usComAddress = usAddr;
		}

		public IDictionary<Guid, uint> ComAddresses
		{
			// Each read builds a new DictRO around the current dictionary.
			get { return new DictRO<Guid, uint>(m_diComAddresses); }
		}

		public void SetComAdresses(IDictionary<Guid, uint> diComAddresses)
		{
			// Stores the caller's dictionary reference, not a copy, so the caller's later changes
			// show through ComAddresses.
			m_diComAddresses = diComAddresses;
		}

		public IList<ComEdge> Incoming
		{
			// AsReadOnly returns a view of the live list, so edges added later appear in it.
			get { return m_in.AsReadOnly(); }
		}

		public IList<ComEdge> Outgoing
		{
			get { return m_out.AsReadOnly(); }
		}

		public ComEdge FindInEdge(IComNode target)
		{
			return FindEdge(m_in, target);
		}

		public ComEdge FindOutEdge(IComNode target)
		{
			return FindEdge(m_out, target);
		}

		public void AddInEdge(ComEdge ce)
		{
			AddEdge(m_in, ce);
		}

		public void AddOutEdge(ComEdge ce)
		{
			AddEdge(m_out, ce);
		}

		public RMPAppInfo AppInfo
		{
			get { return m_appInfo; }
			set { m_appInfo = value; }
		}

		public IComAddrAllocator AddressAllocator
		{
			get { return m_addrAllocator; }
		}
		
		public void SetAddressAllocator(IComAddrAllocator allocator)
		{
			m_addrAllocator = allocator;
		}

		public IDictionary<IModuleInstance, ProxyInstance> ProxyInstances
		{
			get { return new DictRO<IModuleInstance, ProxyInstance>(m_diProxyInstances); }
			// The setter keeps the given dictionary reference itself.
			set { m_diProxyInstances = value; }
		}

		/// <summary>
		/// Builds a probe edge that holds only the target, because CmpEdge looks at nothing else.
		/// The code treats idx as the slot the probe sorts after, with -1 meaning before the first
		/// edge. An edge counts as found only when the edge at idx compares equal to the probe.
		/// </summary>
		static ComEdge FindEdge(IList<ComEdge> edges, IComNode target)
		{
			ComEdge ce = new ComEdge(ComEdge.EFlags.None, target);
			int idx = Fun.GLB(ce, CmpEdge, edges);
			if (idx == -1 || CmpEdge(ce, edges[idx]) != 0)
				return null;
			return edges[idx];
		}

		/// <summary>
		/// Inserting at idx + 1 keeps the list sorted, and a matching target is merged in place.
		/// For example, with edges to AppA and AppC, if idx comes back 0 for AppB, the new edge
		/// goes to index 1. An edge to the same path as AppC replaces AppC's entry with the merge.
		/// </summary>
		static void AddEdge(IList<ComEdge> edges, ComEdge ce)
		{
			int idx = Fun.GLB(ce, CmpEdge, edges);
			if (idx == -1 || CmpEdge(ce, edges[idx]) != 0)
				edges.Insert(idx + 1, ce);
			else
				edges[idx] = MergeEdges(edges[idx], ce);
		}

		/// <summary>
		/// Flags are ORed, so RMP (1) merged with DirectIo (2) gives 3. SenderNVL and
		/// RMPExchangeVar come only from e1, so any values set on e2 are dropped.
		/// </summary>
		static ComEdge MergeEdges(ComEdge e1, ComEdge e2)
		{
			ComEdge ce = new ComEdge(
				e1.Flags | e2.Flags, e1.Target,
				Fun.Join(e1.DirectIoInfos, e2.DirectIoInfos),
				MergeMirrors(e1.DirectProxyMirrorInfos, e2.DirectProxyMirrorInfos)
			);
			ce.SenderNVL = e1.SenderNVL;
			ce.RMPExchangeVar = e1.RMPExchangeVar;
			return ce;
		}

		/// <summary>
		/// Keeps all of m1 and adds the entries of m2 whose miRemote is not already in m1. Repeats
		/// inside m2 itself are not removed. The iterator is lazy, but the ComEdge constructor
		/// copies it into a list at once.
		/// </summary>
		static IEnumerable<DirectProxyMirrorInfo> MergeMirrors(IEnumerable<DirectProxyMirrorInfo> m1, IEnumerable<DirectProxyMirrorInfo> m2)
		{
			IList<IModuleInstance> m1Remotes = new List<IModuleInstance>(Fun.Map(delegate (DirectProxyMirrorInfo d) { return d.miRemote; }, m1));
			foreach (DirectProxyMirrorInfo dpmi in m1)
				yield return dpmi;
			foreach (DirectProxyMirrorInfo dpmi in m2)
				if (!m1Remotes.Contains(dpmi.miRemote))
					yield return dpmi;
		}

		/// <summary>
		/// Edges are ordered and matched only by their target's AppPath through GenH.StrCmpCI.
		/// Flags and payload play no part.
		/// </summary>
		static int CmpEdge(ComEdge e1, ComEdge e2)
		{
			return GenH.StrCmpCI(e1.Target.AppPath, e2.Target.AppPath);
		}

		public override string ToString()
		{
			return String.Format("Application: {0}, Address: {1}", AppPath, ComAddress);
		}
	}

	/// <summary>
	/// A new edge starts with SenderNVL at Guid.Empty and RMPExchangeVar at an empty string.
	/// </summary>
	internal class ComEdge
	{
		[Flags()]
		public enum EFlags
		{
			None = 0,
			RMP = 1 << 0,
			DirectIo = 1 << 1,
		}

		private EFlags m_flags;
		private IComNode m_target;
		private Guid m_gdSendGVL;
		private String m_stRMPExchangeVar;

		private List<DirectIoInfo> m_directIos;
		private List<DirectProxyMirrorInfo> m_directMirrors;

		public ComEdge(EFlags flags, IComNode target, IEnumerable<DirectIoInfo> directIos, IEnumerable<DirectProxyMirrorInfo> directMirrors)
		{
			m_flags = flags;
			m_target = target;
			m_gdSendGVL = Guid.Empty;
			m_stRMPExchangeVar = "";
			// Both sequences are copied into new lists, so later changes to the source collections
			// do not reach the edge.
			m_directIos = new List<DirectIoInfo>(directIos);
			m_directMirrors = new List<DirectProxyMirrorInfo>(directMirrors);
		}

		/// <summary>
		/// Gives empty lists, as used for the lookup probe in FindEdge.
		/// </summary>
		public ComEdge(EFlags flags, IComNode target) : this(flags, target, Fun.Tuple<DirectIoInfo>(), Fun.Tuple<DirectProxyMirrorInfo>()) { }

		public EFlags Flags
		{
			get { return m_flags; }
		}

		public IComNode Target
		{
			get { return m_target; }
		}

		public Guid SenderNVL
		{
			get { return m_gdSendGVL; }
			set { m_gdSendGVL = value; }
		}

		public String RMPExchangeVar
		{
			get { return m_stRMPExchangeVar; }
			set { m_stRMPExchangeVar = value; }
		}
		
		public IList<DirectProxyMirrorInfo> DirectProxyMirrorInfos
		{
			// Returns the internal list itself, unlike DirectIoInfos, so changes made through it
			// alter the edge.
			get { return m_directMirrors;  }
		}

		public IList<DirectIoInfo> DirectIoInfos
		{
			get { return m_directIos.AsReadOnly(); }
		}

		public override string ToString()
		{
			return String.Format("Target: {0}, Flags: {1}", Target, Flags);
		}
	}

	/// <summary>
	/// Links a remote module instance to a proxy declaration. MergeMirrors uses miRemote as the key
	/// for dropping repeats.
	/// </summary>
	internal class DirectProxyMirrorInfo
	{
		public IModuleInstance miRemote;
		public IModuleProxyDecl2 mdProxyDecl;
		public bool bRemote;

		public DirectProxyMirrorInfo(IModuleInstance miRemote_, IModuleProxyDecl2 mdProxyDecl_, bool bRemote_)
		{
			miRemote = miRemote_;
			mdProxyDecl = mdProxyDecl_;
			bRemote = bRemote_;
		}

		public override string ToString()
		{
			// Needs mdProxyDecl and its FBDecl to be non-null.
			return string.Format("{0} -> {1}", GenH.GetInstancePath(miRemote), mdProxyDecl.FBDecl.Name);
		}
	}

	/// <summary>
	/// Pairs an input side with an output side, each given as a module instance, an I/O mapping and
	/// an I/O declaration.
	/// </summary>
	internal class DirectIoInfo
	{
		public IModuleInstance miInput;
		public IIoMapping iomInput;
		public IModuleIoDecl2 iodInput;
		public IModuleInstance miOutput;
		public IIoMapping iomOutput;
		public IModuleIoDecl2 iodOutput;

		public DirectIoInfo(IModuleInstance miInput_, IIoMapping iomInput_, IModuleIoDecl2 iodInput_, IModuleInstance miOutput_, IIoMapping iomOutput_, IModuleIoDecl2 iodOutput_)
		{
			miInput = miInput_;
			iomInput = iomInput_;
			iodInput = iodInput_;
			miOutput = miOutput_;
			iomOutput = iomOutput_;
			iodOutput = iodOutput_;
		}

		public override string ToString()
		{
			// Formats as input <- output, each side shown as instance path and mapping DeclId.
			return string.Format("{0}:{1} <- {2}:{3}", 
				GenH.GetInstancePath(miInput), iomInput.DeclId,
				GenH.GetInstancePath(miOutput), iomOutput.DeclId);
		}
	}

	#endregion
}
