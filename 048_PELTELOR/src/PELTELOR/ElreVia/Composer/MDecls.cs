/*
 * Reads every module declaration that the given project can see and turns it into declarations and
 * modules in a module repository. Read drives the steps in order: ScanProject parses the
 * declaration text of each visible project, TopoSort orders the results so that an imported
 * declaration comes before the ones that import it, and MDeclAnalyzer analyzes and checks each
 * one. FromMDecl then builds an IModule from the MetaData, Toplevel, Parameters, Slots, Io,
 * VarArrays, InstRefs and Proxies sections of each checked declaration. PrepareDeclSpec and
 * InsertInsertedSecs wrap the specifications of the composer extensions with each extension's
 * prefix before analysis uses them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationComposer;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using System.Diagnostics;
using DPath=PELTELOR.ElreVia.Utilities.DPath;
using core=PELTELOR.ElreVia.Core;

// Unbenutzte Variablen nicht ausgeben
#pragma warning disable 0219
namespace PELTELOR.ElreVia.Composer {
	/// <summary>
	/// Module declaration lib
	/// </summary>
	internal static class MDecls {
   /// <summary>
   /// The library information that a buffered compile info holds, else new library information.
   /// </summary>
   public static PELTELOR.ElreVia.LanguageModelUtilities.IGetLibInformation GetLibInfoFromCI(ICompileInfo ci) {
      CompileInfoBuffered cib = ci as CompileInfoBuffered;
      return cib != null ? cib.LibInfo : CompileInfo.PCU.CreateLibInfo();
   }

   /// <summary>
   /// One scanned declaration: its parse result, the name of the object it came from and whether it
   /// is a standard or an extension module.
   /// </summary>
   public class MDeclInfo {
      public MDeclInfo( IMDeclSyn mdclSyn_, string stObjName_, EModuleType type_ ) {
         mdclSyn = mdclSyn_;
         stObjName = stObjName_;
         type = type_;
      }
      public IMDeclSyn mdclSyn;
      public string stObjName;
      public EModuleType type;
   }

		/// <summary>
		/// Graph node for TopoSort. An edge goes from an imported declaration to each declaration
		/// that imports it. The color marks depth-first state: White is unvisited, Gray is on the
		/// current path and Black is finished.
		/// </summary>
		private class MDeclNode {
			public enum EColor { White, Gray, Black };

			public MDeclNode( MDeclInfo mdi ) {
				m_mdi = mdi;
				m_color = EColor.White;			
				m_edges = new List<MDeclNode>();
			}
			MDeclInfo m_mdi;
			EColor m_color;
			List<MDeclNode> m_edges;
			public EColor Color {
				get { return m_color; }
				set { m_color = value; }
			}
			public void AddEdge( MDeclNode nd ) {
				m_edges.Add( nd );		
			}
			public IEnumerable<MDeclNode> Edges {
				get { return m_edges; }
			}
			public MDeclInfo DeclInfo {
				get { return m_mdi; }
			}
		}


		[DebuggerDisplay("Invalid Position")]
		private class InvldPos : ISourcePos {
			public int ProjectHandle { get { return -1; } }

			public Guid ObjectGuid { get { return System.Guid.Empty; } }

			public long PositionId { get { return -1; } }

			public short Offset { get { return 0; } }

			public short Length { get { return 0; } }
		}
		/// <summary>
		/// Clears the repository and then fills it in order: module paths first, then analyzed
		/// declarations, then module metadata. Progress goes to cb as one task per phase, and
		/// timing info messages go to msgs. If the sort fails, the method returns early. At that
		/// point the repository holds only the module paths, and no total time is reported.
		/// </summary>
		public static void Read( int nProj, ICompileInfo ci, IModuleRepositoryW mrep, core.IProgressCallback cb, List<IMsg> msgs ) {
			Stopwatch swAll = new Stopwatch();
			swAll.Start();
			// Clearing first keeps results from an earlier read from mixing with this one.
			mrep.Clear();
			Stopwatch sw = new Stopwatch();
			sw.Start();

			cb.NextTask( Strings.ReadDecls_Task_Search_Desc, -1, Strings.ReadDecls_Task_Units );
			List<MDeclInfo> mdclInfos = new List<MDeclInfo>();
			Set<int> sNProjVisible = ComputePOUPoolProjectVisibility( nProj );
			foreach ( IProject proj in SystemInstances.Engine.Projects.Projects ) {
				if ( sNProjVisible.Contains( proj.Handle ) ) {
					foreach ( MDeclInfo mdi in ScanProject( cb, msgs, proj ) ) {
						// Each path is registered before any analysis runs, so import lookups
						// during analysis can resolve modules from every visible project.
						mrep.AddModulePath( nProj, mdi, msgs );
						mdclInfos.Add( mdi );
					}
				}
			}


			sw.Stop();
			InfoMsg( msgs, "[Scan] Time for searching: {0}", GenH.FormatTimespan( sw.Elapsed ) );

			Stopwatch swSort = new Stopwatch();
			swSort.Start();
			cb.NextTask( Strings.ReadDecls_Task_Sort_Desc, -1, Strings.ReadDecls_Task_Units );
			// Analysis has to follow import order. A duplicate module name or a cyclic import
			// stops the read here.
			if ( !TopoSort( mdclInfos, msgs ) ) { return; }
			swSort.Stop();
			InfoMsg( msgs, "[Scan] Time for sorting: {0}", GenH.FormatTimespan( swSort.Elapsed ) );

			Stopwatch swa = new Stopwatch();
			swa.Start();
			cb.NextTask( Strings.ReadDecls_Task_Analyze_Desc, -1, Strings.ReadDecls_Task_Units );
			// Standard modules use the specifications of every composer extension, prepared
			// without duplicate checks.
			IEnumerable<IDeclSpec> lDeclSpecs = DeclSpecs(GeneratorData.Extensions,false);
			// Extension modules use only the standard extension-module specification, under the
			// standard prefix.
			IEnumerable<IDeclSpec> declSpecsSuper = Fun.Tuple(new[]{PrepareDeclSpec(StandardExtension.DeclSpecExtensionModule, StandardExtension.SPrefix,null, false)});


			List<IModule> lMod = new List<IModule>();

			
			foreach ( MDeclInfo mdclInfo in mdclInfos ) {
				IMDeclSyn mdclSyn = mdclInfo.mdclSyn;
				cb.TaskProgress( mdclSyn.ModuleName.Name );
				// Chooses the specification set by module type. For example, a declaration found
				// as an IExtensionModuleDeclObject gets declSpecsSuper.
				IEnumerable<IDeclSpec> declSpecs = (mdclInfo.type == EModuleType.Standard ? lDeclSpecs : declSpecsSuper);
				AnalyzerArgs analyzerArgs = new AnalyzerArgs( ci, mrep, nProj, msgs );
				// The message list passed here is a new list that is not kept. The shared msgs
				// reach the analyzer only through analyzerArgs.
				IMDecl mdcl = MDeclAnalyzer.Analyze( analyzerArgs, mdclInfo.stObjName, mdclSyn, declSpecs, new List<IMsg>() );
				if ( mdcl != null && MDeclAnalyzer.Check( analyzerArgs, mdcl, declSpecs ) ) {
					IModule mod = FromMDecl( nProj, ci, (IMDecl)mdcl, declSpecs );
					// The declaration is registered whenever it passes the check, even when
					// FromMDecl returns null because the MetaData section is missing. Only built
					// modules go to lMod.
					mrep.AddDecl( mdcl, msgs );
					if ( mod != null ) {
						lMod.Add( mod );
					}
				}
			}
			swa.Stop();
			InfoMsg( msgs, "[Scan] Time for analyzing: {0}", GenH.FormatTimespan( swa.Elapsed ) );

			mrep.SetModuleMetaData( nProj, lMod, msgs );

			swAll.Stop();
			InfoMsg( msgs, "[Scan] Total time: {0}", GenH.FormatTimespan( swAll.Elapsed ) );
		}


		/// <summary>
		/// Adds an Info message whose position has project handle -1 and position id -1.
		/// </summary>
		private static void InfoMsg( IList<IMsg> msgs, string stFmt, params object[] args ) {
			msgs.Add( new Msg( ELogSeverity.Info, String.Format( stFmt, args ), new SourcePosC( -1, Guid.Empty, -1L, (short)0 ) ) );
		}


		/// <summary>
		/// The given project plus the project behind each of its pool libraries. A library item
		/// with no project adds nothing, and the set ignores repeated handles.
		/// </summary>
		private static Set<int> ComputePOUPoolProjectVisibility( int nProj ) {
			Set<int> sNProj = new Set<int>();
			sNProj.Add( nProj );
			foreach ( ILibManItem lmi in LibH.GetAllPoolLibs( nProj ) ) {
				var projPool = LibH.GetProjectFromLibManItem( lmi );
				if ( projPool != null ) { sNProj.Add( projPool.Handle ); }
			}
			return sNProj;
		}





		/// <summary>
		/// Prepares one wrapped specification per composer extension, prefixed with that
		/// extension's ExtensionPrefix.
		/// </summary>
		public static IEnumerable<IDeclSpec> DeclSpecs( IEnumerable<IComposerExtension> exts,bool bCheck) {
			return Fun.Map( ( IComposerExtension ce ) => PrepareDeclSpec( ce.DeclSpec, ce.ExtensionPrefix,ce, bCheck), exts );
		}


		
		/// <summary>
		/// Wraps each section specification of declSpec in a SecSpecPrefixWrapper carrying
		/// stPrefix, so entry names are qualified by that prefix. With bCheck, duplicate names in
		/// the specification and in the extension's own insert specifications throw before anything
		/// is inserted. Insert specifications from every IComposerExtension2 are then merged into
		/// the wrapped sections. The result keeps the original check and declaration creators.
		/// </summary>
		public static IDeclSpec PrepareDeclSpec( IDeclSpec declSpec, string stPrefix, IComposerExtension ce,bool bCheck) {
			IList<ISecSpec> lSec = new List<ISecSpec>();

			foreach ( ISecSpec secSpec in declSpec.SecSpecs ) {
				lSec.Add( new SecSpecPrefixWrapper( secSpec, stPrefix ) );
			}

			if ( bCheck ) {
				CheckForDuplicates( Fun.Cast<IEntrySpec>( declSpec.SecSpecs ), String.Format( "Application Composer: Duplicate entry names in the declaration specification (DeclSpecs) of '{0}': ", stPrefix ) );

				IComposerExtension2 ce2 = ce as IComposerExtension2;
				if ( ce2 != null ) {
					foreach ( IInsertDeclSpec insd in ce2.InsertDeclSpecs ) {
						CheckForDuplicates( insd.EntrySpecs, String.Format( "Application Composer: Duplicate entry names in the insert declaration specification (InsertDeclSpecs) of '{0}': ", ce2.ExtensionPrefix ) );
					}
				}
			}

			// A null extension, as for the standard extension-module specification, gives an empty
			// target prefix, which is used only in error text.
			InsertInsertedSecs( lSec, (ce!=null? ce.ExtensionPrefix : ""), bCheck );
			return new DeclPrefixSpec( new CheckDecl( declSpec.Check ),lSec, declSpec.DeclCreators );
		}


		/// <summary>
		/// Compares names case-insensitively through ToUpperInvariant. Each entry removes one copy
		/// of its name from the list and throws if another copy is still there. For example,
		/// entries "Desc" and "DESC" give the list [DESC, DESC]. The first entry removes one and
		/// still finds the other, so it throws. The check recurses into nested sections, and each
		/// level is checked on its own.
		/// </summary>
		public static void CheckForDuplicates( IEnumerable<IEntrySpec> ents, string stError ) {
			List<string> names = new List<string>( Fun.Map( ( IEntrySpec e ) => e.Name.ToUpperInvariant(), ents ) );
			foreach ( IEntrySpec entry in ents ) {
				names.Remove( entry.Name.ToUpperInvariant() );
				if ( names.Contains( entry.Name.ToUpperInvariant() ) ) {
					throw new Exception( String.Format( stError + "'{0}'", entry.Name ) );
				}
				if ( entry is ISecSpec ) {
					CheckForDuplicates( ( entry as ISecSpec ).EntrySpecs, stError );
				}
			}
		}

		/// <summary>
		/// For each insert specification of each IComposerExtension2, finds the target section in
		/// secs by its parent path. It appends the inserted entries wrapped with the inserting
		/// extension's prefix, not the target's. Inserts whose parent is not found are skipped
		/// without a message. Entries are wrapped by their most specific kind: section, definition,
		/// then plain entry.
		/// </summary>
		public static void InsertInsertedSecs( IList<ISecSpec> secs, string stTargetPrefix, bool bCheck ) {
			foreach ( IComposerExtension2 ce2 in AllComposerExtension2() ) {
				foreach ( IInsertDeclSpec insd in ce2.InsertDeclSpecs ) {
					DPath path = new DPath( insd.ParentSecPath );
					ISecSpec parent = FindSecByPath( path, 0, Fun.Cast<IEntrySpec>( secs ) );
					if ( parent != null ) {
						if ( bCheck ) {
							// Joins existing and inserted entries so that a name clash between the
							// target section and the insert throws.
							CheckForDuplicates( Fun.Join( parent.EntrySpecs, insd.EntrySpecs), String.Format( "Application Composer: Duplicate entry names of inserted (InsertDeclSpecs) and target declaration specification (DeclSpecs) of '{0}' and '{1}': ", ce2.ExtensionPrefix, stTargetPrefix ) );
						}
						foreach ( IEntrySpec es in insd.EntrySpecs ) {
							ISecSpec secSpec = es as ISecSpec;
							IDefSpec defSpec = es as IDefSpec;
							if ( secSpec != null ) {
								parent.EntrySpecs.Add( new SecSpecPrefixWrapper( secSpec, ce2.ExtensionPrefix  ) );
							} else if ( defSpec != null ) {
								parent.EntrySpecs.Add( new DefSpecPrefixWrapper( defSpec, ce2.ExtensionPrefix ) );
							} else {
								parent.EntrySpecs.Add( new EntrySpecPrefixWrapper( es, ce2.ExtensionPrefix ) );
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks path from component index cur through nested section specifications. A section
		/// name can span several components, and each must match case-insensitively. For example,
		/// with path A/B/C and a section named A/B, components 0 and 1 match. cur becomes 2 and the
		/// search goes on for C inside that section. A name that matches only partly, or that is
		/// longer than the rest of the path, is skipped. An empty path or no match gives null.
		/// </summary>
		public static ISecSpec FindSecByPath( DPath path, int cur, IEnumerable<IEntrySpec> secs ) {
			if ( path.NumComponents == 0 ) { return null; }
			foreach ( IEntrySpec es in secs ) {
				ISecSpec secspec = es as ISecSpec;
				if ( secspec != null ) {
					DPath pathEntry = new DPath( secspec.Name );
					int i;
					for ( i = 0 ; i < pathEntry.NumComponents && cur + i < path.NumComponents ; i++ ) {
						if ( !GenH.StrEqCI( path[cur + i], pathEntry[i] ) ) break;
					}
					if ( i == pathEntry.NumComponents ) {
						// The whole path is used up, so this section is the target.
						if ( cur + i == path.NumComponents ) { return secspec; }
						return FindSecByPath( path, cur + i, secspec.EntrySpecs );
					}
				}
			}
			return null;
		}

		private static IEnumerable<IComposerExtension2> AllComposerExtension2() {
			foreach ( IComposerExtension ce in GeneratorData.Extensions ) {
				IComposerExtension2 ce2 = ce as IComposerExtension2;
				if ( ce2 != null ) { yield return ce2; }
			}
		}

		/// <summary>
		/// Collects declarations from one project. Module declaration objects need a valid
		/// signature. An invalid signature, or an exception while validating it, is reported as an
		/// error on the object, and that object is skipped. Extension module declarations are read
		/// only from the primary project and skip the signature check. Text that fails to parse
		/// gives null and is left out.
		/// </summary>
		private static IEnumerable<MDeclInfo> ScanProject( core.IProgressCallback cb, List<IMsg> msgs, IProject proj ) {
			List<MDecls.MDeclInfo> mdils = new List<MDeclInfo>();
			foreach ( IModuleDeclObject mdclo in OH.EnumAllT<IModuleDeclObject>( proj.Handle ) ) {
				IMetaObject mo = mdclo.MetaObject;
				cb.TaskProgress( mo.Name );
				IMDeclSyn mdclSyn = null;
				try {
					if( !HasValidSignature( mdclo ) ) {
						string s = String.Format( Strings.Err_Invalid_Signature_1, mo.Name );
						msgs.Add( new Msg( ELogSeverity.Error, s, new SourcePosC( mo.ProjectHandle, mo.ObjectGuid, -1L ) ) );
						continue;
					}
				} catch( Exception ex ) {
					string stError = String.Format( Strings.Err_Validating_Signature_2, mo.Name, ex.Message );
					msgs.Add( new Msg( ELogSeverity.Error, stError, new SourcePosC( mo.ProjectHandle, mo.ObjectGuid, -1L ) ) );
					continue;
				}

				mdclSyn = Parse( mdclo.DeclText.Text, mo.ProjectHandle, mo.ObjectGuid, msgs );
				if( mdclSyn != null ) {
					mdils.Add( new MDeclInfo( mdclSyn, mo.Name, EModuleType.Standard ) );
				}
			}

			// extend module pool
			if ( proj.Primary ) {
				foreach ( IExtensionModuleDeclObject emdclo in OH.EnumAllT<IExtensionModuleDeclObject>( proj.Handle ) ) {
					IMetaObject mo = emdclo.MetaObject;
					cb.TaskProgress( mo.Name );
					IMDeclSyn mdclSyn = Parse( emdclo.DeclText.Text, mo.ProjectHandle, mo.ObjectGuid, msgs );
					if ( mdclSyn != null ) {
						mdils.Add( new MDeclInfo( mdclSyn, mo.Name, EModuleType.Extension ) );
					}
				}
			}


			return mdils;
		}

		/// <summary>
		/// Validates the declaration text against the signature stored with the object.
		/// </summary>
		private static bool HasValidSignature(IModuleDeclObject mdclo) {
			return Licensing.ValidateSignature( mdclo.DeclText.Text, mdclo.Signature );
		}





		// Topological sort
		private static bool TopoSort( List<MDeclInfo> mdclInfos, IList<IMsg> msgs ) {
			// Keys compare through CmpMDecl.
			var mdclNodes = new Dictionary<Pair<int,string>, MDeclNode>( new CmpMDecl() );
			foreach ( var mdclInfo in mdclInfos ) { 
				IMDeclSyn mdclSyn = mdclInfo.mdclSyn; 
				var key = Fun.Pair(mdclSyn.Pos.ProjectHandle, mdclSyn.ModuleName.Name);
				// The first duplicate stops the sort. It gets an error at the new declaration and
				// a related info message at the earlier one.
				if ( mdclNodes.ContainsKey( key ) ) {
					string stDbl = Strings.Err_Read_DuplicateModuleName;
					msgs.Add( new Msg( ELogSeverity.Error, stDbl, mdclSyn.Pos ) );
					msgs.Add( new Msg( ELogSeverity.Info, Strings.Inf_RelatedMessage, mdclNodes[key].DeclInfo.mdclSyn.Pos ) );
					return false;
				}
				mdclNodes.Add( key, new MDeclNode( mdclInfo ) );
			}
			
			foreach ( MDeclNode nd in mdclNodes.Values ) {
				IMDeclSyn mdclSyn = nd.DeclInfo.mdclSyn;
				DPath path = (mdclSyn.Imports == null ? DPath.Empty : new DPath(mdclSyn.Imports.Name));
				if ( path.NumComponents == 0 ) { continue; }
				// Resolves the import path relative to the importer's project. Imports that
				// resolve outside the scanned set are ignored for ordering.
				var pr = MDeclAnalyzer.AnalyzeModulePath( mdclSyn.Pos.ProjectHandle, path ).Value;
				if ( !mdclNodes.ContainsKey( pr ) ) { continue; }
				mdclNodes[pr].AddEdge( nd );
			}

			bool bSuccess = true;
			List<MDeclInfo> result = new List<MDeclInfo>();
			// The walk runs from the end of the list, so the order in which the scan found
			// independent declarations is kept after the final reversal.
			for ( int i = mdclInfos.Count - 1 ; i >= 0 ; i-- ) {
				MDeclNode nd = mdclNodes[PairFromMDeclSyn(mdclInfos[i].mdclSyn)];
				if ( nd.Color != MDeclNode.EColor.Black ) {
					// The walk keeps going after a failure so that every cycle found is reported.
					bSuccess = DFSTopo( nd, result, msgs ) && bSuccess;
				}
			}

			mdclInfos.Clear();
			mdclInfos.AddRange(Fun.Reversed(result));
			return bSuccess;
		}

		private static Pair<int, string> PairFromMDeclSyn( IMDeclSyn mdclSyn ) {
			return Fun.Pair( mdclSyn.Pos.ProjectHandle, mdclSyn.ModuleName.Name );
		}

		/// <summary>
		/// Depth-first post-order walk along the edges. Reaching a Gray node means a cycle,
		/// reported at that node. A Black node is already in result. A node is appended only after
		/// all of its importers, so the reversed result puts imports first.
		/// </summary>
		private static bool DFSTopo( MDeclNode nd, List<MDeclInfo> result, IList<IMsg> msgs ) {
			if ( nd.Color == MDeclNode.EColor.Gray ) {
				string stCyc = Strings.Err_Read_CyclicImportChain;
				msgs.Add( new Msg( ELogSeverity.Error, stCyc, nd.DeclInfo.mdclSyn.Pos ) );
				return false;
			} else if ( nd.Color == MDeclNode.EColor.Black ) {
				return true;
			} else {
				nd.Color = MDeclNode.EColor.Gray;
				bool bSuccess = true;
				foreach ( MDeclNode ndFol in nd.Edges ) {
					bSuccess = ( DFSTopo( ndFol, result, msgs ) ? bSuccess : false );
				}
				nd.Color = MDeclNode.EColor.Black;
				result.Add( nd.DeclInfo );
				return bSuccess;
			}
		}


		/// <summary>
		/// Standard declarations are analyzed with the extension specifications. Extension
		/// declarations use only the standard extension-module specification.
		/// </summary>
		public enum EModuleType {
			Standard, Extension
		};
		
		
		


	
		private static IMDeclSyn Parse( IModuleDeclObject mdclo, List<IMsg> msgs ) {
			return Parse(mdclo.DeclText.Text, mdclo.MetaObject.ProjectHandle, mdclo.MetaObject.ObjectGuid, msgs);
		}
		



		/// <summary>
		/// Each parser position of line, column and length becomes a SourcePosC for the given
		/// project and object. Line and column are combined into one position id, and column and
		/// length are narrowed to short.
		/// </summary>
		public static IMDeclSyn2 Parse( string stDecl, int nProj, Guid gdObj, List<IMsg> msgs ) {
			var qCreateSourcePos = new CreateSourcePos( ( int iLine, int iCol, int iLen ) => { long lPosId = PositionHelper.CombinePosition( iLine, (short)iCol ); return new SourcePosC( nProj, gdObj, lPosId, (short)iLen ); } );

			MDeclScanner sc = MDeclScanner.CreateScanner( stDecl );
			IMDeclSyn2 mdclSyn = MDeclParser.Parse( new ParserArgs( sc, qCreateSourcePos, msgs ) );
			return mdclSyn;
		}

		/// <summary>
		/// Analyzes the transitive closure of the declaration, not the declaration alone. Every
		/// declaration creator of every specification reads the closure, and non-null results
		/// become extension declarations. It returns null when the closure has no MetaData section.
		/// The original mdcl is still passed to the module.
		/// </summary>
		public static IModule FromMDecl( int nPrimaryProject, ICompileInfo ci, IMDecl mdcl, IEnumerable<IDeclSpec> ds ) {
			IMDecl mtc = MDH.GetTransitiveClosure( mdcl );

			var extDecls = new List<IExtensionDecl>();
			foreach ( IDeclSpec decl in ds ) {
				foreach ( IExtensionDeclCreator c in decl.DeclCreators ) {
					IExtensionDecl dcl = c.Read( mtc );
					if ( dcl != null ) { extDecls.Add( dcl ); }
				}
			}

			IModuleMetaData2 mmd = GetMetaData( mtc );
		   if (mmd == null) {return null;}

			return new Module( mtc.DeclSyn.ModuleName.Name, mtc.ImplementedBy,EModuleFlags.Normal,
				mmd,GetToplevelInfo(mtc), GetParams( ci, mtc ), GetSlots( nPrimaryProject, ci, mtc ), GetIos( ci, mtc ),GetVarArrays(ci,mtc),GetInstRefs(ci,mtc),GetProxyDecls(ci,mtc), extDecls,mdcl );
		}

		/// <summary>
		/// Desc and Default_Inst_Name are loaded as text. Category is an optional path whose
		/// components are joined with "|". The icons are loaded and scaled to 16 and 32 pixels, and
		/// Inst_Prefix defaults to null.
		/// </summary>
		private static IModuleMetaData2 GetMetaData( IMDecl mdcl ) {
			ISec secMD = MDH.GetSec( mdcl, "MetaData" );
			if ( secMD == null ) { return null; }

			return new ModuleMetaData( MDH.LoadText( MDH.GetDef( secMD, "Desc" ) ), MDH.GetDefOptVal<DPath>( secMD, "Category", DPath.Empty ).ToString( "|" ),
				IPH.ScaleIcon( MDH.LoadIcon( MDH.GetDef( secMD, "Icon_16" ), 16, 16 ), 16 ), IPH.ScaleIcon( MDH.LoadIcon( MDH.GetDef( secMD, "Icon_32" ), 32, 32 ), 32 ),
				MDH.GetDefOptVal<string>( secMD, "Inst_Prefix", null ), MDH.LoadText( MDH.GetDef( secMD, "Default_Inst_Name" ) ) );
		}

		/// <summary>
		/// Toplevel is optional, and a module without it gets null top-level info.
		/// </summary>
		private static IModuleToplevelInfo GetToplevelInfo( IMDecl mdcl ) {
			ISec secTL = MDH.GetSec( mdcl, "Toplevel" );
			if ( secTL == null ) { return null; }
			
			return new ModuleToplevelInfo( GetDefaultHome(secTL) , MDH.GetDefOptVal<string>( secTL, "GVL_Name","" ), GetStdTaskInfo(secTL,EStandardTask.Cycle ),
				GetStdTaskInfo(secTL,EStandardTask.Encoder), GetStdTaskInfo(secTL,EStandardTask.Field), GetCustomTaskInfos(secTL), GetPragmas(secTL));
		}

		private static IEnumerable<string> GetPragmas( ISec sec ) {
			IDef def = MDH.GetDef( sec, "Pragmas" );
			if ( def == null ) { return Fun.Tuple<string>(); }
			return (IEnumerable<string>)def.Value;
		}

		/// <summary>
		/// Default_Application wins when it is present. Otherwise Default_POUPool set to true gives
		/// "POU Pool", and set to false or missing gives "".
		/// </summary>
		private static string GetDefaultHome(ISec secTL ) {
			IDef def = MDH.GetDef( secTL, "Default_Application" );
			if ( def != null ) {
				return ((DPath)def.Value).ToString();
			} else if ( MDH.GetDef(secTL, "Default_POUPool") != null ) {
				if ( !(bool)MDH.GetDef( secTL, "Default_POUPool" ).Value ) {
					return ""; }
				return "POU Pool";
			} else {
				return ""; 
			}
		}

		/// <summary>
		/// Looks for the Standard_Task section keyed by the task's enum name, such as Cycle. If
		/// there is none, it returns null.
		/// </summary>
		private static IModuleStandardTaskInfo GetStdTaskInfo( ISec secTL, EStandardTask eTask ) {
			ISec sec = MDH.GetSec( secTL.Entries, "Standard_Task",eTask.ToString() );

			if ( sec != null ) {
				return new ModuleStandardTaskInfo( MDH.GetDefVal<string>( sec, "Name"), MDH.LoadText( MDH.GetDef( sec, "Desc" ) ), MDH.GetDefVal<EModuleStandardTaskFlags>( sec, "Flags" ) );
			}
			return null;
		}

		private static IEnumerable<IModuleCustomTaskInfo> GetCustomTaskInfos(ISec secTL) {
			// One entry per Custom_Task section. Priority is read as a long and narrowed to byte,
			// and the section's target becomes the task name.
			return Fun.Map( ( ISec secCust ) => (IModuleCustomTaskInfo)new ModuleCustomTaskInfo( (byte)MDH.GetDefVal<long>( secCust, "Priority" ), MDH.GetDefVal<System.TimeSpan>( secCust, "Interval" ), secCust.SecSyn.Target, MDH.GetDefVal<EModuleCustomTaskFlags>(secCust,"Flags") ),MDH.GetSecs( secTL.Entries, "Custom_Task" ) );
		}

		private static IEnumerable<IModuleParamDecl> GetParams( ICompileInfo ci, IMDecl mdcl ) {
			ISec secParams = MDH.GetSec( mdcl, "Parameters" );
			if ( secParams == null ) { return Fun.Tuple<IModuleParamDecl>(); }

			List<IModuleParamDecl> l = new List<IModuleParamDecl>();
			foreach ( ISec secParam in MDH.GetSecs( secParams.Entries, "Param" ) ) {
				l.Add( GetParamDecl( ci, mdcl.ImplementedBy, secParam ) );
			}
			return l;
		}

	   /// <summary>
	   /// Resolves the Variable path among the function block's inputs and takes the last element
	   /// of the returned chain as the parameter's variable. An explicit Default, Max or Min is
	   /// converted to an IEC literal of the variable's type, and the raw text is used when
	   /// conversion gives null. Without Default, the initial value from the function block
	   /// declaration is used instead. The def != null argument records whether the default was
	   /// explicit.
	   /// </summary>
	   private static IModuleParamDecl3 GetParamDecl( ICompileInfo ci, IDecl dclFB, ISec secParam ) {
			string stName = MDH.LoadText( MDH.GetDef( secParam, "Name" ) );
			string stDesc = MDH.LoadText( MDH.GetDef( secParam, "Desc" ) );
			string stPath = secParam.SecSyn.Target;
		   IList<string> mdfs = secParam.SecSyn.Modifiers;

			IInstanceAccess varPath = GetVarPath( secParam );
			IEnumerable<Pair<IDecl, IVar>> lVarP = FindInputVarP( ci, dclFB, varPath );

			Pair<IDecl, IVar> varP = lVarP.Last();

			IVar var = varP.second;
			string stType = var.Type.Name;
			string stDefault = null;
			IDef def = MDH.GetDef( secParam, "Default" );
			if ( def != null ) {
				stDefault = CompileInfo.FromConstantExpressionToIEC( dclFB, (string)def.Value, var.Type.Name, var.Type.LMMType.Class );
				if ( stDefault == null ) { stDefault = (string)def.Value; }
			} else {
				string stEW;
				stDefault = CompileInfo.GetInitialValueLit( dclFB, varPath.ToString(), varP, out stEW );
			}

			string stMax = null;
			IDef max = MDH.GetDef( secParam, "Max" );
			if ( max != null ) {
				stMax = CompileInfo.FromConstantExpressionToIEC( dclFB, (string)max.Value, var.Type.Name, var.Type.LMMType.Class );
				if ( stMax == null ) { stMax = (string)max.Value; }
			}
			string stMin = null;
			IDef min = MDH.GetDef( secParam, "Min" );
			if ( min != null ) {
				stMin = CompileInfo.FromConstantExpressionToIEC( dclFB, (string)min.Value, var.Type.Name, var.Type.LMMType.Class );
				if ( stMin == null ) { stMin = (string)min.Value; }
			}
			return new ModuleParamDecl( stPath, stName, stDesc, varPath, stType, stDefault, def != null, mdfs, stMax, stMin );
		}



		private static IInstanceAccess GetVarPath( ISec sec) {
			return MDH.GetDefVal<IInstanceAccess>( sec, "Variable" );
		}

		private static IList<Pair<IDecl, IVar>> FindInputVarP( ICompileInfo ci, IDecl dclFB, IInstanceAccess varPath ) {
			return CompileInfo.FindVarP( ci, dclFB, CompileInfo.EVarSection.Input, varPath );
		}


		/// <summary>
		/// Only subsections named Slot or Slot_Multi, compared case-insensitively, become slots.
		/// Other entries are ignored.
		/// </summary>
		private static IEnumerable<IModuleSlotDecl> GetSlots( int nPrimaryProj, ICompileInfo ci, IMDecl mdcl ) {
			ISec secSlots = MDH.GetSec( mdcl, "Slots" );
			if ( secSlots == null ) { return Fun.Tuple<IModuleSlotDecl>(); }

			List<IModuleSlotDecl> l = new List<IModuleSlotDecl>();
			foreach ( IEntry entry in secSlots.Entries ) {
				ISec secSlot = entry as ISec;
				if ( secSlot == null ) { continue; }

				IModuleSlotDecl slot=null;
				if ( GenH.StrEqCI("Slot",secSlot.SecSyn.Name) ) { 
					slot = GetSlotDecl( nPrimaryProj, mdcl.DeclSyn.Pos.ProjectHandle, ci, mdcl.ImplementedBy, secSlot );
				} else if ( GenH.StrEqCI("Slot_Multi",secSlot.SecSyn.Name)) {
					slot = GetSlotMultiDecl( nPrimaryProj,mdcl.DeclSyn.Pos.ProjectHandle, ci, mdcl.ImplementedBy, secSlot );
				}
				if ( slot != null ) { l.Add( slot ); }
			}
			return l;
		}

		/// <summary>
		/// Optional makes the cardinality 0..1, otherwise it is 1..1. A DefaultModule definition
		/// gives the single default allocation. Only when DefaultModule is absent are
		/// Default_Allocation subsections read instead. The variable's type is used as the slot
		/// type without dereferencing.
		/// </summary>
		private static IModuleSlotDecl2 GetSlotDecl( int nPrimaryProj, int nModuleProj,ICompileInfo ci,IDecl dclFB, ISec sec ) {
			bool bOpt = MDH.GetDefOptVal<bool>( sec, "Optional" ,false);
			int nCard = bOpt ? 0 : 1; 

			string stPath = sec.SecSyn.Target;

			IInstanceAccess varPath = GetVarPath( sec );
			IVar var = MDH.FindInputVar( ci, dclFB, varPath );
			
	      List< IModuleDefaultAllocation2> defaultAllocations = new List<IModuleDefaultAllocation2>();
			DPath dpDefModule = MDH.GetDefOptVal<DPath>( sec, "DefaultModule", DPath.Empty );
		   string stDefaultName = MDH.GetDefOptVal<string>( sec, "DefaultName", "" );
		   if ( dpDefModule != DPath.Empty ) {
			   IModuleDefaultAllocation2 defAlloc = CreateDefAlloc(nPrimaryProj, nModuleProj, dpDefModule, stDefaultName, null );
				defaultAllocations.Add( defAlloc );
			}
			if ( defaultAllocations.Count == 0 ) {
				defaultAllocations = new List<IModuleDefaultAllocation2>(ReadDefaultAllocations( nPrimaryProj,nModuleProj,sec )); 
			}
	      return new ModuleSlotDecl( stPath, ESlotType.Single,nCard, 1, (IIECUserDefType)var.Type, MDH.GetDefVal<ESlotOwnership>( sec, "Type" ),
			   MDH.GetDefOptVal<string>( sec, "Inst_Prefix", null ), MDH.LoadText( MDH.GetDef( sec, "Role" ) ),
				varPath,null,defaultAllocations, GetPragmas(sec),sec.SecSyn.Modifiers,  MDH.LoadText(MDH.GetDef(sec,"Default_Inst_Name")));
		}

		/// <summary>
		/// Resolves localPath relative to the module's own project into a library handle and name.
		/// It then prefixes the name with that library's namespace as seen from the primary
		/// project, so the allocation name is qualified for the primary project.
		/// </summary>
		private static IModuleDefaultAllocation2 CreateDefAlloc( int nPrimaryProj,int nModuleProj, DPath localPath, string stDefaultName, SetDefModuleInstance setDef ) {
			var localModuleGuidAndName = MDeclAnalyzer.AnalyzeModulePath( nModuleProj, localPath );
			DPath nsp = LibH.GetNamespaceFromLibHandle( nPrimaryProj, Guid.Empty, localModuleGuidAndName.Value.first );
			return new ModuleDefaultAllocation( (nsp + localModuleGuidAndName.Value.second).ToString(), stDefaultName,setDef);
		}


		/// <summary>
		/// Cardinality gives the minimum and maximum count. The slot type is the variable type
		/// passed through MDH.DeRef, and Var_Count names the variable that holds the count.
		/// </summary>
		private static IModuleSlotDecl2 GetSlotMultiDecl( int nPrimaryProj, int nModuleProj, ICompileInfo ci,IDecl dclFB, ISec sec ) {
			string stPath = sec.SecSyn.Target;

			IInstanceAccess varPath = GetVarPath( sec );
			IVar var = MDH.FindInputVar( ci, dclFB, varPath );

			Pair<int,int> card = MDH.GetDefVal<Pair<int,int>>( sec, "Cardinality");

			return new ModuleSlotDecl( stPath, ESlotType.MultiDim, card.first, card.second,(IIECUserDefType)MDH.DeRef(var.Type) , MDH.GetDefVal<ESlotOwnership>( sec, "Type" ),
				MDH.GetDefOptVal<string>( sec, "Inst_Prefix", null ), MDH.LoadText( MDH.GetDef( sec, "Role" ) ), varPath, MDH.GetDefVal<IInstanceAccess>( sec, "Var_Count" ),
				 ReadDefaultAllocations( nPrimaryProj,nModuleProj, sec ), GetPragmas( sec), sec.SecSyn.Modifiers,  MDH.LoadText(MDH.GetDef(sec,"Default_Inst_Name")));
		}

	   /// <summary>
	   /// Builds one allocation per Default_Allocation subsection. If that subsection contains a
	   /// prefixed entry whose prefix is the ExtensionPrefix of an IComposerExtension2, the
	   /// allocation gets a callback. The callback passes this subsection and the created instance
	   /// to that extension. Only the first matching entry is used.
	   /// </summary>
	   private static IEnumerable<IModuleDefaultAllocation2> ReadDefaultAllocations( int nPrimaryProject,int nModuleProj, ISec sec ) {
		   List<IModuleDefaultAllocation2> l = new List<IModuleDefaultAllocation2>();
		   foreach ( ISec secDA in MDH.GetSecs( sec.Entries, "Default_Allocation" ) ) {
			   SetDefModuleInstance sdmi = null;
				DPath localPath = MDH.GetDefVal<DPath>( secDA, "Module_Name" );
			   string stDefaultName = MDH.GetDefVal<string>( secDA, "Instance_Name" );
			   foreach ( IEntry entry in MDH.GetEntsOfEntrySynType( secDA.Entries, typeof(EntrySynPrefixWrapper) ) ) { 
				   // The prefix is the entry name up to its first '.'.
				   string stPrefix = entry.EntrySyn.Name.Substring(0,entry.EntrySyn.Name.IndexOf('.'));
					IComposerExtension2 ext2 = Fun.Find(( IComposerExtension e ) => GenH.StrEqCI( e.ExtensionPrefix, stPrefix ), GeneratorData.Extensions) as IComposerExtension2;
					if ( ext2 != null ) { 
						ISec delegateSec = secDA;
						// The callback captures this subsection, so every allocation passes its
						// own section to the extension.
						sdmi = (IModuleInstanceObject mio) => {ext2.SetDefaultModuleInstanceData(delegateSec,mio);};
						break;
				   
					}
				}
			   var defAlloc = CreateDefAlloc(nPrimaryProject, nModuleProj, localPath, stDefaultName, sdmi);
			   l.Add(defAlloc);
		   }
		   return l;
	   }

	   /// <summary>
	   /// Subsections named Output are outputs. Any other subsection, including Input, is treated
	   /// as an input.
	   /// </summary>
	   private static IEnumerable<IModuleIoDecl> GetIos( ICompileInfo ci, IMDecl mdcl ) {
			ISec secIo= MDH.GetSec(mdcl,"Io");

			if (secIo == null) { return Fun.Tuple<IModuleIoDecl>(); }

			List<IModuleIoDecl> l = new List<IModuleIoDecl>();
			foreach ( IEntry entry in secIo.Entries) { 
				ISec secSub = entry as ISec;
				if (secSub == null) { continue; }

				EModuleIo eDir = EModuleIo.Input;  
				if( GenH.StrEqCI("Input",secSub.SecSyn.Name)) { 
					eDir = EModuleIo.Input;
				} else if( GenH.StrEqCI("Output",secSub.SecSyn.Name)) { 
					eDir = EModuleIo.Output;
				}

				IModuleIoDecl2 io = GetIoDecl( ci, eDir, mdcl.ImplementedBy, secSub);
				if (io != null) { l.Add( io ); }
			}
			return l;
		}

		/// <summary>
		/// Looks up the variable in the input or output section that matches dir, and stores its
		/// type name. UpdateInTask is optional and defaults to null.
		/// </summary>
		private static IModuleIoDecl2 GetIoDecl( ICompileInfo ci,EModuleIo dir, IDecl dclFB,ISec sec ) {
			string stPath = sec.SecSyn.Target;

			IInstanceAccess varPath = GetVarPath( sec );
			IVar var = CompileInfo.FindVar( ci, dclFB, VSec(dir), varPath);

			return new ModuleIoDecl( stPath, MDH.LoadText( MDH.GetDef( sec, "Name") ),
				MDH.LoadText( MDH.GetDef( sec, "Desc") ) ,dir, var.Type.Name, varPath,sec.SecSyn.Modifiers ,MDH.GetDefOptVal<IModuleTaskRef>(sec,"UpdateInTask",null) );
				
		}

		/// <summary>
		/// Maps the direction to its variable section and falls back to Input for any other value.
		/// </summary>
		private static CompileInfo.EVarSection VSec( EModuleIo dir ) {
			switch ( dir ) {
				case EModuleIo.Input : return CompileInfo.EVarSection.Input;
				case EModuleIo.Output : return CompileInfo.EVarSection.Output;
			}
			return CompileInfo.EVarSection.Input;
		}
		private static IEnumerable<IModuleVarArray> GetVarArrays( ICompileInfo ci, IMDecl mdcl ) {
			ISec secVA = MDH.GetSec( mdcl, "VarArrays" );
			if ( secVA == null ) { return Fun.Tuple<IModuleVarArray>(); }

			List<IModuleVarArray> l = new List<IModuleVarArray>();
			foreach ( ISec secVarArray in MDH.GetSecs( secVA.Entries, "VarArray" ) ) {
				l.Add( GetVarArrayDecl( ci, mdcl.ImplementedBy, secVarArray ) );
			}
			return l;
		}

		/// <summary>
		/// The element type comes from MDH.DeRef of the variable's type. Inst_Name defaults to "".
		/// </summary>
		private static IModuleVarArray GetVarArrayDecl( ICompileInfo ci, IDecl dclFB, ISec sec ) {
			string stPath = sec.SecSyn.Target;
			IInstanceAccess varPath = GetVarPath( sec );
			IVar var = MDH.FindInputVar( ci, dclFB, varPath );

			return new ModuleVarArray( stPath, varPath,MDH.DeRef(var.Type),MDH.GetDefVal<IInstanceAccess>(sec,"Var_Count"),MDH.GetDefOptVal<string>(sec,"Inst_Name",""), GetPragmas(sec));
		}

		/// <summary>
		/// Only subsections named InstRef or InstRef_Multi become instance references. Other
		/// entries are ignored.
		/// </summary>
		private static IEnumerable<IModuleInstRefDecl> GetInstRefs( ICompileInfo ci, IMDecl mdcl ) {
			ISec secInstRefs = MDH.GetSec( mdcl, "InstRefs" );
			if ( secInstRefs == null ) { return Fun.Tuple<IModuleInstRefDecl>(); }

			List<IModuleInstRefDecl> l = new List<IModuleInstRefDecl>();
			foreach ( IEntry entry in secInstRefs.Entries ) {
				ISec secInstRef = entry as ISec;
				if ( secInstRef == null ) { continue; }

				IModuleInstRefDecl2 mid = null;
				if ( GenH.StrEqCI("InstRef",secInstRef.SecSyn.Name) ) { 
					mid = GetInstRefDecl( ci, mdcl.ImplementedBy, secInstRef );
				} else if ( GenH.StrEqCI("InstRef_Multi",secInstRef.SecSyn.Name)) {
					mid = GetInstRefMultiDecl( ci, mdcl.ImplementedBy, secInstRef );
				}
				if ( mid != null ) { l.Add( mid ); }
			}
			return l;

		}


		private static IEnumerable<IModuleProxyDecl> GetProxyDecls( ICompileInfo ci, IMDecl mdcl)
		{
			ISec secProxies = MDH.GetSec(mdcl, "Proxies");

			List<IModuleProxyDecl> l = new List<IModuleProxyDecl>();

			// Builds one proxy per Proxy section under Proxies. The FB path is resolved as a
			// declaration in the module's own project and object. Each MirrorVar maps its target
			// name to a variable path, and a repeated target name throws from Dictionary.Add.
			foreach (ISec secProxy in MDH.FindByPath(mdcl, "Proxies", "Proxy").Cast<ISec>())
			{
				string stPath = secProxy.SecSyn.Target;
				var clsDecl=MDH.GetDefVal<DPath>(secProxy, "FB").ToString();
				IDecl dclCls=ci.FindDeclaration(mdcl.DeclSyn.Pos.ProjectHandle,mdcl.DeclSyn.Pos.ObjectGuid,clsDecl);
				var mirrors = new Dictionary<string, IInstanceAccess>();
				foreach (ISec secMirror in MDH.GetSecs(secProxy.Entries, "MirrorVar"))
				{
					var varPath = MDH.GetDefVal<IInstanceAccess>(secMirror, "Variable");
					var dstVarName = secMirror.SecSyn.Target;

					mirrors.Add(dstVarName, varPath);
				}
				l.Add(new ModuleProxyDecl(stPath, dclCls, mirrors));
			}
			return l;
		}
		/// <summary>
		/// Optional makes the cardinality 0..1, otherwise it is 1..1. A non-pointer variable is a
		/// direct reference, and bRef is true with its own type. A pointer variable is dereferenced
		/// to the pointed-to type, and bRef is false.
		/// </summary>
		private static IModuleInstRefDecl2 GetInstRefDecl( ICompileInfo ci, IDecl dclFB, ISec sec ) {
			string stPath = sec.SecSyn.Target;

			IInstanceAccess varPath = GetVarPath( sec );
			bool bOpt = MDH.GetDefOptVal<bool>( sec, "Optional" ,false);
			int nCard = bOpt ? 0 : 1; 

			IVar var = MDH.FindInputVar( ci, dclFB, varPath );
			
			bool bRef = !(var.Type is IIECPointerType);
			IIECUserDefType tp = (bRef? (IIECUserDefType)var.Type : (IIECUserDefType)MDH.DeRef(var.Type) );

			return new ModuleInstRefDecl( stPath, EInstRefType.Single,varPath ,
				nCard,1,tp,bRef, MDH.LoadText( MDH.GetDef( sec, "Desc" ) ),null,sec.SecSyn.Modifiers  );
		}

		/// <summary>
		/// The variable type is dereferenced once first. If the result is still a pointer, it is
		/// dereferenced again and bRef is false. Otherwise that first result is the type and bRef
		/// is true. Cardinality and Var_Count are taken as they are declared.
		/// </summary>
		private static IModuleInstRefDecl2 GetInstRefMultiDecl( ICompileInfo ci, IDecl dclFB,ISec sec ) {
			string stPath = sec.SecSyn.Target;

			IInstanceAccess varPath = GetVarPath( sec );
				
			Pair<int,int> card = MDH.GetDefVal<Pair<int,int>>( sec, "Cardinality");
			
			IVar var = MDH.FindInputVar( ci, dclFB, varPath );

			IIECType tpVar = MDH.DeRef(var.Type);
			bool bRef = !(tpVar is IIECPointerType);
			IIECUserDefType tp = (bRef? (IIECUserDefType)tpVar : (IIECUserDefType)MDH.DeRef(tpVar) );
			
			return new ModuleInstRefDecl( stPath, EInstRefType.MultiDim, varPath,
				card.first, card.second, tp,bRef,MDH.LoadText( MDH.GetDef( sec, "Desc" ) ),MDH.GetDefVal<IInstanceAccess>( sec, "Var_Count" ),
				sec.SecSyn.Modifiers  );
		}

	 

	}
}
