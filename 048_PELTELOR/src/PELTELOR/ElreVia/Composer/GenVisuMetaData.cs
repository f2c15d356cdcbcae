/*
 * Holds serializable visu metadata as a tree: GenVisuMetaData keeps one GenVisuAppMetaData per
 * application, each with page entries and a top-level tab layout, and each page entry lists
 * EmbVisuId records that tie an embedded visu link to a frame. Attributes name each field's stored
 * key and how duplication copies it, cloning lists and nested objects and taking value fields by
 * reference. Lists live as generic lists and are exposed to serialization through private
 * ArrayList properties. Parameterless constructors leave placeholder values; the argument
 * constructors check their input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

namespace PELTELOR.ElreVia.Composer
{
	[StorageVersion("3.5.0.0")]
	[TypeGuid("{D32C9D23-8F3C-45bd-A4DD-527D409722BF}")]
	class GenVisuMetaData : GenericObject2, IGenericObject
	{
		private List<GenVisuAppMetaData> m_apps;

		/// <summary>
		/// The getter returns a new ArrayList over the current list; the setter rebuilds the
		/// generic list by casting every stored element to GenVisuAppMetaData.
		/// </summary>
		[DefaultSerialization("Applications")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		private ArrayList _AppMetaData
		{
			get {return new ArrayList(m_apps);}
			set {m_apps = ListH.Create(Fun.Cast<GenVisuAppMetaData>(value));}
		}

		/// <summary>
		/// Leaves m_apps null; ApplicationsMetaData needs it set by the other constructor or the
		/// serialized setter before it is read.
		/// </summary>
		public GenVisuMetaData()
		{
			m_apps = null;
		}

		public GenVisuMetaData(IEnumerable<GenVisuAppMetaData> apps)
		{
			if(apps == null)
				throw new ArgumentNullException("GenVisuMetaData");

			m_apps = ListH.Create(apps);
		}

		public IList<GenVisuAppMetaData> ApplicationsMetaData
		{
			// Callers get a read-only wrapper, so they cannot add or remove applications.
			get { return m_apps.AsReadOnly(); }
		}
	}

	[StorageVersion("3.5.0.0")]
	[TypeGuid("{88BE4836-1434-4bbf-B341-2DA9BF03ECC5}")]
	class GenVisuAppMetaData : GenericObject2, IGenericObject
	{
		[DefaultSerialization("AppGuid")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private Guid m_gdApp;

		private List<GenVisuPageMetaData> m_pages;
		
		[DefaultSerialization("Pages")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		[StorageVersion("3.5.0.0")]
		private ArrayList _Pages
		{
			get {return new ArrayList(m_pages);}
			set {m_pages = ListH.Create(Fun.Cast<GenVisuPageMetaData>(value));}
		}

		[DefaultSerialization("Toplevel")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		[StorageVersion("3.5.2.0")]
		private GenToplevelVisuMetaData m_toplevel;
		
		public GenVisuAppMetaData()
		{
			m_gdApp = Guid.Empty;
			m_pages = null;
			m_toplevel = null;
		}

		public GenVisuAppMetaData(Guid gdApp, IEnumerable<GenVisuPageMetaData> pages,
			GenToplevelVisuMetaData top)
		{
			// All three are required; an empty application Guid is rejected along with the null
			// checks, all as ArgumentNullException.
			if(pages == null || gdApp == Guid.Empty || top == null)
				throw new ArgumentNullException("GenVisuAppMetaData");

			m_gdApp = gdApp;
			m_pages = ListH.Create(pages);
			m_toplevel = top;
		}

		public Guid ApplicationGuid
		{
			get{return m_gdApp;}
		}

		public IList<GenVisuPageMetaData> PagesMetaData
		{
			get{return m_pages.AsReadOnly();}
		}

		public GenToplevelVisuMetaData ToplevelMetaData
		{
			get{return m_toplevel;}
		}
	}

	[StorageVersion("3.5.2.0")]
	[TypeGuid("{543DDA89-7909-462A-8B7C-87BA5269CCD8}")]
	class GenToplevelVisuMetaData : GenericObject2, IGenericObject
	{
		/// <summary>
		/// Tab names for the top-level layout; ToplevelTabs returns this list itself, not a
		/// read-only wrapper.
		/// </summary>
		[DefaultSerialization("ToplevelTabs")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		[StorageVersion("3.5.2.0")]
		private List<string> m_toplevelTabs;

		[StorageVersion("3.5.2.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerialization("DistTabs")]
		private int m_iDist;

		[StorageVersion("3.5.2.0")]
		[DefaultSerialization("CommonWidthTabs")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private int m_iCommonWidth;
		
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.5.2.0")]
		[DefaultSerialization("XStart")]
		private int m_iXStart;
		
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.5.2.0")]
		[DefaultSerialization("HorizontalTabs")]
		private bool m_bHorizontal;


		/// <summary>
		/// Horizontal tabs are the default; the numeric layout values start at zero.
		/// </summary>
		public GenToplevelVisuMetaData()
		{
			m_toplevelTabs = null;
			m_iDist = 0;
			m_iCommonWidth = 0;
			m_iXStart = 0;
			m_bHorizontal = true;
		}

		/// <summary>
		/// Takes the layout values without checking them.
		/// </summary>
		public GenToplevelVisuMetaData(IEnumerable<string> toplevelTabs, 
			int iDist, int iCommonWidth, int iXStart, bool bHorizontal)
		{
			m_toplevelTabs = ListH.Create(toplevelTabs);
			m_iCommonWidth = iCommonWidth;
			m_iDist = iDist;
			m_iXStart = iXStart;
			m_bHorizontal = bHorizontal;
		}

		public IList<string> ToplevelTabs
		{
			get {return m_toplevelTabs;}
		}

		public bool HorizontalTabs
		{
			get { return m_bHorizontal; }
		}

		public int DistTabs
		{
			get{return m_iDist;}
		}

		public int CommonWidthTabs
		{
			get{return m_iCommonWidth;}
		}

		public int XStart
		{
			get { return m_iXStart; }
		}
	}


	[StorageVersion("3.5.0.0")]
	[DebuggerDisplay("Visu: {m_stVisuName} Instance: {m_gdModuleInstance}")]
	[TypeGuid("{87591318-F4E5-41b9-99CF-9491CFB87793}")]
	class GenVisuPageMetaData : GenericObject2, IGenericObject
	{
		[DefaultSerialization("ModuleInstanceGuid")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private Guid m_gdModuleInstance;

		[DefaultSerialization("VisuName")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		private string m_stVisuName;

		[DefaultSerialization("PageFrameId")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private int m_iPageFrameId;

		private List<EmbVisuId> m_embeddedFrameIds;
		

		[DefaultSerialization("EmbFrameIds")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		private ArrayList _EmbeddedFrameIds
		{
			get { return new ArrayList(m_embeddedFrameIds); }
			set { m_embeddedFrameIds = ListH.Create(Fun.Cast<EmbVisuId>(value)); }
		}

		public GenVisuPageMetaData()
		{
			m_gdModuleInstance = Guid.Empty;
			m_stVisuName = null;
			// -1 marks a page entry with no frame id assigned.
			m_iPageFrameId = -1;
			m_embeddedFrameIds = null;
		}

		public GenVisuPageMetaData(Guid gdModuleInstance,
			string stVisuName, int iPageFrameId, IEnumerable<EmbVisuId> embeddedFrameIds)
		{
			// Null arguments raise ArgumentNullException; an empty name, an empty instance Guid or
			// duplicate embedded entries raise ArgumentException. The page frame id is not
			// checked.
			if(embeddedFrameIds == null || stVisuName == null)
				throw new ArgumentNullException("GenVisuPageMetaData");

			if(! AreValid(embeddedFrameIds)
				|| (stVisuName == "")
				|| (gdModuleInstance == Guid.Empty))
			{
				throw new ArgumentException("GenVisuPageMetaData");
			}

			m_gdModuleInstance = gdModuleInstance;
			m_stVisuName = stVisuName;
			m_iPageFrameId = iPageFrameId;
			m_embeddedFrameIds = ListH.Create(embeddedFrameIds);
		}

		public Guid ModuleInstanceGuid
		{
			get { return m_gdModuleInstance; }
		}

		public string VisuName
		{
			get { return m_stVisuName; }
		}

		public int PageFrameId
		{
			get { return m_iPageFrameId; }
		}

		public IList<EmbVisuId> EmbeddedFrameIds
		{
			get { return m_embeddedFrameIds.AsReadOnly(); }
		}

		/// <summary>
		/// Embedded entries are valid when no two share a frame id and no two share the same source
		/// instance and link id pair.
		/// </summary>
		private static bool AreValid(IEnumerable<EmbVisuId> embeddedFrameIds)
		{
			return ! ContainsDuplicates(CmpFrameIds, embeddedFrameIds)
				&& ! ContainsDuplicates(CmpLinks, embeddedFrameIds);
		}

		/// <summary>
		/// Sorts with the given comparison and returns true when any two neighbours compare equal;
		/// sorting puts equal items side by side, so one pass is enough. Frame ids 3, 1, 3 sort to
		/// 1, 3, 3 and the first step compares 3 with 3, returning true. Zero or one element never
		/// yields a duplicate.
		/// </summary>
		private static bool ContainsDuplicates<T>(Comparison<T> cmp, IEnumerable<T> e)
		{
			IList<T> sorted = Fun.Sorted(cmp, e);
			for(int n = sorted.Count - 1; n > 0; n--)
				if(cmp(sorted[n], sorted[n - 1]) == 0)
					return true;

			return false;
		}

		private static int CmpFrameIds(EmbVisuId evi1, EmbVisuId evi2)
		{
			return Comparer<int>.Default.Compare(evi1.FrameId, evi2.FrameId);
		}

		private static int CmpLinks(EmbVisuId evi1, EmbVisuId evi2)
		{
			// Orders by source instance Guid, then by link id, so (A, 5) and (A, 5) are duplicates
			// while (A, 5) and (B, 5) are not.
			int iRes = Comparer<Guid>.Default.Compare(evi1.SrcModuleInstanceGuid, evi2.SrcModuleInstanceGuid);
			return (iRes != 0) 
				? iRes
				: Comparer<uint>.Default.Compare(evi1.LinkId, evi2.LinkId);
		}
	}

	[DebuggerDisplay("Instance: {SrcModuleInstanceGuid} LinkId: {LinkId} FrameId: {FrameId}")]
	[TypeGuid("{91949B21-4A98-45cc-9580-135DF75FBDF7}")]
	[StorageVersion("3.5.0.0")]
	class EmbVisuId : GenericObject2, IGenericObject
	{
		[DefaultSerialization("SrcModuleInstanceGuid")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private Guid m_gdModuleInstance;

		[DefaultSerialization("LinkId")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private uint m_uiLinkId;

		[DefaultSerialization("FrameId")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private int m_iFrameId;

		/// <summary>
		/// An empty Guid and a -1 frame id mark an unset record.
		/// </summary>
		public EmbVisuId()
		{
			m_gdModuleInstance = Guid.Empty;
			m_uiLinkId = 0;
			m_iFrameId = -1;
		}

		/// <summary>
		/// No checks here; GenVisuPageMetaData checks for duplicates across a whole set.
		/// </summary>
		public EmbVisuId(Guid gdSrcModuleInstance, uint uiLinkId, int iFrameId)
		{
			m_gdModuleInstance = gdSrcModuleInstance;
			m_uiLinkId = uiLinkId;
			m_iFrameId = iFrameId;
		}

		public Guid SrcModuleInstanceGuid
		{
			get { return m_gdModuleInstance;}
		}

		public uint LinkId
		{
			get { return m_uiLinkId; }
		}

		public int FrameId
		{
			get { return m_iFrameId; }
		}
	}
}
