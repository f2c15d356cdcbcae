/*
 * Builds a deduplicated set of generated data types and function blocks from a data source item
 * tree and turns them into language model POUs. CreateDut walks the tree depth first through
 * RecCreateDuts and keys items by array base type, type or name, so items of one type share one
 * entry. DutEntry.CreateDutEntry picks the entry variant: trace function block, provider-backed,
 * constant-aware function block or plain struct; CreateEnum adds enumerations. Entry constructors
 * gather members from child items and prefix referenced type names with the object name.
 * AllDUTDeclarations, or the textual AllDutDeclarationsLmm, then emits every stored entry, so
 * entries must be created before either is enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourceObject.CodeGeneration;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Implements a collection of dut instances.
	/// </summary>
	internal class ChildTypesDutCollection
	{
        #region Private members

        #region Hashtable key

        /// <summary>
        /// Hashtable key that identifies a generated type by the type name of the item it came
        /// from, so every item declared with the same type maps to the same DutEntry.
        /// </summary>
        [DebuggerDisplay("{DebugInfo}")]
        private class DutEntryKey
        {
            private string _stBaseName = string.Empty;

            /// <summary>
            /// Arrays are keyed by their element base type, others by their declared type; the item
            /// name is used only when the chosen type string is null, e.g. an array of MyFb and a
            /// plain MyFb item produce equal keys.
            /// </summary>
            public DutEntryKey(IDataSourceItem item)
            {
                Debug.Assert(item != null);
                if (item is IArrayDataSourceItem)
                    _stBaseName = ((IArrayDataSourceItem)item).BaseType;

                else
                    _stBaseName = item.Type;
                if (_stBaseName == null)
                    _stBaseName = item.Name;
            }	

            /// <summary>
            /// Equality and hash both use only the stored name with ordinal, case-sensitive string
            /// comparison, so "MyFb" and "MYFB" give two different keys.
            /// </summary>
            public override bool Equals(object obj)
            {
                DutEntryKey dutKey = obj as DutEntryKey;
                if(dutKey == null)
                    return false;

                if(!_stBaseName.Equals(dutKey._stBaseName))
                    return false;

                return true;
            }

            public override int GetHashCode()
            {
                return _stBaseName.GetHashCode();
            }

            private string DebugInfo
            {
                get
                {
                    if (_stBaseName == null)
                        return base.ToString();
                    return _stBaseName;
                }
            }
        }

        #endregion


        #region DutEntry


		/// <summary>
		/// One generated type: its name, language model guid, members collected from the child
		/// items, optional base type and signature overload data. The static factories choose the
		/// subclass, and virtual members let subclasses change the kind of POU created and its
		/// declarations.
		/// </summary>
		[DebuggerDisplay("{DebugInfo}")]
		internal class DutEntry
		{
			/// <summary>
			/// Filled once in the constructor and sorted in place by offset each time Members is
			/// read.
			/// </summary>
			private ArrayList		_members;
			private	string			_stName;
			private	Guid			_gdDut;
            /// <summary>
            /// Qualified name of the instance when the entry stands for a single second-level data
            /// source child; when set, the declaration gets the global init slot and singleton
            /// attributes.
            /// </summary>
            private string			_stSingletonInstance;
            /// <summary>
            /// Non-null only when the source symbol type allows signature overloading; an empty
            /// string still yields the overload attribute but suppresses the library attribute.
            /// </summary>
            private string			_stLibraryId;
            private string			_stOrgSignTypeName;

            private string DebugInfo
            {
                get
                {
                    if (_stName == null)
                        return base.ToString();
                    return _stName;
                }
            }

            #region Factory methods

            /// <summary>
            /// Chooses the entry subclass in a fixed order: a SymbolTypeItem marked
            /// duplicate_tracefb becomes a TraceDUTEntry, then an item naming a language model
            /// provider becomes a provider entry, then any ConstantVariablePathItem child makes it
            /// constant-aware, otherwise a plain struct entry. Only the first matching rule
            /// applies.
            /// </summary>
            public static DutEntry CreateDutEntry(IDataSourceItem parent, ChildTypesDutCollection allDuts, string stName, Guid gd, ArrayList alTypes, string stObjectName, Guid gdTrace, int iProjectHandle, Guid gdDataServerContainingApplication, IDataSourceItem sentinel)
            {
				Debug.Assert(parent != null);
				if(parent.HasAttribute("OriginalDataSourceType"))
				{
					string attribValue = parent.GetAttributeValue("OriginalDataSourceType");
					if("duplicate_tracefb".Equals(attribValue) && parent is SymbolTypeItem)
						return new TraceDUTEntry(parent, allDuts, stName, gd, alTypes, stObjectName, gdTrace, ((SymbolTypeItem) parent).Declaration);
				}

                // The attribute holds a guid without braces; they are added before parsing, and a
                // value that is not a valid guid makes the Guid constructor throw a
                // FormatException.
                if (parent.HasAttribute("DataSourceLanguageModelProvider"))
                {
                    string guidString = string.Format("{{{0}}}", parent.GetAttributeValue("DataSourceLanguageModelProvider"));
                    Guid dataSourceLanguageModelProvider = new Guid(guidString);
                    return new LanguageModelProviderDUTEntry(parent, allDuts, stName, gd, alTypes, stObjectName, iProjectHandle, dataSourceLanguageModelProvider, sentinel);
                }

                // One constant child is enough to turn the whole type into a function block with a
                // constants section.
                foreach(IDataSourceItem child in parent.GetItems())
                {
                    if (child is ConstantVariablePathItem)
                        return new ConstantAwareDUTEntry(parent, allDuts, stName, gd, alTypes, stObjectName);
                }

                return new DutEntry(parent, allDuts, stName, gd, alTypes, stObjectName);
            }

            public static DutEntry CreateEnumEntry(IDataSourceItem parent, ChildTypesDutCollection allDuts, string stName, Guid gd, ArrayList alTypes, string stObjectName)
            {
                return new EnumDUTEntry(parent, allDuts, stName, gd, alTypes, stObjectName);
            }
            #endregion

            #region Constructor

		    /// <summary>
		    /// Resolved name of the type this entry extends; empty means no EXTENDS or base type is
		    /// written. It is set during the base constructor, before any subclass constructor body
		    /// runs.
		    /// </summary>
		    protected string _stBaseType = string.Empty;

            /// <summary>
            /// Collects the members from the parent's direct children. Virtual calls to
            /// AssignBaseType and IgnoreDutGeneration run here, inside the base constructor, so
            /// subclass overrides already take effect: enum entries end up with no members, and
            /// trace entries filter on a different attribute.
            /// </summary>
            protected DutEntry(IDataSourceItem parent, ChildTypesDutCollection allDuts, string stName, Guid gd, ArrayList alTypes, string stObjectName)
			{
				Debug.Assert(parent != null);
                _stName = stName;
				_gdDut = gd;
                SymbolTypeItem symbolTypeItem = parent as SymbolTypeItem;
                if (symbolTypeItem != null)
                {
                    // Library id is only recorded when overloading is possible; this later decides
                    // whether the signature overload attributes are emitted at all.
                    _stLibraryId = symbolTypeItem.SignatureOverloadPossible ? symbolTypeItem.LibraryId : null;
                    _stOrgSignTypeName = symbolTypeItem.OriginalSignatureName;

                    if (!String.IsNullOrEmpty(symbolTypeItem.AdditionalBaseType))
                    {
                        var objectNamePrefix = stObjectName;

                        if(symbolTypeItem.HasAttribute("OriginalDataSourceType"))
                        {
                            //suppress object name prefixing for self
                            objectNamePrefix = null;
                        }
                        // Items that are themselves data source copies keep their base type name
                        // unprefixed; others get it rewritten through getDataSourceDutName with
                        // the object name.
                        AssignBaseType(symbolTypeItem.AdditionalBaseType, alTypes, objectNamePrefix);
                    }
                }
                // Capacity is the child count, but ignored children are skipped, so the list may
                // end up shorter.
                _members = new ArrayList(parent.ChildCount);
                foreach (IDataSourceItem item in parent.GetItems())
                {
                    VolatileVariablePathItem vvpItem = item as VolatileVariablePathItem;
                    ConstantVariablePathItem cvpItem = item as ConstantVariablePathItem;

                    var objectNamePrefix = stObjectName;
                    if (item.HasAttribute("OriginalDataSourceType"))
                    {
                        //suppress object name prefixing for self
                        objectNamePrefix = null;
                    }
                    
                    // Subclasses decide which children become members; the base class skips items
                    // carrying the IgnorePropertyVariable attribute.
                    if (!IgnoreDutGeneration(item))
                    {
                        DutEntryMember member;
                        // Volatile variables carry a real memory offset and a property flag, which
                        // later produce the relative offset attribute and the property grouping.
                        if (vvpItem != null && item.Parent != null && item.Parent is SymbolTypeItem)
                        {
                            // parent must be checked because otherwise we generate a DUT member for a symbol type feature (e.a. FB). 
                            member = new DutEntryMember(item.Name, getDataSourceDutName(item.Type, alTypes, objectNamePrefix), vvpItem.Offset, vvpItem.PropertyInfo == PropertyMonitoringState.PropertyMonitoredByCall);
                        }
                        else if (cvpItem != null && cvpItem.AddressInfo is SerializableConstAddressInfo)
                        {
                            // Constants get the InvalidOffset marker and their serialized value,
                            // so declaration output groups them into the constants section with an
                            // initial value.
                            member = new DutEntryMember(item.Name, getDataSourceDutName(item.Type, alTypes, objectNamePrefix), ((SerializableConstAddressInfo)cvpItem.AddressInfo).Value);
                        }
                        else
                        {
                            // Any other child gets offset -1, which sorts before all real offsets
                            // and is declared without a relative offset attribute.
                            member = new DutEntryMember(item.Name, getDataSourceDutName(item.Type, alTypes, objectNamePrefix));
                        }
                        _members.Add(member);
                    }
                }
            }
            #endregion

            #region IMetaObject functions

            [Obsolete("Textual language model is no longer up to date. Use CreatePOU instead")]
            public virtual string LanguageModelTypeTag
            {
                get { return "data-type"; }
            }

            public string SingletonInstance
            {
                get { return _stSingletonInstance; }
                set { _stSingletonInstance = value; }
            }

            public string LibraryId
            {
                get { return _stLibraryId; }
            }

            public string OriginalSignatureName
            {
                get { return _stOrgSignTypeName; }
            }

            #endregion

            /// <summary>
			/// replaces a name inside a datasource type
			/// this is neccessary because the data source objects are dut objects now
			/// so the local non iec dut lose their visibility
			///
			/// example: instance of a POU. the POU-Interface is (data source) DUT-Object now and has pous-dut object
			/// as body, not an class
			/// </summary>
			private string getDataSourceDutName(string stOrgType, ArrayList alTypes, string stObjectName)
			{
                // A null prefix means no renaming at all: the original type string is returned
                // unchanged and keeps its case.
                if (stObjectName == null)
                {
                    return stOrgType;
                }

				string stType = stOrgType;

				bool bRep = true;
				// Matching is done on the upper-cased string, so with a prefix the result is
				// upper-cased even when nothing is replaced, while the prefix itself keeps its own
				// case.
				stType = stType.ToUpperInvariant();
				// With this compiler version, structs that have children are also renamed;
				// otherwise only function block types from alTypes are.
				bool compilerVersionGE32120 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 4);
				while(bRep)
				{
					bRep = false;
					foreach(SymbolTypeItem sti in alTypes)
					{
						// Structures without children are skipped, because they are treated as
						// roots of other items rather than types to rename.
						if(sti.TypeClass == TypeClass.T_FB ||
						   compilerVersionGE32120 && sti.TypeClass == TypeClass.T_STRUCT && sti.ChildCount > 0
						) // structures without children are root elements of something else 
						{
							string stPattern = sti.Name.ToUpperInvariant();
							if(stType.Contains(stPattern))
							{
								bool bStartFits = false;
								bool bEndFits = false;
								// A match only counts as a whole word: it must start the string or
								// follow a space, and end the string or be followed by a space.
								// For "ARRAY [0..3] OF MYFB" with pattern "MYFB" the match is at
								// index 16 after a space and runs to the end, so both checks pass.
								int nPos = stType.IndexOf(stPattern);
								if(nPos == 0)
									bStartFits = true;
								else if(nPos > 0 && stType[nPos-1] == ' ') 
									bStartFits = true;	// name check

								// Only the first occurrence found by IndexOf is checked; if it is
								// embedded in a longer word, this type is skipped even if a later
								// occurrence would fit.
								if(nPos == (stType.Length - stPattern.Length)) 
									bEndFits = true;
								else if(nPos < (stType.Length - stPattern.Length)) 
								{
									if(stType[nPos+stPattern.Length] == ' ') 
										bEndFits = true;
								}
	
								if(bStartFits && bEndFits)
								{
                                    // A successful match sets bRep so the outer while loop scans
                                    // all types again after the replacement, which lets several
                                    // different type names inside one declaration get prefixed.
                                    bRep = true;
                                    // Structures known from the standard library mustn't be extended by any prefix
                                    if (sti.HasAttribute("OriginalDataSourceType") &&
                                        "original".Equals(sti.GetAttributeValue("OriginalDataSourceType")))
                                        return stType;

                                    // Dots in qualified names become underscores in the generated
                                    // name. With prefix "Vis", "ARRAY [0..3] OF LIB.MYFB" becomes
                                    // "ARRAY [0..3] OF Vis_LIB_MYFB"; Replace substitutes every
                                    // occurrence of the pattern.
                                    string org = stPattern;
                                    org = org.Replace('.', '_');
									stType = stType.Replace(stPattern,stObjectName+"_"+org);
									// The foreach is left after a change and the while loop
									// restarts on the modified string. A prefixed name no longer
									// passes the word-start check because it follows an
									// underscore, so the loop ends once no whole-word match
									// remains.
									break;
								}
							}
						}
					}
				}

				return stType;
			}

			private string ReplaceArrayDeclarations(string stOrg, IDataSourceItem parent)
			{
				int nPos = stOrg.IndexOf(':');
				string stName = stOrg.Substring(0,nPos).Trim();
				foreach(IDataSourceItem item in parent.GetItems())
				{
					if(string.Compare(stName, item.Name, StringComparison.OrdinalIgnoreCase) == 0)
						return (item.Name+ " : " +item.Type+";");
				}
				return stOrg;
			}


			private string RemoveInitializations(string stOrg)
			{
				int p1 = stOrg.IndexOf(":=");
				int p2 = stOrg.IndexOf(';');

				if(p1 < p2)
				{
					stOrg = stOrg.Remove(p1, p2 - p1);
				}
				return stOrg;
			}

			private string RemoveTypeExtend(string stOrg)
			{
				int nTypeStart = stOrg.ToUpperInvariant().IndexOf("TYPE");
				
				int nFirstSpace = stOrg.IndexOf(' ', nTypeStart+4);
				int nSecondSpace	= stOrg.IndexOf(' ',nFirstSpace+1);
				if (nSecondSpace < 0)
					return stOrg;

				stOrg = stOrg.Remove(nSecondSpace, stOrg.Length-nSecondSpace);
				return stOrg+":";
			}

			private string RemoveFBExtendImplement(string stOrg)
			{
				int nTypeStart = stOrg.ToUpperInvariant().IndexOf("FUNCTION_BLOCK");
				
				int nFirstSpace = stOrg.IndexOf(' ', nTypeStart+14);
				int nSecondSpace	= stOrg.IndexOf(' ',nFirstSpace+1);
				if (nSecondSpace < 0)
					return stOrg;

				stOrg = stOrg.Remove(nSecondSpace, stOrg.Length-nSecondSpace);
				return stOrg;
			}

			/// <summary>
			/// Sorts by offset with DutEntryMemberComparer and returns a copy, so callers cannot
			/// change the stored list. Order: offset -1 first, then real offsets ascending,
			/// InvalidOffset last. ArrayList.Sort is not stable, so members with equal offsets have
			/// no guaranteed order.
			/// </summary>
			public DutEntryMember[] Members
			{
				get
				{
					if (_members != null && _members.Count > 0)
					{
						DutEntryMemberComparer comparer = new DutEntryMemberComparer();
						_members.Sort(comparer);
						DutEntryMember[] entries = new DutEntryMember[_members.Count];
						_members.CopyTo(entries);
						return entries;
					}
					return new DutEntryMember[0];
				}
			}

			public string Name { get { return _stName; } }
			public Guid Guid  { get { return _gdDut; } }

			/// <summary>
			/// Base rule for skipping a child when building members; TraceDUTEntry and EnumDUTEntry
			/// override it.
			/// </summary>
			protected virtual bool IgnoreDutGeneration(IDataSourceItem item)
			{
				return item.HasAttribute("IgnorePropertyVariable");
			}

			[Obsolete("Textual language model is no longer up to date. Use CreatePOU instead")]
			public virtual string DeclarationStartSnippet
			{
				get
				{
                    string extendsSnippet = string.Empty;
                    if(!string.IsNullOrEmpty(_stBaseType))
                    {
                        extendsSnippet = " EXTENDS " + _stBaseType;
                    }
					// Produces the struct header, e.g. "TYPE Vis_T1 EXTENDS Vis_BASE:\r\nSTRUCT"
					// when a base type was resolved, or "TYPE Vis_T1:\r\nSTRUCT" when none was.
					return String.Format("TYPE {0}{1}:\r\nSTRUCT", Name, extendsSnippet);
				}
			}

            [Obsolete("Textual language model is no longer up to date. Use CreatePOU instead")]
			public virtual string DeclarationEndSnippet
			{
				get { return "END_STRUCT\r\nEND_TYPE"; }
			}

            [Obsolete("Textual language model is no longer up to date. Use AppendOwnDeclarations instead")]
			public virtual void AppendOwnDeclaration(StringBuilder sbTemp){}
            
            [Obsolete("Textual language model is no longer up to date. Not necessary any more")]
            internal virtual void StartConstantsDeclaration(StringBuilder sbTemp){}

            [Obsolete("Textual language model is no longer up to date. Use AssignImplementationIfNeeded instead")]
			public virtual string BodyIfNeeded
			{
				get	{ return null; }
			}

            [Obsolete("Textual language model is no longer up to date. Use AssignImplementationIfNeeded instead")]
			public virtual void DoAdditionalLanguageModelEntries(XmlWriter writer) {}

			/// <summary>
			/// True makes declaration output call AppendOwnDeclaration(s) instead of emitting the
			/// sorted member list; only enum entries return true.
			/// </summary>
			public virtual bool HasOwnDeclarationImpl
			{
                get { return false; }
            }

		    /// <summary>
		    /// Plain entries become a DUT POU under the entry name and guid; members and attributes
		    /// are added later by AllDUTDeclarations.
		    /// </summary>
		    internal virtual BasePOU CreatePOU(LanguageModelHelper lmHelp)
		    {
                Debug.Assert(lmHelp != null, "lmHelp != null");

		        DUT pou = new DUT(Name, Guid);

		        if(!string.IsNullOrEmpty(_stBaseType))
		        {
		            // The resolved base type name is parsed as an expression and becomes the DUT's
		            // EXTENDS target.
		            pou.BaseExpression = lmHelp.Builder.ParseExpression(_stBaseType, true);
		        }

		        return pou;
		    }

			internal virtual void AssignImplementationIfNeeded(BasePOU pou, LanguageModelHelper lmHelp) { }

			internal virtual void AppendOwnDeclarations(BasePOU pou, LanguageModelHelper lmHelp) { }

            /// <summary>
            /// Rewrites the base type through the same prefixing as member types, so the EXTENDS
            /// target matches a generated name.
            /// </summary>
            protected virtual void AssignBaseType(string stBaseType, ArrayList alTypes, string stObjectName)
            {
                _stBaseType = getDataSourceDutName(stBaseType, alTypes, stObjectName);
            }

            /// <summary>
            /// Flag used for the non-constant members in AllDUTDeclarations; constant-aware
            /// function blocks override it.
            /// </summary>
            internal virtual VarFlag VariableDeclarationType
            {
                get { return VarFlag.OutMask; }
            }
        }
		#endregion

		#region TraceDUTEntry

		/// <summary>
		/// Entry for a function block copied from a trace block: it keeps the original declaration
		/// text, calls the inherited body and adds an FB_Init method that is identified by a
		/// separate trace guid.
		/// </summary>
		internal class TraceDUTEntry : DutEntry
		{
			private string _stDecl;
			private Guid _gdTrace;

			public TraceDUTEntry(IDataSourceItem parent, ChildTypesDutCollection allDuts, string stName, Guid gd, ArrayList alTypes, string stObjectName, Guid gdTrace, string stDeclaration)
				: base(parent, allDuts, stName, gd, alTypes, stObjectName)
			{
				_stDecl = stDeclaration;
				_gdTrace = gdTrace;
			}
			/// <summary>
			/// Trace members use the IgnoreDutGeneration attribute rather than
			/// IgnorePropertyVariable.
			/// </summary>
			protected override bool IgnoreDutGeneration(IDataSourceItem item)
			{
				return item.HasAttribute("IgnoreDutGeneration");
			}
			[Obsolete("Textual language model is no longer up to date. Use CreatePOU instead")]
			public override string LanguageModelTypeTag
			{
				get { return "pou"; }
			}
			[Obsolete("Textual language model is no longer up to date. Use CreatePOU instead")]
			public override string DeclarationStartSnippet
			{
				get { return string.Format("{0}\r\nVAR", _stDecl); }
			}
			[Obsolete("Textual language model is no longer up to date. Use CreatePOU instead")]
			public override string DeclarationEndSnippet
			{
				get { return "END_VAR"; }
			}
			[Obsolete("Textual language model is no longer up to date. Use AssignImplementationIfNeeded instead")]
			public override string BodyIfNeeded
			{
				// The body only calls the base function block, so the generated block runs the
				// inherited logic.
				get { return "SUPER^();"; }
			}
			[Obsolete("Textual language model is no longer up to date. Use AssignImplementationIfNeeded instead")]
			public override void DoAdditionalLanguageModelEntries(XmlWriter writer)
			{
				// Each Remove cuts from the last underscore to the end, so the two calls drop the
				// last two underscore-separated parts, e.g. A_B_C_D becomes A_B; the name must
				// contain at least two underscores or Remove receives -1 and throws.
				string stName = Name;// ==> e.g. CD_1_TraceIn3_1
				// Namen auflösen ==> msg CD_1_TRACE
				stName = stName.Remove(stName.LastIndexOf('_'));	// CD_1_TraceIn3
				stName = stName.Remove(stName.LastIndexOf('_'));	// CD_1_TraceInVars

				// Writes a separate method element linked to this POU by its guid; the trace guid
				// becomes the method id.
				writer.WriteStartElement("method");
				writer.WriteAttributeString("id", XmlConvert.ToString(_gdTrace));
				writer.WriteAttributeString("pou-id", XmlConvert.ToString(Guid));
				writer.WriteAttributeString("name", "FB_Init");

				writer.WriteElementString("interface", string.Format("METHOD {0}: BOOL\r\n" +
				                                                     "VAR_INPUT\r\n" + 
				                                                     "\tbInitRetains,bInCopyCode: BOOL;\r\n" +
				                                                     "END_VAR\r\n", "FB_Init"));
				writer.WriteElementString("body", string.Format("m_stFileName := '{0}';\r\n" +
				                                                "m_pArrTraceVars := ADR(m_arrTraceVars);\r\n" +
				                                                "m_pArrTraceBuffer := ADR(m_arrTraceBuffer);\r\n" +
				                                                "m_pArrTraceBufferTimeStamps := ADR(m_arrTraceBufferTimeStamps);\r\n" +
				                                                "m_pds3 := g_dataServerGeneric.GetInterface(Data_Server.Dataserver_Interfaces.InterfaceIds.ITFID_IDataServer3);\r\n", stName));
				writer.WriteEndElement();
			}

		    /// <summary>
		    /// The function block's base is taken from the stored declaration: it is parsed as a
		    /// signature, and the EXTENDS expression is copied when present; a failed parse or a
		    /// missing base leaves no base.
		    /// </summary>
		    internal override BasePOU CreatePOU(LanguageModelHelper lmHelp)
		    {
		        var pou = new FunctionBlock(Name, Guid);

                ISignature2 signature = lmHelp.ParseSignature(_stDecl) as ISignature2;
		        if(signature != null && signature.BaseExpression != null)
		        {
		            pou.BaseExpression = signature.BaseExpression;
		        }

		        return pou;
		    }

            /// <summary>
            /// Builds the same result as the textual BodyIfNeeded and
            /// DoAdditionalLanguageModelEntries: a body that calls SUPER^(), and an FB_Init method
            /// returning BOOL that stores the trimmed name and the addresses of the trace arrays
            /// and gets the data server interface.
            /// </summary>
            internal override void AssignImplementationIfNeeded(BasePOU pou, LanguageModelHelper lmHelp)
		    {
		        Debug.Assert(pou != null, "pou != null");
		        Debug.Assert(lmHelp != null, "lmHelp != null");

                FunctionBlock fb = pou as FunctionBlock;
                Debug.Assert(fb != null, "fb != null");

                // The callee is SUPER dereferenced, with no arguments and empty input and output
                // assignment lists, giving the statement SUPER^();
                IExpression calleeExpression = lmHelp.Builder.CreateDeRefAccessExpression(null, lmHelp.Builder.CreateSuperExpression(null));
                IStatement superCallStatement = lmHelp.Builder.CreateCallStatement(null, calleeExpression, null, null, new List<IAssignmentExpression>(), new List<IAssignmentExpression>());
                fb.AssureImplementation(lmHelp.Builder).AddStatement(superCallStatement);

                // AddFBInitVariables supplies the standard FB_Init inputs that the textual variant
                // spells out as bInitRetains and bInCopyCode.
                Method method = fb.AddMethod(new Method("FB_Init", _gdTrace, lmHelp.SimpleType(TypeClass.T_BOOL)));
                method.AddFBInitVariables();

                ISequenceStatement2 methodStatements = method.AssureImplementation(lmHelp.Builder);

                // Same trimming as the textual variant: the last two underscore-separated parts of
                // the entry name are removed, and the rest becomes the m_stFileName literal.
                string stName = Name;// ==> e.g. CD_1_TraceIn3_1
                                     // Namen auflösen ==> msg CD_1_TRACE
                stName = stName.Remove(stName.LastIndexOf('_')); // CD_1_TraceIn3
                stName = stName.Remove(stName.LastIndexOf('_')); // CD_1_TraceInVars

                methodStatements.AddStatement(lmHelp.Builder.CreateAssignmentStatement(null, lmHelp.CreateVarExpr("m_stFileName"), lmHelp.LIT(stName)));
                methodStatements.AddStatement(lmHelp.CreateAssignmentOfAdr(lmHelp.CreateVarExpr("m_pArrTraceVars"), lmHelp.CreateVarExpr("m_arrTraceVars")));
                methodStatements.AddStatement(lmHelp.CreateAssignmentOfAdr(lmHelp.CreateVarExpr("m_pArrTraceBuffer"), lmHelp.CreateVarExpr("m_arrTraceBuffer")));
                methodStatements.AddStatement(lmHelp.CreateAssignmentOfAdr(lmHelp.CreateVarExpr("m_pArrTraceBufferTimeStamps"), lmHelp.CreateVarExpr("m_arrTraceBufferTimeStamps")));

                IExpression interfaceIdExpression = lmHelp.CreateCompoAccess("Data_Server", "Dataserver_Interfaces", "InterfaceIds", "ITFID_IDataServer3");
                IExpression calleeExp = lmHelp.CreateMethodCallExpression(lmHelp.CreateVarExpr("g_dataServerGeneric"), "GetInterface", interfaceIdExpression);
                IStatement getInterfaceMethodCall = lmHelp.Builder.CreateAssignmentStatement(null, lmHelp.CreateVarExpr("m_pds3"), calleeExp);
                methodStatements.AddStatement(getInterfaceMethodCall);
            }
        }
		#endregion

        #region EnumDUTEntry

        /// <summary>
        /// Entry for an enumeration. It keeps the EnumDeclarationItem children as values,
        /// optionally marks the type qualified-only, and writes its own declaration instead of
        /// struct members.
        /// </summary>
        internal class EnumDUTEntry : DutEntry
        {
            #region Private fields

            private List<EnumDeclarationItem> _lstItems = new List<EnumDeclarationItem>();
            private bool _bQualifiedOnly;
            private string _stObjectNamePrefix;
            #endregion
            #region Constructor

            /// <summary>
            /// The object name is kept to prefix each enum value; the base constructor still runs,
            /// but the IgnoreDutGeneration override leaves it with no members.
            /// </summary>
            public EnumDUTEntry(IDataSourceItem parent, ChildTypesDutCollection allDuts, string stName, Guid gd, ArrayList alTypes, string stObjectName)
                : base(parent, allDuts, stName, gd, alTypes, stObjectName)
            {
                _stObjectNamePrefix = stObjectName;
                if(parent is SymbolTypeItem && ((SymbolTypeItem)parent).HasAttribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY))
                    _bQualifiedOnly = true;

                // Only direct children that are EnumDeclarationItem become values, in child order,
                // which is also the emitted order.
                for (int i = 0; i < parent.ChildCount; i++)
                {
                    IDataSourceItem item = parent.GetChild(i);
                    if (item is EnumDeclarationItem)
                        _lstItems.Add((EnumDeclarationItem)item);
                }
            }

            #endregion

		    /// <summary>
		    /// Creates an ENUM POU; a non-empty base type is parsed as a type, not an expression,
		    /// giving the enum's underlying type.
		    /// </summary>
		    internal override BasePOU CreatePOU(LanguageModelHelper lmHelp)
		    {
		        var pou = new ENUM(Name, Guid);

		        if (_bQualifiedOnly)
		        {
		            pou.AddAttribute(new CodeGeneration.Attribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY));
		        }

		        if (!string.IsNullOrEmpty(_stBaseType))
		        {
		            pou.BaseType = lmHelp.Builder.ParseType(_stBaseType, false);
		        }

		        return pou;
		    }

            #region Public properties
            [Obsolete("Textual language model is no longer up to date. Use CreatePOU instead")]
            public override string DeclarationStartSnippet
            {
                get
                {
                    string attribute = _bQualifiedOnly ? string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY) : string.Empty;
                    return string.Format("{0}\r\nTYPE {1}:\r\n(", attribute, Name);
                }
            }

            [Obsolete("Textual language model is no longer up to date. Use CreatePOU instead")]
            public override string DeclarationEndSnippet
            {
                // Writes the underlying type after the closing parenthesis, e.g. ") INT
                // ;\r\nEND_TYPE"; with no base type just the spaces remain.
                get { return string.Format(") {0} ;\r\nEND_TYPE", _stBaseType); }
            }

            [Obsolete("Textual language model is no longer up to date. Use AppendOwnDeclarations instead")]
            public override void AppendOwnDeclaration(StringBuilder sbTemp)
            {
                // Every value except the last gets a trailing comma. With prefix "Vis" and values
                // A := 1 and B, it writes "Vis_A := 1," and then "Vis_B", each on its own line.
                for (int i = 0; i < _lstItems.Count; i++)
                {
                    EnumDeclarationItem item = _lstItems[i];
                    string stObjectName;
                    if(_stObjectNamePrefix != null)
                        stObjectName = String.Format("{0}_{1}", _stObjectNamePrefix, item.OriginalName);
                    else
                        stObjectName = item.OriginalName;
                    sbTemp.Append(stObjectName);
                    if (!string.IsNullOrEmpty(item.InitialValue))
                        sbTemp.AppendFormat(" := {0}", item.InitialValue);

                    if (i < _lstItems.Count - 1)
                        sbTemp.Append(",");
                    sbTemp.AppendLine();
                }
            }

            /// <summary>
            /// Declares each enum value as a variable of the POU, named with the same prefix rule
            /// as the textual form and initialized from the parsed initial value when one exists.
            /// </summary>
            internal override void AppendOwnDeclarations(BasePOU pou, LanguageModelHelper lmHelp)
            {
                Debug.Assert(pou != null, "pou != null");
                Debug.Assert(lmHelp != null, "lmHelp != null");

                for (int i = 0; i < _lstItems.Count; i++)
                {
                    EnumDeclarationItem item = _lstItems[i];
                    string stObjectName;
                    if (_stObjectNamePrefix != null)
                        stObjectName = String.Format("{0}_{1}", _stObjectNamePrefix, item.OriginalName);
                    else
                        stObjectName = item.OriginalName;

                    IExpression initialValueExpression = null;
                    if (!string.IsNullOrEmpty(item.InitialValue))
                        initialValueExpression = lmHelp.Builder.ParseExpression(item.InitialValue, true);

                    // type is unused anyway, so setting a placeholder might do
                    pou.DeclareVariable(new CodeGeneration.Variable(stObjectName, "DUMMY", VarFlag.OutMask, initialValueExpression));
                }
            }

            #endregion
            /// <summary>
            /// Enums never turn children into struct members; their values are held in _lstItems
            /// instead.
            /// </summary>
            protected override bool IgnoreDutGeneration(IDataSourceItem item)
            {
                return true;
            }

			/// <summary>
			/// Makes both declaration paths use the enum's own value list instead of sorted
			/// members.
			/// </summary>
			public override bool HasOwnDeclarationImpl
			{
                get { return true; }
            }
            /// <summary>
            /// The enum base type is stored as given, without prefixing, because it names an
            /// elementary type rather than a generated one.
            /// </summary>
            protected override void AssignBaseType(string stBaseType, ArrayList alTypes, string stObjectName)
            {
                _stBaseType = stBaseType;
            }

        }

        #endregion

        #region ConstantAwareDUTEntry

        /// <summary>
        /// Entry for a type that has constant children: it becomes a function block, so the textual
        /// form can close the input section and open a VAR CONSTANT block for the constants.
        /// </summary>
        internal class ConstantAwareDUTEntry : DutEntry
        {
            public ConstantAwareDUTEntry(IDataSourceItem parent, ChildTypesDutCollection allDuts, string stName, Guid gd, ArrayList alTypes, string stObjectName)
                : base(parent, allDuts, stName, gd, alTypes, stObjectName)
            {
            }

		    internal override BasePOU CreatePOU(LanguageModelHelper lmHelp)
		    {
		        FunctionBlock pou = new FunctionBlock(Name, Guid);

		        if(!string.IsNullOrEmpty(_stBaseType))
		        {
		            pou.BaseExpression = lmHelp.Builder.ParseExpression(_stBaseType, true);
		        }

		        return pou;
		    }

            /// <summary>
            /// From the compiler version checked here on, the non-constant members are declared as
            /// inputs; otherwise the base output flag is used.
            /// </summary>
            internal override VarFlag VariableDeclarationType
            {
                get { return CompilerVersions.GE_V35_4 ? VarFlag.InMask : base.VariableDeclarationType; }
            }

            [Obsolete("Textual language model is no longer up to date. Use CreatePOU instead")]
            public override string DeclarationStartSnippet
            {
                get
                {
                    string extendsSnippet = string.Empty;
                    if (!string.IsNullOrEmpty(_stBaseType))
                    {
                        extendsSnippet = " EXTENDS " + _stBaseType;
                    }
                    return String.Format("FUNCTION_BLOCK {0}{1}\r\nVAR_INPUT", Name, extendsSnippet);
                }
            }

            [Obsolete("Textual language model is no longer up to date. Use CreatePOU instead")]
            public override string DeclarationEndSnippet{ get { return "END_VAR"; } }

            /// <summary>
            /// Called in the textual output between the non-constant and constant members; it
            /// closes VAR_INPUT and opens the constants section, whose END_VAR comes from
            /// DeclarationEndSnippet.
            /// </summary>
            [Obsolete("Textual language model is no longer up to date. Not necessary any more")]
            internal override void StartConstantsDeclaration(StringBuilder temp)
            {
                Debug.Assert(temp != null, "temp != null");
                temp.AppendLine("END_VAR");
                temp.AppendLine("VAR CONSTANT");
            }
        }
        #endregion

        #region LanguageModelProviderDUTEntry

        /// <summary>
        /// Entry whose language model comes from an external provider object named by guid in the
        /// item's attributes. The provider receives the object prefix, the application path and the
        /// sorted members, and produces the types itself.
        /// </summary>
        internal class LanguageModelProviderDUTEntry : DutEntry
        {
            internal static readonly Guid OBJECT_MANAGER_UTILITIES = new Guid("{41892AE0-6612-4007-9931-DD544013765F}");

            private IMetaObject _moDataSourceLanguageModelProvider;
            private string _stPrefix;
            private string _stAppPath;

            internal LanguageModelProviderDUTEntry(IDataSourceItem parent, ChildTypesDutCollection allDuts, string stName, Guid gd, ArrayList alTypes, string stObjectName, int iProjectHandle, Guid gdDataSourceLanguageModelProvider, IDataSourceItem sentinel)
                : base(parent, allDuts, stName, gd, alTypes, stObjectName)
            {
                // If the provider guid does not resolve, the provider stays null and both append
                // methods then produce nothing for this entry.
                try
                {
                    _moDataSourceLanguageModelProvider = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gdDataSourceLanguageModelProvider);
                }
                catch (InvalidObjectGuidException)
                {
                    _moDataSourceLanguageModelProvider = null;
                }
                _stPrefix = stObjectName;

                // The application path ends with a dot so the provider can put variable names
                // directly after it, e.g. an application item path "Dev.App" gives "Dev.App.".
                IDataSourceItem appItem = FindApplicationDataSourceItem(iProjectHandle, sentinel);
                if(appItem != null)
                {
                    _stAppPath = string.Format("{0}.", appItem.Path);
                }
            }

            /// <summary>
            /// Finds the appropriate overall application DS item in view model path.
            /// </summary>
            /// 
            /// <remarks>
            /// Python DS is modelled as subtree of an application.
            /// 
            /// However, its original data source is indirectly linked via guid from that application.
            /// 
            /// Therefore, the original visualization may be placed anywhere within a project.
            /// 
            /// For instance, the application may be placed in a subfolder of device.application.
            /// 
            /// </remarks>
            private IDataSourceItem FindApplicationDataSourceItem(int iProjectHandle, IDataSourceItem dataSourceItem)
            {
                // Depth-first search from the given item: returns the item itself when its meta
                // object type implements IApplicationObject, otherwise the first match among its
                // children in child order, or null if the subtree has none.
                IDataSourceItem foundItem = null;

                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, dataSourceItem.Guid);

                // check, if app. is found in vm path
                if(typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    foundItem = dataSourceItem;
                }
                else
                {
                    bool found = false;

                    int pChilds = dataSourceItem.ChildCount;
                    int i = 0;

                    // search all children
                    while(!found && i < pChilds)
                    {
                        // The loop stops at the first child subtree that yields a result, so a
                        // later matching sibling is never visited.
                        IDataSourceItem child = dataSourceItem.GetChild(i);
                        foundItem = FindApplicationDataSourceItem(iProjectHandle, child);

                        if (foundItem == null) i++;
                        else found = true;
                    }
                }

                return foundItem;
            }

            [Obsolete("Textual language model is no longer up to date. Use AppendLanguageModel instead")]
            internal void AppendLanguageModelTextual(XmlWriter writer, ICollection<IDutEntryMember> dutMembers)
            {
                // The textual path only supports textual providers; the returned text is written
                // raw into the XML output, unchanged.
                if (_moDataSourceLanguageModelProvider != null && _moDataSourceLanguageModelProvider.Object is ITextualDataSourceLanguageModelProvider)
                {
                    string stDUT = ((ITextualDataSourceLanguageModelProvider)_moDataSourceLanguageModelProvider.Object).GetLanguageModel(_stPrefix, _stAppPath, dutMembers);
                    writer.WriteRaw(stDUT);
                }
            }

            internal void AppendLanguageModel(ICollection<IDutEntryMember> dutMembers, LanguageModelContainer lmContainer)
            {
                Debug.Assert(dutMembers != null, "dutMembers != null");
                Debug.Assert(lmContainer != null, "lmContainer != null");

                // A structured provider is preferred and writes directly into the container's
                // result. A textual provider's output is wrapped in a language-model root element,
                // parsed, and its data types, global variable lists and POUs are copied into the
                // result one by one.
                if (_moDataSourceLanguageModelProvider != null)
                {
                    IStructuredDataSourceLanguageModelProvider structuredProvider = _moDataSourceLanguageModelProvider.Object as IStructuredDataSourceLanguageModelProvider;
                    ITextualDataSourceLanguageModelProvider textualProvider = _moDataSourceLanguageModelProvider.Object as ITextualDataSourceLanguageModelProvider;
                    if(structuredProvider != null)
                    {
                        structuredProvider.GetLanguageModel(_stPrefix, _stAppPath, dutMembers, lmContainer.Result, lmContainer.LMHelp.Builder);
                    }
                    else if (textualProvider != null)
                    {
                        string dataSourceLanguageModelProvider = textualProvider.GetLanguageModel(_stPrefix, _stAppPath, dutMembers);

                        // The extra 30 characters of capacity cover the opening and closing
                        // wrapper tags and line breaks.
                        LStringBuilder lmTextual = new LStringBuilder(dataSourceLanguageModelProvider.Length + 30);
                        lmTextual.AppendLine("<language-model>");
                        lmTextual.AppendLine(dataSourceLanguageModelProvider);
                        lmTextual.AppendLine("</language-model>");

                        ILanguageModel lm = lmContainer.LMHelp.Builder.CreateLanguageModelOfXml(lmTextual.ToString(), null);

                        Debug.Assert(lm != null, "lm != null");

                        foreach (ILMDataType dataType in lm.DataTypes)
                        {
                            lmContainer.Result.AddDataType(dataType);
                        }

                        foreach (ILMGlobVarlist varList in lm.GlobalVariableLists)
                        {
                            lmContainer.Result.AddGlobalVariableList(varList);
                        }

                        foreach (ILMPOU pou in lm.Pous)
                        {
                            lmContainer.Result.AddPou(pou);
                        }
                    }
                }
            }
        }
        #endregion

		/// <summary>
		/// compare function for dut members for sorting
		/// </summary>
		private class DutEntryMemberComparer : IComparer
		{
		    #region Implementation of IComparer

            /// <summary>
            /// Orders members by ascending Offset only; throws if either object is not a
            /// DutEntryMember, so the list must hold only members.
            /// </summary>
            public int Compare(object x, object y)
			{
				DutEntryMember member1 = x as DutEntryMember;
				DutEntryMember member2 = y as DutEntryMember;
				if(member1 == null || member2 == null)
					throw new InvalidOperationException("Cannot compare objects that are not of type DutEntryMember");

				if(member1.Offset < member2.Offset)
					return -1;
				if(member1.Offset > member2.Offset)
					return 1;
				return 0;
			}

		    #endregion
		}
        /// <summary>
        /// One member of a generated type: name, resolved type, offset, property flag and optional
        /// constant initial value. The offset value also decides which declaration group the member
        /// goes into.
        /// </summary>
        [DebuggerDisplay("DutEntryMember: {Variable} ({Type})")]
        internal class DutEntryMember: IDutEntryMember
        {
            #region Private fields

            /// <summary>
            /// Offset is either a real memory offset, -1 for a member without one, or InvalidOffset
            /// for constants; ConstValue is null for every non-constant member.
            /// </summary>
            public string Variable;
		    public string Type;
		    public int Offset;
            public bool IsProperty = false;
		    public string ConstValue;
            #endregion

            #region Constructors

            /// <summary>
            /// Used for volatile variables: the offset is taken from the item, and bProperty marks
            /// members monitored through a call.
            /// </summary>
            public DutEntryMember(string var, string type, int nOffset, bool bProperty)
			{
				Variable = var;
				Type = type;
				Offset = nOffset;
				IsProperty = bProperty;
				ConstValue = null;
			}

			/// <summary>
			/// Offset -1 means no relative offset attribute, but the member is still declared in
			/// the first group.
			/// </summary>
			public DutEntryMember(string var, string type)
			{
				Variable = var;
				Type = type;
				Offset = -1;
				IsProperty = false;
				ConstValue = null;
			}

			/// <summary>
			/// InvalidOffset routes the member into the constants group, and ConstValue becomes its
			/// initial value.
			/// </summary>
			public DutEntryMember(string var, string type, string constInitValue)
			{
				Variable = var;
				Type = type;
				Offset = InvalidOffset;
				IsProperty = false;
				ConstValue = constInitValue;
			}

            #endregion

		    #region Overridden methods

            /// <summary>
            /// Offset is ignored, so two members differing only in offset are equal; Variable and
            /// Type must be non-null or this throws.
            /// </summary>
            public override bool Equals(object obj)
			{
				DutEntryMember member = obj as DutEntryMember;
				if(member == null)
					return false;

				if (!member.Variable.Equals(Variable))
					return false;

				if (!member.Type.Equals(Type))
					return false;

				if (member.IsProperty != IsProperty)
					return false;

			    return string.Equals(member.ConstValue, ConstValue);
			}

			/// <summary>
			/// XOR over the same fields that Equals compares, skipping a null ConstValue, so equal
			/// members always get equal hashes.
			/// </summary>
			public override int GetHashCode()
			{
				int code = Variable.GetHashCode();
				code ^= Type.GetHashCode();
				code ^= IsProperty.GetHashCode();
				if(ConstValue != null)
					code ^= ConstValue.GetHashCode();
				return code;
			}

            #endregion

		    #region Implementation of IDutEntryMember

            public string GetVariable()
            {
                return Variable;
            }

            /// <summary>
            /// Hides object.GetType for callers using a DutEntryMember or IDutEntryMember
            /// reference; it returns the type string, not the runtime Type.
            /// </summary>
            public string GetType()
            {
                return Type;
            }

            public int GetOffset()
            {
                return Offset;
            }

            #endregion
        }


        #endregion

        #region Public methods

        /// <summary>
        /// checks if the collection contains the given object as DutEntryKey
        /// </summary>
        public bool ContainsDut(IDataSourceItem itemParent)
        {
            // Builds a key from the item, so it returns true for any item whose type resolves to
            // an already stored type name, not just for the same item.
            if (itemParent == null)
            {
                throw new ArgumentNullException("itemParent");
            }
            return _htEntries.ContainsKey(new DutEntryKey(itemParent));
        }

        /// <summary>
        /// Resolves the application that owns the meta object; throws when there is no meta object
        /// or no owning application is found.
        /// </summary>
        private Guid ApplicationGuid(IMetaObject metaObject)
        {
            if (metaObject == null)
                throw new InvalidOperationException("This object does not belong to a meta object.");

            Guid gdApp = Common.GetApplicationGuid(metaObject.ProjectHandle, metaObject.ObjectGuid);
            if (gdApp == Guid.Empty)
                throw new InvalidOperationException("DataSource.ApplicationGuid, Application not found");

            return gdApp;
        }

        /// <summary>
        /// Creates entries for itemParent and, first, its structural descendants, and returns the
        /// name to use for itemParent's type. The name is returned even when no new entry is stored
        /// because the key already exists or the item is skipped.
        /// </summary>
        public string CreateDut(IDataSourceItem itemParent, ICompileNameInfoProvider infoProv, bool b2ndLevelNode, string stBaseDutName, IMetaObject metaObject, ArrayList alTypes, string stObjectName, IDataSourceItem sentinel)
        {
            Debug.Assert(!(itemParent is IVariableDataSourceItem));
            if (itemParent == null)
                throw new ArgumentNullException("itemParent");
            if (infoProv == null)
                throw new ArgumentNullException("infoProv");

            Guid gdApp = ApplicationGuid(metaObject);

            Debug.Assert(metaObject != null);

            string stBaseName;
            string stReturnName;

            // Second-level nodes get names derived from the meta object and item names; the false
            // variant is the visible type name, the true variant only seeds the language model
            // guid. Other nodes use one generated name for both.
            if (b2ndLevelNode)
            {
                stReturnName = infoProv.Get2ndLevelName(metaObject.Name, itemParent.Name, false);
                stBaseName = infoProv.Get2ndLevelName(metaObject.Name, itemParent.Name, true);
            }
            else
            {
                stReturnName = stBaseName = infoProv.GetNextNormalName(stBaseDutName, itemParent.HasAttribute("OriginalDataSourceType"));
            }

            // Besides the root item, at most one second-level node is expected per collection; the
            // assertion checks this only in debug builds.
            if (b2ndLevelNode && !(itemParent is SymbolTypeRootDataSourceItem))
            {
                _i2ndLevelNodeCount++;
                Debug.Assert(_i2ndLevelNodeCount <= 1, "Denkfehler");
            }

            // Children are processed before the parent's own entry is stored, so nested types are
            // registered first, and the parent's member type names can refer to them.
            if (!itemParent.HasAttribute("DataSourceIgnoreChilds"))
                RecCreateDuts(itemParent, infoProv, metaObject, alTypes, stObjectName, sentinel);

            // Only the first item of a type creates an entry; later items of the same type reuse
            // it, and root items never get one.
            DutEntryKey key = new DutEntryKey(itemParent);
            if (!_htEntries.ContainsKey(key) && !(itemParent is SymbolTypeRootDataSourceItem))
            {
                string stType = itemParent.GetAttributeValue("OriginalDataSourceType");
                // Items marked as original copies keep their existing type and get no generated
                // entry.
                if (stType == null || !stType.Equals("original"))
                {
                    Guid gdTrace = Guid.Empty;
                    // Trace copies get a second guid, derived from the base name with a fixed
                    // suffix, used as the id of their FB_Init method.
                    if(stType != null && stType.Equals("duplicate_tracefb"))
                    {
                        gdTrace = infoProv.GetLanguageModelGuid(stBaseName+"duplicate_tracefb");
                    }
                    // Entries for data source copies get a null object name, so neither the member
                    // types nor the base type are prefixed.
                    bool isForDataSourceChild = itemParent.HasAttribute("OriginalDataSourceType");
                    var dutEntry = DutEntry.CreateDutEntry(itemParent, this, stReturnName, infoProv.GetLanguageModelGuid(stBaseName), alTypes, isForDataSourceChild ? null : stObjectName, gdTrace, metaObject.ProjectHandle, gdApp, sentinel);
                    // A second-level data source copy stands for a single instance, whose
                    // qualified name becomes the singleton target.
                    if (b2ndLevelNode && isForDataSourceChild)
                        dutEntry.SingletonInstance = itemParent.QualifiedName;
                    _htEntries[key] = dutEntry;
                }
            }

            // Trend recording items always get a freshly created entry, replacing any stored one
            // for the key, even for root or original items and without the singleton and trace
            // data set above.
            if (itemParent.HasAttribute("TrendRecording"))
            {
                bool isForDataSourceChild = itemParent.HasAttribute("OriginalDataSourceType");
                var dutEntry = DutEntry.CreateDutEntry(itemParent, this, stReturnName, infoProv.GetLanguageModelGuid(stBaseName), alTypes, isForDataSourceChild ? null : stObjectName, Guid.Empty, metaObject.ProjectHandle, gdApp, sentinel);
                _htEntries[key] = dutEntry;
			}
			return stReturnName;
		}


        /// <summary>
        /// Returns the new enum entry, or null when an entry for the same key already exists. The
        /// guid is derived from the visible name itself, unlike CreateDut's separate base name.
        /// </summary>
        public DutEntry CreateEnum(IDataSourceItem itemParent, ICompileNameInfoProvider infoProv
										, string stBaseDutName, IMetaObject metaObject, ArrayList alTypes, string stObjectName)
        {
            DutEntryKey key = new DutEntryKey(itemParent);
			if (!_htEntries.ContainsKey(key))
			{
				string stDutName = infoProv.GetNextNormalName(stBaseDutName, itemParent.HasAttribute("OriginalDataSourceType"));
				DutEntry dut = DutEntry.CreateEnumEntry(itemParent, this, stDutName, infoProv.GetLanguageModelGuid(stDutName), alTypes, stObjectName);
				_htEntries[key] = dut;
                return dut;
			}
            return null;
        }


		public string GetDutName(IDataSourceItem itemParent)
		{
            if (itemParent == null)
            {
                throw new ArgumentNullException("itemParent");
            }
            // The Hashtable indexer yields null for a missing key, which is reported as an
            // out-of-range argument.
            DutEntry entry = (DutEntry)_htEntries[new DutEntryKey(itemParent)];
			if(entry == null)
				throw new ArgumentOutOfRangeException("itemParent");
			return entry.Name;
		}

        /// <summary>
        /// obsolete
        /// </summary>
        [Obsolete("Textual language model is no longer up to date. Use AllDUTDeclarations instead")]
		public string AllDutDeclarationsLmm(string stMsgGuidPragma)
		{
			StringWriter swRes		= new StringWriter();
			XmlTextWriter writer	= new XmlTextWriter(swRes);

            // Hashtable enumeration order is not insertion order, so the order of the emitted
            // types is not defined by creation order.
            foreach (DutEntry dut in _htEntries.Values)
            {
                if (dut is LanguageModelProviderDUTEntry)
                {
                    ((LanguageModelProviderDUTEntry)dut).AppendLanguageModelTextual(writer, dut.Members);
                }
                else
                {
                    writer.WriteStartElement(dut.LanguageModelTypeTag);
                    writer.WriteAttributeString("id", XmlConvert.ToString(dut.Guid));
                    writer.WriteAttributeString("name", dut.Name);

                    StringBuilder temp = new StringBuilder();
                    temp.Append(stMsgGuidPragma);
                    string stSingleton = string.Empty;
                    if (dut.SingletonInstance != null)
                    {
                        // AddCompilerPragmaInited
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 4))
                            stSingleton += "{attribute 'global_init_slot' := '70000'}";
                        stSingleton += string.Format("{{attribute 'singleton' := '{0}'}}", dut.SingletonInstance);
                    }
                    temp.AppendFormat("{{implicit on}}\r\n{0}\r\n", stSingleton);
                    if (CompilerVersions.GE_V34_1 && dut.LibraryId != null && dut.OriginalSignatureName != null)
                    {
                        if (dut.OriginalSignatureName != null)
                            temp.AppendLine(String.Format("{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_SIGNATURE_OVERLOAD, dut.OriginalSignatureName));
                        if (dut.LibraryId != string.Empty)
                            temp.AppendLine(String.Format("{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_SIGNATURE_OVERLOAD_LIBRARY, dut.LibraryId));
                    }
                    temp.AppendLine(dut.DeclarationStartSnippet);
                    // Enum entries write their value list; the others emit members in three
                    // groups: members with offsets in sorted order, then properties, then
                    // constants.
                    if (dut.HasOwnDeclarationImpl)
                    {
                        dut.AppendOwnDeclaration(temp);
                    }
                    else
                    {
                        bool compilerVersionGE32120 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 20);
                        // --- Offset Member, properties and constants for declaration
                        List<DutEntryMember> alPropertyMembers = new List<DutEntryMember>();
                        List<DutEntryMember> alConstMembers = new List<DutEntryMember>();
                        foreach (DutEntryMember member in dut.Members)
                        {
                            // InvalidOffset members go to the property or constant lists. Property
                            // grouping requires the compiler version flag, so on older versions a
                            // property member with no constant value is not written at all.
                            if (member.Offset == InvalidOffset)
                            {
                                if (CompilerVersions.GE_V34_1 && member.IsProperty)
                                    alPropertyMembers.Add(member);
                                else if (member.ConstValue != null)
                                    alConstMembers.Add(member);
                            }
                            else
                            {
                                DeclareVariable_Textual(temp, compilerVersionGE32120, member);
                            }
                        }
                        foreach (DutEntryMember member in alPropertyMembers)
                        {
                            DeclareVariable_Textual(temp, compilerVersionGE32120, member);
                        }
                        // Between the property and constant groups the entry may close the current
                        // section and open a constants section; only constant-aware entries do
                        // this.
                        dut.StartConstantsDeclaration(temp);
                        foreach (DutEntryMember member in alConstMembers)
                        {
                            DeclareVariable_Textual(temp, compilerVersionGE32120, member);
                        }
                    }
                    temp.AppendLine(dut.DeclarationEndSnippet);
                    temp.AppendLine("{implicit off}");

                    writer.WriteElementString("interface", temp.ToString());
                    // Only trace entries return a body, so other elements contain just the
                    // interface.
                    string bi = dut.BodyIfNeeded;
                    if (bi != null)
                        writer.WriteElementString("body", bi);
                    writer.WriteEndElement();
                    dut.DoAdditionalLanguageModelEntries(writer);
                }
            }
			writer.Close();
			return swRes.ToString();
		}

        /// <summary>
        /// obsolete
        /// </summary>
        [Obsolete("Textual language model is no longer up to date. Use DeclareVariable instead")]
        private static void DeclareVariable_Textual(StringBuilder sbTemp, bool bCompilerVersionGE32120, DutEntryMember member)
		{			
			// With the newer compiler flag each non-constant member gets the DataServerImage
			// attribute, a relative offset attribute when it has a real offset, and constants get
			// their initial value, e.g. offset 8 for "x : INT" gives both attributes and then "x :
			// INT;".
			if(bCompilerVersionGE32120)
			{
				if(member.ConstValue == null)
					sbTemp.AppendFormat("\t{{attribute '{0}'}}\r\n\t", "DataServerImage");

				if(member.Offset != -1 && member.Offset != InvalidOffset)
					sbTemp.AppendFormat("{{attribute '{0}' := '{1}'}}\r\n\t", CompileAttributes.ATTRIBUTE_RELATIVE_OFFSET, member.Offset);
                sbTemp.AppendFormat("{0} : {1}", member.Variable, member.Type);
                if (member.ConstValue != null)
                    sbTemp.AppendFormat(" := {0}", member.ConstValue);
                sbTemp.AppendLine(";");
			}
			else
			{
				// Under the older format, members with InvalidOffset, i.e. constants and
				// properties, are not written; offset -1 members get only the DataServerImage
				// attribute.
				if(member.Offset != -1 && member.Offset != InvalidOffset)
					sbTemp.AppendFormat("\t{{attribute '{0}'}}\r\n{{attribute '{4}' := '{3}'}}\r\t{1} : {2};\r\n", 
					                    "DataServerImage", member.Variable, member.Type, member.Offset, CompileAttributes.ATTRIBUTE_RELATIVE_OFFSET);
				else if(member.Offset != InvalidOffset)
                    sbTemp.AppendFormat("\t{{attribute '{0}'}}\r\n\t{1} : {2};\r\n", "DataServerImage", member.Variable, member.Type);
			}
		}

        /// <summary>
        /// Iterator: nothing runs until the caller enumerates it. Provider entries write into
        /// lmContainer and yield nothing, so the yielded POUs do not include them.
        /// </summary>
        internal IEnumerable<BasePOU> AllDUTDeclarations(LanguageModelContainer lmContainer, Guid messageGuid)
        {
            Debug.Assert(lmContainer != null, "lmContainer != null");

            foreach (DutEntry entry in _htEntries.Values)
            {
                LanguageModelProviderDUTEntry lanProvEntry = entry as LanguageModelProviderDUTEntry;
                if (lanProvEntry != null)
                {
                    lanProvEntry.AppendLanguageModel(entry.Members, lmContainer);
                    continue;
                }

                LanguageModelHelper lmHelp = lmContainer.LMHelp;
                BasePOU pou = entry.CreatePOU(lmHelp);
                // All generated POUs share the given message guid.
                pou.MessageGuid = messageGuid;

                // Singleton entries get the global init slot and singleton attributes with no
                // compiler version check.
                if (entry.SingletonInstance != null)
                {
                    pou.AddAttribute(new CodeGeneration.Attribute(CompileAttributes.ATTRIBUTE_GLOBAL_INIT_SLOT, "70000"));
                    pou.AddAttribute(new CodeGeneration.Attribute("singleton", entry.SingletonInstance));
                }

                // Here the overload attributes depend only on the library id and signature name,
                // not on a compiler version check.
                if (entry.LibraryId != null && entry.OriginalSignatureName != null)
                {
                    pou.AddAttribute(new CodeGeneration.Attribute(CompileAttributes.ATTRIBUTE_SIGNATURE_OVERLOAD, entry.OriginalSignatureName));

                    if (entry.LibraryId != string.Empty)
                    {
                        pou.AddAttribute(new CodeGeneration.Attribute(CompileAttributes.ATTRIBUTE_SIGNATURE_OVERLOAD_LIBRARY, entry.LibraryId));
                    }
                }

                if (entry.HasOwnDeclarationImpl)
                {
                    entry.AppendOwnDeclarations(pou, lmHelp);
                }
                else
                {
                    // --- Offset Member, properties and constants for declaration
                    List<DutEntryMember> alPropertyMembers = new List<DutEntryMember>();
                    List<DutEntryMember> alConstMembers = new List<DutEntryMember>();
                    // Same three groups as the textual form, but properties are always grouped
                    // regardless of compiler version.
                    foreach (DutEntryMember member in entry.Members)
                    {
                        if (member.Offset == InvalidOffset)
                        {
                            if (member.IsProperty)
                                alPropertyMembers.Add(member);
                            else if (member.ConstValue != null)
                                alConstMembers.Add(member);
                        }
                        else
                        {
                            // Members whose type name contains the trend recording marker, checked
                            // case-insensitively, are not declared.
                            if (!member.Type.ToUpperInvariant().Contains("__TRENDRECORDING"))
                            {
                                pou.DeclareVariable(DeclareVariable(member, entry.VariableDeclarationType, lmHelp));
                            }
                        }
                    }
                    foreach (DutEntryMember member in alPropertyMembers)
                    {
                        pou.DeclareVariable(DeclareVariable(member, entry.VariableDeclarationType, lmHelp));
                    }
                    foreach (DutEntryMember member in alConstMembers)
                    {
                        // Constants always use the Constant flag, ignoring the entry's
                        // VariableDeclarationType.
                        pou.DeclareVariable(DeclareVariable(member, VarFlag.Constant, lmHelp));
                    }
                }
                // Runs last, after all declarations; only trace entries add a body and method
                // here.
                entry.AssignImplementationIfNeeded(pou, lmHelp);
                yield return pou;
            }
        }

        /// <summary>
        /// Builds the variable with the same attribute rules as the textual form: DataServerImage
        /// for non-constants, a relative offset only for real offsets, and a parsed initial value
        /// for constants.
        /// </summary>
        private Variable DeclareVariable(DutEntryMember member, VarFlag varFlag, LanguageModelHelper lmHelp)
        {
            Debug.Assert(member != null, "member != null");
            Debug.Assert(lmHelp != null, "lmHelp != null");

            var variable = new Variable(member.Variable, member.Type, varFlag);

            if(member.ConstValue == null)
            {
                variable.AddAttribute(new CodeGeneration.Attribute("DataServerImage"));
            }

            if(member.Offset != -1 && member.Offset != InvalidOffset)
            {
                variable.AddAttribute(new CodeGeneration.Attribute(CompileAttributes.ATTRIBUTE_RELATIVE_OFFSET, member.Offset.ToString()));
            }

            if(member.ConstValue != null)
            {
                variable.OptInitialValue = lmHelp.Builder.ParseExpression(member.ConstValue, true);
            }

            return variable;
        }

        /// <summary>
        /// Checks if the given signature exists in one of the precompile contexts
        /// </summary>
        /// <param name="stName">name of the sig ('SignatureDeclaration', poly: 'Libname::SignatureDeclaration')</param>
        /// <param name="bSearchInLibraries">search in all libraries</param>
        /// <param name="bSearchInResources">search in all (precompile) resources.</param>
        /// <param name="guidApp">search in local signature of the given application</param>
        /// <returns>the signature declaration if the signature is found, else null</returns>
        public static ISignature FindSignature(string stName, bool bSearchInLibraries, bool bSearchInResources, Guid guidApp)
        {
            // Searches the selected precompile contexts in order: the first signature with a
            // non-empty All list is returned at once, one with an empty list is kept as a
            // fallback, and a later empty one replaces an earlier one.
            try
            {
                IPreCompileContext[] preCompileContexts = AllPrecompileContexts(bSearchInLibraries, bSearchInResources);
                ISignature sigRef = null;
                for (int i = 0; i < preCompileContexts.Length; i++)
                {
                    IPreCompileContext context = preCompileContexts[i];
                    ISignature sigFound = context.GetSignature(stName);
                    if (sigFound != null)
                    {
                        if (sigFound.All.Length == 0)
                            sigRef = sigFound;
                        else
                            return sigFound;
                    }
                }
                // The application's own context is only searched when no fallback was found and an
                // application guid is given; its local scope result is returned even if null.
                if (sigRef == null && guidApp != Guid.Empty)
                {
                    IPreCompileContext globalContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApp);
                    if (globalContext != null)
                        return globalContext.CreatePrecompileScope(Guid.Empty).FindSignatureLocal(stName);
                }
                return sigRef;
            }
            catch
            {
                // Any exception during the search, including a failure to get the contexts, gives
                // null instead of propagating.
                return null;
            }
        }

        private static IPreCompileContext[] AllPrecompileContexts(bool bSearchInLibraries, bool bSearchInResources)
        {
            return APEnvironment.LanguageModelMgr.AllPreCompileContexts(bSearchInResources, bSearchInLibraries);
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Walks direct children only: variables are skipped, arrays of structures create an entry
        /// for the first element named after the array's base type, other arrays are searched
        /// recursively, and every other child goes through CreateDut, which recurses further.
        /// </summary>
        private void RecCreateDuts(IDataSourceItem itemParent, ICompileNameInfoProvider infoProv, IMetaObject metaObject, ArrayList alTypes, string stObjectName, IDataSourceItem sentinel)
        {
            foreach (IDataSourceItem item in itemParent.GetItems())
            {
                if ((item is IVariableDataSourceItem))
                    continue;
                if (item is IArrayDataSourceItem)
                {
                    // Only the first element is used, because all elements of an array share one
                    // type and therefore one key.
                    if (item.ChildCount > 0 && item.GetItems()[0] is IStructuralDataSourceItem)
                    {
                        CreateDut(item.GetItems()[0], infoProv, false, ((IArrayDataSourceItem)item).BaseType, metaObject, alTypes, stObjectName, sentinel);
                    }
                    else if(item is IArrayDataSourceItem)
                    {
                        RecCreateDuts(item, infoProv, metaObject, alTypes, stObjectName, sentinel);
                    }
                    continue;
                }

                // The child's declared type is the base for the generated name, so children with
                // the same type reach CreateDut with the same base.
                CreateDut(item, infoProv, false, item.Type, metaObject, alTypes, stObjectName, sentinel);
            }
        }

        #endregion

        #region private stuff
        /// <summary>
        /// Maps DutEntryKey to DutEntry; it is filled by CreateDut and CreateEnum and read by the
        /// lookup and declaration methods.
        /// </summary>
        private Hashtable			_htEntries = new Hashtable();
		/// <summary>
		/// Counts second-level nodes that are not roots, for the debug check in CreateDut.
		/// </summary>
		private int					_i2ndLevelNodeCount = 0;
		
		/// <summary>
		/// Equal to int.MaxValue; marks members without a memory offset, so they sort last and fall
		/// into the property or constant groups.
		/// </summary>
		const int InvalidOffset = 2147483647; // disturbs us GetHashCode and should not exist
		#endregion

	}

}
