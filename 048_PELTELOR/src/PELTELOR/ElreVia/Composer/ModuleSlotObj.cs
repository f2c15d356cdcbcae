using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// A slot object contains all instances of a particular type of module instance object
	/// </summary>
	[DebuggerDisplay("Slot {SlotId} (Flags: {Flags}, #connections: {NumConnections})")]
	[TypeGuid("{1D2C0C6A-58B2-4d77-8D64-A2A7B6DEF485}")]
	[StorageVersion("3.5.0.0")]
	internal class ModuleSlotObject : HasChildOrderBaseObject, IModuleSlotObject2
	{
		// Instance data:
		[DefaultDuplication(DuplicationMethod.ValueOnly)]
		[DefaultSerialization("SlotName")]
		[StorageVersion("3.5.0.0")]
		private string m_stSlotId;

		/// <summary>
		/// Flags are not copied when a slot is duplicated, so a copy starts with its flags reset.
		/// They are stored through _Flags as a plain int.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Never)]
		private EModuleSlotObjFlags m_flags;
		[DefaultSerialization("Flags")]
		[StorageVersion("3.5.0.0")]
		private int _Flags
		{
			get { return (int)m_flags; }
			set { m_flags = (EModuleSlotObjFlags)value; }
		}
		
		/// <summary>
		/// Default Constructor</summary>
		public ModuleSlotObject()
			: base(typeof(IModuleInstanceObject), new Type[0], new Guid("{1D2C0C6A-58B2-4d77-8D64-A2A7B6DEF485}"))
		{
			m_stSlotId = "";
			m_flags = 0;
		}

		/// <summary>
		/// Constructor</summary>
		/// <param name="stSlotId">new slot id</param>
		public ModuleSlotObject(string stSlotId)
            : this()
		{
			m_stSlotId = stSlotId;
		}

		/// <summary>
		/// Retrieve the slot declaration of the module containing this slot
		/// </summary>
		public IModuleSlotDecl Declaration
		{
			get
			{
				// Requires the slot to have a module instance as its parent. The lookup goes
				// through the repository on every call, so repeated uses are not cached.
				IModuleInstanceObject mod        = OH.Resolve<IModuleInstanceObject>(OH.GetParent(this));
				IModule               moduleDecl = ModuleRepository.Singleton.Find(mod.ModulePath);

				if (moduleDecl != null) {
					return ModuleRepository.FindSlot(moduleDecl, m_stSlotId);
				} else {
					return null;
				}
			}
		}

		/// <summary>Retrieves the name of this slot</summary>
		public string SlotId
		{
			get { return m_stSlotId; }
		}

		/// <summary>
		/// Retrieves a list of the instance objects that are connected to this slot
		/// the type of the instance object can be ModuleInstanceObj or ModuleRefObj
		/// </summary>
		/// <returns>List of module instances</returns>
		public IList<IModuleConnection> Modules
		{
			// Connections whose type is neither a module instance nor a module reference are
			// returned as null entries, not left out, so the list count matches NumConnections.
			get { return ListH.Create( Fun.Map<IMetaObjectStub, IModuleConnection>(GetConnection, OH.ConnectedObjs(this)) ); }
		}
		private static IModuleConnection GetConnection(IMetaObjectStub mos)
		{
			if (OH.HasObjType<IModuleInstanceObject>(mos))
				return OH.Resolve<IModuleInstanceObject>(mos);
			if (OH.HasObjType<IModuleReferenceObject>(mos))
				return OH.Resolve<IModuleReferenceObject>(mos);
			return null;
		}

		public int NumConnections
		{
			get { return OH.NumConnections(this); }
		}

		/// <summary>
		/// Sets or returns the current settings for this slot</summary>
		public EModuleSlotObjFlags Flags
		{
			get { return m_flags; }
			set { m_flags = value; }
		}

		/// <summary>
		/// Returns false since the slot name is not editable</summary>
		public bool CanRename
		{
			get { return false; }
		}
		
		/// <summary>Returns the unique id of this instance</summary>
		public Guid InstanceGuid
		{
			get { return this.MetaObject.ObjectGuid; }
		}
		
		/// <summary>
		/// Checks if the given string is a valid IEC identifier</summary>
		/// <param name="stName">New slot name</param>
		/// <returns>true if the new name is ok</returns>
		public bool CheckName(string stName)
		{
			return CompileInfo.IsIECIdent(stName);
		}

		public void HandleRenamed()
		{
		}
		
		/// <summary>Test whether a given child object type is even theoretically acceptable</summary>
		/// <param name="childObjectType">Type to examine (must implement IObject</param>
		/// <returns>True if the object type is "allowable"</returns>
		private bool AcceptsChildType(Type childObjectType)
		{
			// Without a declaration, for example when the parent module is missing from the
			// repository, every child type is accepted.
			if (Declaration == null)
				return true;
			
			// Only multi slots allows children at all 
			if (OH.IsMultiSlot(this)) {
				Type idealChildType = null;		// The type that we prefer
				// Standalone slots own real module instances. Any other ownership accepts only
				// references to modules held elsewhere.
				if (Declaration.Ownership == ESlotOwnership.Standalone)
					idealChildType = typeof(IModuleInstanceObject);
				else
					idealChildType = typeof(IModuleReferenceObject);
				
				return idealChildType.IsAssignableFrom(childObjectType);
			} else
				return false;
		}

		/// <summary>Test method to determine if the given childtype can be children of
		/// this object at run-time.
		/// Implements IObject.AcceptsChildObject</summary>
		/// <param name="childObjectType">Type of candidate child</param>
		/// <returns>true if the child-type is acceptable</returns>
		public override bool AcceptsChildObject(Type childObjectType)
		{
			if (Declaration == null)
				return true;
			
			// A MaxConnections of zero means no limit. The count is only enforced on multi slots,
			// and single slots are rejected later in AcceptsChildType anyway.
			if ( OH.IsMultiSlot(this) && Declaration.MaxConnections != 0  &&  NumConnections >= Declaration.MaxConnections) 
				return false;
			return AcceptsChildType(childObjectType);
		}

		/// <summary>
		/// Test if given children are allowable on this object</summary>
		/// <param name="parentObject">Intended parent (can be null)</param>
		/// <param name="childObjects">Children to check</param>
		/// <returns>0 if allowed, n > 0 if child number n (1-based) is not allowable,
		/// -1 if no object is allowable</returns>
		public override int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			if (! AcceptsParentObject(parentObject))
				return -1;
			// The whole batch is compared with the limit, without counting connections the slot
			// already holds. When there are too many, the last child number is reported as the
			// offending one.
			if (OH.IsMultiSlot(this) && Declaration.MaxConnections != 0  &&  childObjects.Length > Declaration.MaxConnections) 
				return childObjects.Length;
			
			int i = 1;
			foreach (IObject candidate in childObjects) {
				if (! AcceptsChildType(candidate.GetType()))
					return i;
				i++;
			}
			return 0;
		}
	}


	/// <summary>
	/// A property storing the ordinal positions of children.
	/// 
	/// Typically used for optional modules.
	/// </summary>
	[TypeGuid("{D0D5ECF7-560B-48fe-B8C5-CDAC591812F0}")]
	[StorageVersion("3.5.0.0")]
	internal class ChildIndexProperty : GenericObject2, IObjectProperty
	{
		private const string GUID_STRING = "{D0D5ECF7-560B-48fe-B8C5-CDAC591812F0}";

		private static readonly Guid GUID = new Guid(GUID_STRING);

		[DefaultDuplication(DuplicationMethod.ValueOnly)]
		private Rational m_childIndex;

		[DefaultSerialization("ChildIndex")]
		[StorageVersion("3.5.0.0")]
		private string ChildIndex
		{
			get { return IndexToString(m_childIndex); }
			set { m_childIndex = ParseIndex(value); }
		}

		public ChildIndexProperty()
		{
			m_childIndex = null;
		}

		/// <summary>
		/// A null index is rejected here, but SetChildIndex and the default constructor still allow
		/// null, and Get and GetIndex treat null as "no index".
		/// </summary>
		public ChildIndexProperty(Rational rIndex)
		{
			if (object.ReferenceEquals(rIndex, null))
				throw new ArgumentNullException("index");

			m_childIndex = rIndex;
		}

		public Rational GetChildIndex()
		{
			return m_childIndex;
		}

		public void SetChildIndex(Rational index)
		{
			m_childIndex = index;
		}

		public static bool Has(IMetaObjectStub mos)
		{
			return Get(mos) != null;
		}

		public static Rational GetIndex(IMetaObjectStub mos)
		{
			ChildIndexProperty childIndex = Get(mos);
			return childIndex != null ? childIndex.GetChildIndex() : null;
		}

		public static ChildIndexProperty Get(IMetaObjectStub mos)
		{
			// Returns null when the object carries no child index property, which Has and GetIndex
			// rely on.
			return (ChildIndexProperty)mos.GetProperty(GUID);
		}

		public override string ToString()
		{
			return "Child index " + IndexToString(m_childIndex);
		}

		private static Rational ParseIndex(string st)
		{
			// Both empty and null text are rejected, so a stored index can never be blank.
			if (string.IsNullOrEmpty(st))
				throw new ArgumentException("ParseIndex");

			// Handle simple case - no fraction

			int pos1 = st.IndexOf(' ');
			if (pos1 == -1)
			{
				return new Rational(Int.ParseLiteral(st));
			}


			// Parse fractional part
			
			Rational r1 = new Rational(Int.ParseLiteral(st.Substring(0, pos1)));
			int pos2 = st.IndexOf('/', pos1);
			if (pos2 == -1)
			{
				// A space with no following slash is not a valid index. Only the text after the
				// space is checked for the slash.
				throw new Exception("Invalid index");
			}

			Int nominator   = Int.ParseLiteral(st.Substring(pos1 + 1, pos2 - (pos1 + 1)));
			Int denominator = Int.ParseLiteral(st.Substring(pos2 + 1));
			Rational r2 = new Rational(nominator, denominator);
			// Worked example: "2 1/3" splits at the space into the whole part 2 and the fraction
			// 1/3, and their sum gives 7/3. A negative whole part is added to, not subtracted
			// from, so "-2 1/3" yields -5/3.
			return r1 + r2;
		}

		/// <summary>
		/// Writes the same "whole numerator/denominator" form that ParseIndex reads, so saved
		/// indices round-trip. A null index is dereferenced here, so serializing a property created
		/// by the default constructor before any index is set fails.
		/// </summary>
		private static string IndexToString(Rational index)
		{
			// Build result in a format that is both compact and readable

			Rational rIntPart = APrec.Floor(index);
			// Floor keeps the fraction non-negative, so -5/3 gives the whole part -2 and the
			// fraction 1/3, written as "-2 1/3". ParseIndex reads this back as -5/3, which would
			// not hold with truncation. Only the numerator of the whole part is printed, which
			// assumes Floor returns a value with denominator 1.
			Rational rFracPart = index - rIntPart;

			StringBuilder sb = new StringBuilder();
			sb.Append(rIntPart.Numerator.ToString());
			if (rFracPart != 0)
			{
				sb.AppendFormat(" {0}/{1}", rFracPart.Numerator, rFracPart.Denumerator);
			}

			return sb.ToString();
		}
	}


	[TypeGuid("{4C0128E7-9CE6-4846-8ABB-36A2BE3676AF}")]
	public sealed class CmdToggleChildIndexVisibility : IToggleCommand
	{
		/// <summary>
		/// Process-wide, shared by all trees and not persisted. Every run starts with indices
		/// hidden.
		/// </summary>
		private static bool s_bChildIndicesVisible;

		public static bool ChildIndicesVisible
		{
			get { return s_bChildIndicesVisible; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			// Only shown outside context menus, and only when command visibility is enabled.
			return (!bContextMenu) && CommandVisibility.CommandsVisible;
		}

		public bool Enabled
		{
			get { return true; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			// Check for interactive mode

			if (SystemInstances.Engine.Frame == null)
			{
				// Toggling needs the UI frame, because the tree must be refilled to show the
				// change. In non-interactive batch runs this throws instead.
				throw new BatchInteractiveException(BatchCommand);
			}

			// Toggle visibility

			s_bChildIndicesVisible = !s_bChildIndicesVisible;

			// Refill module tree in order to show changes

			ModuleTreeFactory.Refill();
		}

		public bool RadioCheck
		{
			get { return false; }
		}

		public bool Checked
		{
			get { return ChildIndicesVisible; }
		}

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return MTreeCommandCategory.TheGuid; }
		}

		public string Name
		{
			get { return "Toggle child index visibility (DEBUG)"; }
		}

		public string Description
		{
			get { return Name; }
		}

		public string ToolTipText
		{
			get { return ""; }
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return null; }
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return null; }
		}

		public string[] BatchCommand
		{
			get { return new string[0]; }
		}
	}
}
