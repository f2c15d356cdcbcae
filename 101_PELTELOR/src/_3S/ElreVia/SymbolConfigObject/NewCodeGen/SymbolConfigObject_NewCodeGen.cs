/*
 * Builds the export-side wrappers for the symbol configuration: one object per exported top-level
 * variable, property or executable, and one per member of an exported user-defined type. Each
 * wrapper's constructor records the source variable, its parent signature, its index and its
 * effective access, asks the model for the bit offset, and registers the variable's type. The
 * top-level variants also work out their namespace path and an IEC direct-address string. The
 * type-member variants work out their slot in the component table and their compiler offset.
 * Visitors dispatch on the concrete class, and CheckTypeRecursively walks the member types against
 * a shared set of types already in use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    using Trace = System.Diagnostics.Trace; // PELTELOR.ElreVia.Trace is a namespace here
	/// <summary>
	/// Shared base of both member families. TVariable is the family's own base class, the property
	/// and executable classes must derive from it, and TParent is the matching signature type. This
	/// lets Parent and the other fields carry family-specific types without casts.
	/// </summary>
	internal abstract class AbstractExportMember<
		TVariable,
		TPropertyVariable, 
		// If TExecutableMember is nothing else but TVariable, you need to jump
		// through lots of hoops to make that (legal) case work 
		TExecutableMember, 
		TParent> : ExportElement
		where TVariable : AbstractExportMember<TVariable, TPropertyVariable, TExecutableMember, TParent>
		where TPropertyVariable : TVariable
		where TExecutableMember : TVariable
		where TParent : AbstractExportSignature<TVariable, TPropertyVariable, TExecutableMember, TParent>
	{
		/// <summary>
		/// Source variable of the member. The call-member constructor never sets it, so it stays
		/// null for property getters, setters and executables.
		/// </summary>
		internal readonly IVariable4 Variable;
		
		/// <summary>
		/// Owning signature. For type members, AbstractExportedTypeMember sets a separate, more
		/// narrowly typed Parent alongside this one.
		/// </summary>
		internal readonly TParent Parent;
		
		/// <summary>
		/// Position within the parent's list. IndexInComponentTable adds offsets to it for
		/// properties and executables.
		/// </summary>
		internal readonly int IndexInParent;
		
		/// <summary>
		/// Exported type of the member. For dereferenced parameters it is the pointer's or
		/// reference's target type, and for call members it is the call signature itself.
		/// </summary>
		internal readonly ExportedTypesSignature ExportedTypesSignature;
		
		/// <summary>
		/// Access level after evaluation. SymbolAccess.None makes the member unusable as a call
		/// parameter (see IsSuitableAsCallParameter).
		/// </summary>
		internal readonly SymbolAccess EffectiveAccess;

		/// <summary>
		/// Bit position taken from the model. It is only guaranteed non-null for Bit-class types,
		/// and it is copied unchanged into dereferenced members.
		/// </summary>
		internal byte? BitOffset { get; private set; }
		
		/// <summary>
		/// Instance base name is "V_" + parent name + "__" + variable name, so parent "PLC_PRG" and
		/// variable "x" give "V_PLC_PRG__x".
		/// </summary>
		internal AbstractExportMember(TParent parent,
									  IVariable4 variable,
									  ISignature contextSignature,
		                              int index,
		                              SymbolAccess effectiveAccess, 
		                              CommentAndAttributeInfo commentAndAttributeInfo,
		                              bool byteAddressed = false) :
			base(parent.Model, 
			     variable.OrgName, 
			     commentAndAttributeInfo, 
			     string.Concat("V_", parent.Name, "__", variable.OrgName))
		{
			Trace.Assert(variable != null);
			
			this.Variable = variable;
			this.Parent = parent;
			this.IndexInParent = index;
			this.EffectiveAccess = effectiveAccess;

			// The bit offset must be known before type registration, because EnsureTypesPresent
			// takes it as an argument.
			this.BitOffset = this.Model.GetBitOffset(variable, contextSignature);
			// A Bit-class variable with no bit offset could not be addressed, so this case is
			// asserted.
			if(variable.Type.Class == TypeClass.Bit) {
				Trace.Assert(this.BitOffset != null);
			}
			
			// Byte-addressed members register their array types through a separate model path that
			// does not take the bit offset.
			if(byteAddressed) {
				this.ExportedTypesSignature = this.Model.EnsureByteAddressedArrayTypesPresent(variable, contextSignature);
			} else {
				this.ExportedTypesSignature = this.Model.EnsureTypesPresent(variable, contextSignature, this.BitOffset);
			}
		}
		
		/// <summary>
		/// Null-conditional, because call members have no Variable. The shadow-variable subclasses
		/// override this property.
		/// </summary>
		internal virtual IDataLocation DataLocation {
			get {
				return this.Variable?.DataLocation;
			}
		}
		
		internal virtual IDirectVariable Address {
			get {
				return this.Variable?.Address;
			}
		}

		#region Non-IEC58131-3-Constructors
		/// <summary>
		/// Create exported member for derefenced pointer destination.
		/// </summary>
		public AbstractExportMember(TParent parent, AbstractExportedTypeMember originalMember, ExportedTypesSignature dereferencedType) :
			base(parent.Model,
			     originalMember.Variable.OrgName,
			     originalMember.CommentsAndAttributes,
			     string.Concat(originalMember.InstanceBaseName, "__Deref"))
		{
			// Reuses the original member's variable, index, access and bit offset, and swaps only
			// the exported type for the dereferenced one. The instance base name gets "__Deref"
			// appended so it stays distinct from the original's.
			Trace.Assert(parent != null && originalMember != null && dereferencedType != null);
			
			this.Variable = originalMember.Variable;
			this.Parent = parent;
			this.IndexInParent = originalMember.IndexInParent;
			this.EffectiveAccess = originalMember.EffectiveAccess;

			this.BitOffset = originalMember.BitOffset;
			this.ExportedTypesSignature = dereferencedType;
		}
		
		/// <summary>
		/// Create exported member for call member (property getters, setters and executables)
		/// </summary>
		public AbstractExportMember(TParent parent,
									ExportedExecutableSignature callSig,
		                            int index,
		                            SymbolAccess effectiveAccess,
		                            string name) :
			base(parent.Model, 
			     name, 
			     callSig.CommentsAndAttributes, 
			     callSig.InstanceBaseName + (string)SuffixType.CallMember)
		{
			// Variable, BitOffset and DataLocation stay unset here, so code that reads them must
			// allow for null on call members.
			Trace.Assert(parent != null && callSig != null);
			this.EffectiveAccess = effectiveAccess;
			this.Parent = parent;
			this.IndexInParent = index;
			this.ExportedTypesSignature = callSig;
		}
		#endregion
		
		/// <summary>
		/// In some cases (e.g. PropertyFixForSp10) the "data location" variable has to be a different one than itself. That's what this method is for.
		/// Do not search shadow variables in parent.Signature.BaseSignature, as it is done incorrectly (using shadow var of base's property)
		/// until compiler bug #0003349 is fixed (fix was released with 3.5.10.20 SP10)
		/// </summary>
		protected IVariable4 GetShadowVariable(ISignature6 parentSig, IVariable4 variable)
		{
			// Walks from the parent up through each base signature, looking for a member named
			// "__Watch_<signature>_<variable>". For signature "FB_A" and variable "Prop", that is
			// "__Watch_FB_A_Prop". The first match wins.
			ISignature sig = parentSig;
			while(sig != null)
			{
				string shadowNameInParent = string.Format("__Watch_{0}_{1}", sig.OrgName, variable.OrgName);
				IVariable4 variableInParent = (IVariable4)sig[shadowNameInParent];
				if(variableInParent != null) return variableInParent;
				// For compiler versions at least GE_V35_10_0 but below GE_V35_10_20, only the
				// parent signature itself is searched, never its bases.
				if(CompilerVersions.GE_V35_10_0 && !CompilerVersions.GE_V35_10_20) break;
				sig = this.Model.GetBaseSignature(sig);
			}
			
			// Reached only when no shadow variable is found. The error is recorded in the model
			// and then thrown, so the member's constructor fails.
			string message = string.Format("Could not find shadow variable for property {0}.{1}!", parentSig.OrgName, variable.OrgName);
			// A non-null sig here means the loop ended by the version break rather than by running
			// out of base signatures, so the message names the compiler version that resolves
			// this.
			if(sig != null && CompilerVersions.GE_V35_10_0 && !CompilerVersions.GE_V35_10_20)
				message += string.Format("The known causes for this problem were fixed in compiler version '{0}' or newer.", ((ICompilerVersionManager5)APEnvironment.CompilerVersionMgr).MapFromInternalToOEMText(new Version(3, 5, 10, 20)) ?? "3.5.10.20");
			
			Model.AddMessage(message, parentSig, variable, Severity.Error);
			throw new SymbolConfigException(message, Severity.Error);
		}
	}
	
	/// <summary>
	/// Top-level exported variable, the family that lives directly under a program or global
	/// signature. It adds a namespace path, namespace-tree flags, a tree node and a direct-address
	/// string.
	/// </summary>
	internal abstract class AbstractExportedVariable : AbstractExportMember<AbstractExportedVariable, ExportedCallPropertyVariable, ExportedExecutableVariable, AbstractTopLevelSignature>
	{
#pragma warning disable 414
		internal readonly string[] ModifiedNameSpace;
#pragma warning restore 414
		/// <summary>
		/// Namespace path the node is placed under. See CalculateEffectiveNameSpace for how it is
		/// chosen.
		/// </summary>
		internal readonly string[] EffectiveNameSpace;
		/// <summary>
		/// True when either the variable's own namespace attribute or the parent's modified
		/// namespace determined EffectiveNameSpace.
		/// </summary>
		internal readonly bool HasModifiedNameSpace;
		
		/// <summary>
		/// Text form such as "%IW2.4", or null when the variable has no direct address or is a call
		/// member.
		/// </summary>
		internal readonly string DirectAddress;
		
		public abstract void Visit(IExportedTopLevelVariableVisitor visitor);
		
		internal NameSpaceLeafNode NameSpaceNode { get; private set; }
		
		internal NamespaceNodeFlags NamespaceNodeFlags { get; set; }
		
		/// <summary>
		/// Comments and attributes come from CreateForNamespaceTreeIf. ModifiedNameSpace must be
		/// set before CalculateEffectiveNameSpace runs, which is why the steps are in this order.
		/// </summary>
		internal AbstractExportedVariable(AbstractTopLevelSignature parent,
		                                  IVariable4 variable,
		                                  int index,
		                                  SymbolAccess effectiveAccess,
		                                  bool byteAddressed = false,
		                                  bool bHidden = false) :
			base(parent,
			     variable,
			     parent.Signature,
			     index,
			     effectiveAccess,
			     CommentAndAttributeInfo.CreateForNamespaceTreeIf(parent.Model, variable, false),
			     byteAddressed)
		{
			if(bHidden) this.NamespaceNodeFlags |= NamespaceNodeFlags.NodeFlagHidden;
			
			// An attribute value of "" means the empty-node namespace, and null means the
			// attribute is absent, so ModifiedNameSpace stays null. Any other value is split on
			// dots and checked, so "A.B" becomes ["A", "B"].
			string namespaceValue = variable.GetAttributeValue("namespace");
			if(namespaceValue == "") {
				this.ModifiedNameSpace = AbstractTopLevelSignature.EMPTY_NODE_NAMESPACE;
			} else if(namespaceValue != null) {
				this.ModifiedNameSpace = namespaceValue.Split('.');
				VerifyNameSpaceComponents(ModifiedNameSpace, parent.Signature, variable);
			}
			
			EffectiveNameSpace = CalculateEffectiveNameSpace(out HasModifiedNameSpace);
			DirectAddress = CalculateDirectAddress();
		}
		
		#region methods for constructors for executables
		
		/// <summary>
		/// Same namespace logic as the variable constructor, except that the namespace attribute is
		/// read from the executable's signature and VerifyNameSpaceComponents gets no variable.
		/// </summary>
		public AbstractExportedVariable(TopLevelSignature parent,
		                                ExportedExecutableSignature callSig,
		                                int index,
		                                SymbolAccess effectiveAccess,
		                                string name) : base(parent, callSig, index, effectiveAccess, name)
		{
			string namespaceValue = callSig.Signature.GetAttributeValue("namespace");
			if(namespaceValue == "") {
				this.ModifiedNameSpace = AbstractTopLevelSignature.EMPTY_NODE_NAMESPACE;
			} else if(namespaceValue != null) {
				this.ModifiedNameSpace = namespaceValue.Split('.');
				VerifyNameSpaceComponents(ModifiedNameSpace, parent.Signature);
			}
			
			EffectiveNameSpace = CalculateEffectiveNameSpace(out HasModifiedNameSpace);
			DirectAddress = CalculateDirectAddress();
		}
		
		#endregion
		
		/// <summary>
		/// Builds a prefix from the location (I, Q or M), a size letter from the compiled type
		/// class, and the address components joined by dots. For example, Input with Word and
		/// components [2, 4] gives "%IW2.4", and a Memory Bool at [0, 3] gives "%MX0.3".
		/// </summary>
		private string CalculateDirectAddress()
		{
			// Call members and variables without an address return null, which HasDirectAddress
			// reports as false.
			if(Variable == null) return null;
			IDirectVariable directVariable = Variable.Address;
			if(Variable.Address == null) return null;
			
			StringBuilder result = new StringBuilder();
			
			switch(Variable.Address.Location)
			{
				case DirectVariableLocation.Input: result.Append("%I"); break;
				case DirectVariableLocation.Output: result.Append("%Q"); break;
				case DirectVariableLocation.Memory: result.Append("%M"); break;
			}
			
			switch(Variable.CompiledType.Class)
			{
				case TypeClass.Bit:
				case TypeClass.Bool:
					result.Append("X");
					break;
				case TypeClass.Byte:
					result.Append("B");
					break;
				case TypeClass.Int:
				case TypeClass.UInt:
				case TypeClass.Word:
					result.Append("W");
					break;
				case TypeClass.DInt:
				case TypeClass.UDInt:
				case TypeClass.DWord:
					result.Append("D");
					break;
				// Type classes not listed above get the byte size letter "B".
				default: 
					result.Append("B");
					break;
			}
			
			for(int i = 0; i < directVariable.Components.Length; ++i)
			{
				int component = directVariable.Components[i];
				if(i > 0) result.Append('.');
				
				result.Append(component.ToString(CultureInfo.InvariantCulture));
			}

			return result.ToString();
		}

		internal bool HasDirectAddress
		{
			get { return !(string.IsNullOrEmpty(this.DirectAddress)); }
		}
		
		/// <summary>
		/// Order of precedence: the variable's own namespace, then the parent's modified namespace,
		/// then the parent's default namespace. Except under an interface parent, the parent's name
		/// is appended, so default ["App"] under "PLC_PRG" gives ["App", "PLC_PRG"].
		/// </summary>
		private string[] CalculateEffectiveNameSpace(out bool hasModifiedNameSpace)
		{
			if(ModifiedNameSpace != null) {
				hasModifiedNameSpace = true;
				return ModifiedNameSpace;
			}
			
			if(Parent.ModifiedNamespace != null)
			{
				hasModifiedNameSpace = true;
				
				// Members of an interface take the parent's modified namespace as is, without the
				// parent's name.
				if(Parent.Signature.POUType == Operator.Interface)
					return Parent.ModifiedNamespace;
				
				// An empty-node namespace on the parent collapses to just the parent's name.
				if(AbstractTopLevelSignature.IsEmptyNodeNamespace(Parent.ModifiedNamespace))
					return new string[] { Parent.Name };
				
				List<string> list = new List<string>(Parent.ModifiedNamespace.Length + 1);
				list.AddRange(Parent.ModifiedNamespace);
				list.Add(Parent.Name);
				return list.ToArray();
			}
			else
			{
				// Only this fallback path leaves the modified flag false.
				hasModifiedNameSpace = false;
				
				List<string> list = new List<string>(Parent.DefaultNamespace.Length + 1);
				list.AddRange(Parent.DefaultNamespace);
				list.Add(Parent.Name);
				return list.ToArray();
			}
		}
		
		/// <summary>
		/// A variable's tree node may be registered only once, and it must be non-null. Both rules
		/// are asserted.
		/// </summary>
		internal virtual void RegisterVariableNode(NameSpaceLeafNode node)
		{
			Trace.Assert(NameSpaceNode == null);
			Trace.Assert(node != null);
			NameSpaceNode = node;
		}

		internal bool SystemNameSpaceForced
		{
			get { return this.Parent.SystemNameSpaceForced; }
		}
		
		internal void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes)
		{
			this.ExportedTypesSignature.CheckTypeRecursively(usedTypes);
		}

		/// <summary>
		/// The parent supplies the verified instance prefix, and the variable's own name is
		/// appended to it.
		/// </summary>
		public virtual string GetFullyQualifiedVariableIdentifier()
		{
			return Parent.GetVerifiedFullQualifiedInstanceIdentifiers(Variable) + Variable.OrgName;
		}
	}
	
	internal class ExportedVariable : AbstractExportedVariable
	{
		internal ExportedVariable(AbstractTopLevelSignature parent,
		                          IVariable4 variable,
		                          int index,
		                          SymbolAccess effectiveAccess,
		                          bool byteAddressed,
		                          bool bHidden) : base(parent, variable, index, effectiveAccess, byteAddressed, bHidden)
		{
			// Flags accumulate with OR, so a hidden flag set by the base constructor is kept.
			this.NamespaceNodeFlags |= NamespaceNodeFlags.ExportedVariable;
		}
		
		public override void Visit(IExportedTopLevelVariableVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
	
	internal class ExportedStaticVariable : AbstractExportedVariable
	{
		internal ExportedStaticVariable(AbstractTopLevelSignature parent,
		                                IVariable4 variable,
		                                int index,
		                                SymbolAccess effectiveAccess) :
			base(parent, variable, index, effectiveAccess, false, false)
		{
			this.NamespaceNodeFlags |= NamespaceNodeFlags.ExportedStaticVariable;
		}
		
		public override void Visit(IExportedTopLevelVariableVisitor visitor)
		{
			visitor.Visit(this);
		}
	}

	/// <summary>
	/// Property exported through call members. Its prefix method returns the instance identifiers
	/// without the variable name, so callers can add accessor-specific text.
	/// </summary>
	internal class ExportedCallPropertyVariable : AbstractExportedVariable
	{
		internal ExportedCallPropertyVariable(AbstractTopLevelSignature parent,
		                                      IVariable4 variable,
		                                      int index,
		                                      SymbolAccess effectiveAccess) :
			base(parent, variable, index, effectiveAccess)
		{
			this.NamespaceNodeFlags |= NamespaceNodeFlags.ExportedPropertyVariable;
		}

		public override void Visit(IExportedTopLevelVariableVisitor visitor)
		{
			visitor.Visit(this);
		}

		public virtual string GetFullyQualifiedVariablePrefix()
		{
			return Parent.GetVerifiedFullQualifiedInstanceIdentifiers(Variable);
		}
	}

	internal class ExportedVariablePropertyVariable : AbstractExportedVariable
	{
		/// <summary>
		/// Companion "__Watch_" variable found by GetShadowVariable. When the model's
		/// PropertyFixForSp10 flag is set, the identifier, data location and address all come from
		/// it.
		/// </summary>
		internal readonly IVariable4 ShadowVariable;

		internal ExportedVariablePropertyVariable(AbstractTopLevelSignature parent,
		                                          IVariable4 variable,
		                                          int index,
		                                          SymbolAccess effectiveAccess,
		                                          bool byteAddressed,
		                                          bool bHidden) : base(parent, variable, index, effectiveAccess, byteAddressed, bHidden)
		{
			this.NamespaceNodeFlags |= NamespaceNodeFlags.ExportedPropertyVariable;
			// Resolved during construction, so a missing shadow variable makes building this
			// object throw a SymbolConfigException.
			this.ShadowVariable = GetShadowVariable(parent.Signature, variable);
		}
		
		public override void Visit(IExportedTopLevelVariableVisitor visitor)
		{
			visitor.Visit(this);
		}
		
		/// <summary>
		/// The instance prefix is recomputed for the shadow variable as well as its name, because
		/// the shadow variable may sit in a base signature.
		/// </summary>
		public override string GetFullyQualifiedVariableIdentifier()
		{
			return this.Model.PropertyFixForSp10
				? Parent.GetVerifiedFullQualifiedInstanceIdentifiers(ShadowVariable) + ShadowVariable.OrgName
				: base.GetFullyQualifiedVariableIdentifier();
		}
		
		internal override IDataLocation DataLocation {
			get {
				return
					this.Model.PropertyFixForSp10
					? ShadowVariable.DataLocation
					: base.DataLocation;
			}
		}
		
		internal override IDirectVariable Address {
			get {
				return
					this.Model.PropertyFixForSp10
					? ShadowVariable.Address
					: base.Address;
			}
		}
	}

	/// <summary>
	/// Executable exported at top level. It always has SymbolAccess.Execute, and its identity comes
	/// from the executable's signature because Variable is null.
	/// </summary>
	internal class ExportedExecutableVariable : AbstractExportedVariable
	{
		internal readonly ExportedExecutableSignature ExecutableSignature;
		
		public ExportedExecutableVariable(TopLevelSignature parent,
		                                  ExportedExecutableSignature callSig,
		                                  int index,
		                                  string name) : base(parent, callSig, index, SymbolAccess.Execute, name)
		{
			this.ExecutableSignature = callSig;
		}
		
		public override void Visit(IExportedTopLevelVariableVisitor visitor)
		{
			visitor.Visit(this);
		}
		
		/// <summary>
		/// Uses the executable signature both for the verified prefix and for the trailing name.
		/// </summary>
		public override string GetFullyQualifiedVariableIdentifier()
		{
			return Parent.GetVerifiedFullQualifiedInstanceIdentifiers(ExecutableSignature.Signature) + ExecutableSignature.Signature.OrgName;
		}
		
		internal override void RegisterVariableNode(NameSpaceLeafNode node)
		{
			base.RegisterVariableNode(node);
			// Marks the containing namespace node so that tree consumers know it holds executable
			// children.
			node.ParentNode.NamespaceNodeFlagsValue |= NamespaceNodeFlags.NodeHasExecutableChildren;
		}
	}

	/// <summary>
	/// Attribute name and value pair, with its encoded content string and an optional string-table
	/// id. Equality, hashing and ordering all use only Name and Value.
	/// </summary>
	internal struct Attribute : IEquatable<Attribute>, IComparable<Attribute>
	{
		internal readonly string Name;
		internal readonly string Value;
		internal readonly string Encoded;
		internal readonly string Id;
		
		/// <summary>
		/// Value is fetched through the callback using the name. Id comes from the model's
		/// ConstantStringIds only when generateId is set, and is otherwise null.
		/// </summary>
		internal Attribute(SymbolConfigDataModel model, string name, Func<string, string> getValue, bool generateId)
		{
			this.Name = name;
			this.Value = getValue(name);
			this.Encoded = SymbolConfigObject.GenerateAttributeContentString(name, Value);
			this.Id = generateId ? model.ConstantStringIds.GetOrGenerateUniqueIdFor(this.Encoded) : null;
		}
		
		/// <summary>
		/// Combines the two hashes with a factor of 13, so swapping name and value usually gives a
		/// different hash.
		/// </summary>
		public override int GetHashCode()
		{
			return this.Name.GetHashCode() + 13 * this.Value.GetHashCode();
		}

		public bool Equals(Attribute other)
		{
			return this.Name.Equals(other.Name) && this.Value.Equals(other.Value);
		}
		
		/// <summary>
		/// Ordinal ordering by name first, then by value when the names are equal.
		/// </summary>
		public int CompareTo(Attribute other)
		{
			int result = StringComparer.Ordinal.Compare(Name, other.Name);
			if(result == 0)
				result = StringComparer.Ordinal.Compare(Value, other.Value);
			return result;
		}
	}


	/// <summary>
	/// Member of an exported user-defined type. It adds a client offset, the originating signature
	/// and a position in the type's component table, where variables come first, then properties,
	/// then executables.
	/// </summary>
	internal abstract class AbstractExportedTypeMember : AbstractExportMember<AbstractExportedTypeMember, ExportedCallPropertyTypeMember, ExportedExecutableTypeMember, ExportedTypesSignature>
	{
		/// <summary>
		/// Offset seen by the client. For dereferenced parameters it also serves as CompilerOffset.
		/// </summary>
		internal int ClientOffset { get; set; }

		/// <summary>
		/// Narrowly typed parent that each constructor sets, and that the subclasses use for
		/// ExportedVars and ExportedProps counts.
		/// </summary>
		protected AbstractExportedUserDefTypeSignature Parent { get; private set; }
		/// <summary>
		/// Signature that declares the member, which may be an inherited one. Its Signature is the
		/// context used for bit offsets and type registration.
		/// </summary>
		internal readonly AbstractExportedUserDefTypeSignature OriginatingSignature;
		private string _lowerCaseName;

		internal AbstractExportedTypeMember(AbstractExportedUserDefTypeSignature parent,
		                                  IVariable4 variable,
		                                  int index,
		                                  SymbolAccess effectiveAccess,
		                                  AbstractExportedUserDefTypeSignature originatingSignature) :
			base(parent,
			     variable,
			     originatingSignature.Signature,
			     index,
			     effectiveAccess,
			     CommentAndAttributeInfo.CreateForTypeTreeIf(parent.Model, variable)
			    )
		{
			this.Parent = parent;
			this.OriginatingSignature = originatingSignature;
		}
		
		#region Non-IEC58131-3-Constructors
		/// <summary>
		/// Create exported member for derefenced pointer destination.
		/// </summary>
		public AbstractExportedTypeMember(AbstractExportedTypeMember originalMember, ExportedTypesSignature dereferencedType) :
			base(originalMember.Parent, originalMember, dereferencedType)
		{
			this.Parent = originalMember.Parent;
			this.OriginatingSignature = originalMember.OriginatingSignature;
		}
		
		/// <summary>
		/// Create exported member for call member (property getters, setters and executables)
		/// </summary>
		public AbstractExportedTypeMember(ExportedUserDefTypeSignature parent,
										  ExportedExecutableSignature callSig,
		                                  int index,
		                                  SymbolAccess effectiveAccess,
		                                  string name,
		                                  AbstractExportedUserDefTypeSignature originatingSignature) :
			base(parent, callSig, index, effectiveAccess, name)
		{
			this.Parent = parent;
			this.OriginatingSignature = originatingSignature;
		}
		#endregion
		
		/// <summary>
		/// Lower-case form of Name, computed with the invariant culture on first use and cached.
		/// </summary>
		internal string LowerCaseName
		{
			get { return _lowerCaseName ?? (_lowerCaseName = Name.ToLowerInvariant()); }
		}

		/// <summary>
		/// Offset from the data location, or -1 when there is none, as for call members.
		/// </summary>
		internal virtual int CompilerOffset {
			get {
				var dl = this.DataLocation;
				return dl == null ? -1 : dl.Offset;
			}
		}
		
		/// <summary>
		/// A member qualifies only if it has some access and its type allows use as a call
		/// parameter. The member variant below checks the type's member rule instead.
		/// </summary>
		internal bool IsSuitableAsCallParameter {
			get {
				return EffectiveAccess != SymbolAccess.None && ExportedTypesSignature.IsSuitableAsCallParameter;
			}
		}
		
		internal bool IsSuitableAsCallParameterMember {
			get {
				return EffectiveAccess != SymbolAccess.None && ExportedTypesSignature.IsSuitableAsCallParameterMember;
			}
		}
		
		/// <summary>
		/// Slot in the parent's combined table of variables, properties and executables.
		/// </summary>
		public abstract int IndexInComponentTable { get; }
		
		internal abstract void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes);
		
		public abstract void Visit(IExportedTypeMemberVisitor visitor);
	}

	/// <summary>
	/// Plain data member of a type. Its component index equals its index in the parent.
	/// RedirectToStaticVar holds the static variable linked to it, if any.
	/// </summary>
	internal sealed class ExportedTypeMember : AbstractExportedTypeMember
	{
		internal ExportedStaticVariable RedirectToStaticVar { get; set; }
		
		internal ExportedTypeMember(AbstractExportedUserDefTypeSignature parent,
		                            IVariable4 variable,
		                            int index,
		                            SymbolAccess effectiveAccess,
		                            AbstractExportedUserDefTypeSignature originatingSignature) :
			base(parent, variable, index, effectiveAccess, originatingSignature)
		{
		}

		public override int IndexInComponentTable {
			get { return IndexInParent; }
		}
		
		public override void Visit(IExportedTypeMemberVisitor visitor)
		{
			visitor.Visit(this);
		}
		
		internal override void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes)
		{
			this.ExportedTypesSignature.CheckTypeRecursively(usedTypes);
		}
	}

	/// <summary>
	/// Parameter of a callable type. Pointer and reference parameters can be turned into a second
	/// member that describes the target type.
	/// </summary>
	internal sealed class ExportedParameterTypeMember : AbstractExportedTypeMember
	{
		/// <summary>
		/// True only for members built by Dereference.
		/// </summary>
		internal bool DeReferenced;
		
		internal ExportedParameterTypeMember(AbstractExportedUserDefTypeSignature parent,
		                            IVariable4 variable,
		                            int index,
		                            SymbolAccess effectiveAccess,
		                            AbstractExportedUserDefTypeSignature originatingSignature) :
			base(parent, variable, index, effectiveAccess, originatingSignature)
		{
			this.DeReferenced = false;
			// Pointer and reference parameter types are recorded in the model's
			// PotentiallyIngorableDereferencedParameterTypes set as soon as the member is built.
			if(this.NeedsDereference)
			{
				this.Model.PotentiallyIngorableDereferencedParameterTypes.Add(this.ExportedTypesSignature);
			}
		}

		private ExportedParameterTypeMember(ExportedParameterTypeMember originalMember, ExportedTypesSignature dereferencedType) :
			base(originalMember, dereferencedType)
		{
			DeReferenced = true;
		}

		public override int IndexInComponentTable {
			get { return IndexInParent; }
		}
		
		/// <summary>
		/// The type class may be null, in which case both comparisons are false.
		/// </summary>
		internal bool NeedsDereference {
			get {
				TypeClass? refTarget = ExportedTypesSignature.TypeClass;
				return refTarget == TypeClass.Reference || refTarget == TypeClass.Pointer;
			}
		}

		/// <summary>
		/// Callable only when NeedsDereference holds. The exported type must be an
		/// ExportedSignatureWithBaseType, whose BaseSignature becomes the new member's type.
		/// </summary>
		internal ExportedParameterTypeMember Dereference()
		{
			Trace.Assert(NeedsDereference);
			ExportedSignatureWithBaseType eSignature = (ExportedSignatureWithBaseType)ExportedTypesSignature;
			return new ExportedParameterTypeMember(this, eSignature.BaseSignature);
		}
		
		public override void Visit(IExportedTypeMemberVisitor visitor)
		{
			visitor.Visit(this);
		}
		
		internal override void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes)
		{
			this.ExportedTypesSignature.CheckTypeRecursively(usedTypes);
		}

		/// <summary>
		/// A dereferenced member has no compiler data location of its own, so it reports the client
		/// offset instead.
		/// </summary>
		internal override int CompilerOffset
		{
			get { return this.DeReferenced ? this.ClientOffset : base.CompilerOffset; }
		}
	}

	/// <summary>
	/// Property of a type backed by a shadow variable. Under PropertyFixForSp10, its data location
	/// and address are redirected to the shadow variable.
	/// </summary>
	internal sealed class ExportedVariablePropertyTypeMember : AbstractExportedTypeMember
	{
		internal readonly IVariable4 ShadowVariable;
		
		public override int IndexInComponentTable {
			get { return IndexInParent; }
		}
		
		internal ExportedVariablePropertyTypeMember(AbstractExportedUserDefTypeSignature parent,
		                                                IVariable4 variable,
		                                                int index,
		                                                SymbolAccess effectiveAccess,
		                                                AbstractExportedUserDefTypeSignature originatingSignature) :
			base(parent, variable, index, effectiveAccess, originatingSignature)
		{
			// Throws during construction if the "__Watch_" variable cannot be found in the
			// signature chain.
			this.ShadowVariable = GetShadowVariable(parent.Signature, variable);
		}
		
		internal override IDataLocation DataLocation
		{
			get
			{
				return
					this.Model.PropertyFixForSp10
					? ShadowVariable.DataLocation
					: base.DataLocation;
			}
		}
		
		internal override IDirectVariable Address
		{
			get
			{
				return
					this.Model.PropertyFixForSp10
					? ShadowVariable.Address
					: base.Address;
			}
		}
		
		public override void Visit(IExportedTypeMemberVisitor visitor)
		{
			visitor.Visit(this);
		}
		
		internal override void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes)
		{
			this.ExportedTypesSignature.CheckTypeRecursively(usedTypes);
		}
	}

	/// <summary>
	/// Type member for a property accessed through getter and setter calls.
	/// </summary>
	internal sealed class ExportedCallPropertyTypeMember : AbstractExportedTypeMember
	{
		/// <summary>
		/// Set when the property's type is already in the used-types set during the recursive
		/// check. The error message says the property is skipped.
		/// </summary>
		internal bool CreatesCycle;

		internal ExportedCallPropertyTypeMember(AbstractExportedUserDefTypeSignature parent,
		                            IVariable4 variable,
		                            int index,
		                            SymbolAccess effectiveAccess,
		                            AbstractExportedUserDefTypeSignature inherited) :
			base(parent, variable, index, effectiveAccess, inherited)
		{
		}

		/// <summary>
		/// Properties come after all variables. With 3 variables, property index 1 lands at slot 4.
		/// </summary>
		public override int IndexInComponentTable {
			get { return IndexInParent + Parent.ExportedVars.Count; }
		}
		
		internal override void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes)
		{
			// A type already in the set means that expanding this property would recurse back into
			// a type being walked, so recursion stops here and an error is logged.
			if(usedTypes.Contains(this.ExportedTypesSignature))
			{
				CreatesCycle = true;
				Model.AddMessage("Property creates cycle reference, skipped!", Variable, Severity.Error);
			}
			else
			{
				this.ExportedTypesSignature.CheckTypeRecursively(usedTypes);
			}
		}
		
		public override void Visit(IExportedTypeMemberVisitor visitor)
		{
			visitor.Visit(this);
		}
			
		/// <summary>
		/// Builds "[namespace.]Type.[prefix]Name". For example, library namespace ["Lib"], type
		/// "FB_T", prefix "GET_" and name "P" give "Lib.FB_T.GET_P". A forced system namespace
		/// replaces the library path with "__SYSTEM.".
		/// </summary>
		public string GetFullQualifiedInstanceIdentifier(string stGetSetPrefix)
		{
			StringBuilder builder = new StringBuilder();
			if(Parent.SystemNameSpaceForced)
			{
				builder.Append("__SYSTEM.");
			}
			else if(!string.IsNullOrEmpty(Parent.Signature.LibraryPath))
			{
				foreach(string nsComponent in Model.NamespaceDerivation.GetNamespace(Parent.Signature.LibraryPath))
				{
					builder.Append(nsComponent);
					builder.Append('.');
				}
			}
			
			builder.Append(Parent.Signature.OrgName);
			builder.Append('.');
			
			// A null prefix leaves the property name directly after the type name.
			if(stGetSetPrefix != null)
			{
				builder.Append(stGetSetPrefix);
			}
			
			builder.Append(Name);
			
			return builder.ToString();
		}
	}

	/// <summary>
	/// Executable (method or action) inside a type, always with SymbolAccess.Execute.
	/// </summary>
	internal sealed class ExportedExecutableTypeMember : AbstractExportedTypeMember
	{
		public ExportedExecutableTypeMember(ExportedUserDefTypeSignature parent,
		                                    ExportedExecutableSignature callSig,
		                                    int index,
		                                    string name,
		                                    AbstractExportedUserDefTypeSignature originatingSignature) :
			base(parent, callSig, index, SymbolAccess.Execute, name, originatingSignature)
		{
		}

		/// <summary>
		/// Executables come after variables and properties. With 3 variables and 2 properties,
		/// executable index 1 lands at slot 6.
		/// </summary>
		public override int IndexInComponentTable {
			get { return IndexInParent + Parent.ExportedVars.Count + Parent.ExportedProps.Count; }
		}
		
		public override void Visit(IExportedTypeMemberVisitor visitor)
		{
			visitor.Visit(this);
		}

		/// <summary>
		/// Executables contribute no data types, so the cycle walk does nothing here.
		/// </summary>
		internal override void CheckTypeRecursively(HashSet<ExportedTypesSignature> usedTypes)
		{
			
		}
	}
}
