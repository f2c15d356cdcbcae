/*
 * Builds the declarations for a data server object and adds them to a language model container. It
 * creates a visualization activation function, an initialization function block, the data server
 * GVL, and a call-init function block with its GVL. It then adds one GVL for each global variable
 * list named by the data sources. The base constructor reads the data source children once, sorted
 * by GUID, and caches their names and count. The generated initialization code fills the data
 * source array slots in that same name order, so slot i always belongs to the i-th source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using String = System.String;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
	/// <summary>
	/// Shared state for generators: the data server object, the target container, and the data
	/// sources with their names and count, all fixed once the constructor returns.
	/// </summary>
	internal abstract class DataserverLanguageModelBase
	{
		protected readonly DataServerObject _dso;
		protected readonly LanguageModelContainer _lmContainer;
		protected readonly IEnumerable<DataSourceObject> _dataSources;
		protected readonly IEnumerable<String> _dataSourceNames;
		protected readonly int _dataSourceCount;

		protected DataserverLanguageModelBase(DataServerObject dso, LanguageModelContainer lmContainer)
		{
			Debug.Assert(dso != null, "dso != null");
			Debug.Assert(lmContainer != null, "lmContainer != null");

			_dso = dso;
			_lmContainer = lmContainer;

			// This must run after _dso is assigned, because CollectDataSources reads
			// _dso.MetaObject.
			_dataSources = CollectDataSources();
			// Names are mapped from _dataSources, so they keep its GUID order; later code relies
			// on this to pair each name with its array index.
			_dataSourceNames = Fun.Map<DataSourceObject, String>(source => source.MetaObject.Name, _dataSources);
			_dataSourceCount = Fun.Count(_dataSources);
		}

		private IEnumerable<DataSourceObject> CollectDataSources()
		{
			List<DataSourceObject> result = new List<DataSourceObject>();
			// A SortedSet drops duplicate child GUIDs and gives a fixed order that does not depend
			// on the order of SubObjectGuids.
			var paths = new SortedSet<Guid>();
			foreach (Guid gdChild in _dso.MetaObject.SubObjectGuids) {
				paths.Add(gdChild);
			}
			foreach (var guid in paths) {
				var ds = APEnvironment.ObjectMgr.GetObjectToRead(_dso.MetaObject.ProjectHandle, guid).Object as DataSourceObject;
				// Children that are not DataSourceObject instances are skipped, so the count can
				// be lower than the number of children.
				if (ds != null) {
					result.Add(ds);
				}
			}
			return result;
		}

		protected LanguageModelHelper LMHelp { get { return _lmContainer.LMHelp; } }
		protected ILanguageModelBuilder3 LMBuilder { get { return LMHelp.Builder; } }

		/// <summary>
		/// Delegates to LMHelp.DUP; the generators below use it whenever an expression already
		/// placed in a statement is needed a second time.
		/// </summary>
		protected T DUP<T>(T expr) where T : IExprement
		{
			return LMHelp.DUP(expr);
		}

		/// <summary>
		/// Looks up the fixed GUID for a generated item by name in the data server object's
		/// LanguageModelGuids.
		/// </summary>
		protected Guid LMGuid(String name)
		{
			return _dso.LanguageModelGuids[name];
		}
	}
	internal class DataserverLanguageModel : DataserverLanguageModelBase
	{
		public DataserverLanguageModel(DataServerObject dso, LanguageModelContainer lmContainer)
			: base(dso, lmContainer)
		{
		}

		internal void Generate()
		{
			//Remark: The order in how we add the POUs is vital, as references are resolved in this order
			var newPous = new List<BasePOU> {
				GenerateActivateVarFunction(),
				GenerateInitializationFunctionBlock(),
				GenerateDataServerGVL(),

				GenerateCallInitFunctionBlock(),
				GenerateCallInitGVL(),
			};
			// The data source GVLs come after the five fixed POUs. The sequence is built lazily
			// with yield, so it is evaluated here by AddRange.
			newPous.AddRange(CollectAndGenerateDatasourceGVLs());
			foreach (var newContent in newPous) {
				_lmContainer.AddContent(newContent);
			}
		}

		private IEnumerable<BasePOU> CollectAndGenerateDatasourceGVLs()
		{
			// Keys compare without case, so GVL names that differ only in case are merged into one
			// GVL.
			var dictGVLs = new Dictionary<String, SortedDictionary<String, String>>(StringComparer.OrdinalIgnoreCase); //Dictionary: Key = GVLName / Value = [Key = Varname / Value = Typedefinition]
			var dictGuids = new Dictionary<String, Guid>(StringComparer.OrdinalIgnoreCase);	//Dictionary: Key = GVLName / Value = Guid
			// Marker stored in place of a type when a variable name is seen more than once.
			const String alreadyIncludedVarType = "123 __ALREADYINCLUDED__";
			foreach (var ds in _dataSources) {
				String gvlName;
				Guid guidGvl;
				String[] vars;
				String[] types;
				// Data sources whose selection reports no global variable entries add nothing.
				if (!ds.Selection.GetGlobalVarEntries(out gvlName, out guidGvl, out vars, out types)) {
					continue;
				}
				Debug.Assert(vars.Length == types.Length, "vars.Length == types.Length");
				SortedDictionary<String, String> var2varType;
				//Get the existing dictionary or add it to the outer dictionary
				if (!dictGVLs.TryGetValue(gvlName, out var2varType)) {
					Debug.Assert(!dictGVLs.ContainsKey(gvlName), "!dictGVLs.ContainsKey(gvlName)");
					var2varType = new SortedDictionary<String, String>(StringComparer.OrdinalIgnoreCase);
					dictGVLs.Add(gvlName, var2varType);
					// Only the GUID from the first data source that names this GVL is kept; later
					// sources with the same name reuse it.
					dictGuids.Add(gvlName, guidGvl);
				}
				for (int i = 0; i < vars.Length; i++) {
					// Example: source A declares x : INT and source B declares X : INT. The names
					// match without case, so X gets the marker and no declaration, even though the
					// types are equal.
					if (var2varType.ContainsKey(vars[i])) {
						//Flag variable as duplicate (in different data sources)
						var2varType[vars[i]] = alreadyIncludedVarType;
					} else {
						var2varType[vars[i]] = types[i];
					}
				}
			}
			// Each GVL name yields one GVL. Its variables come out sorted without case by the
			// SortedDictionary.
			foreach (var gvl2var2type in dictGVLs) {
				Debug.Assert(dictGuids.ContainsKey(gvl2var2type.Key), "dictGuids.ContainsKey(gvl2var2type.Key)");
				var gvl = new GVL(gvl2var2type.Key, dictGuids[gvl2var2type.Key]);
				gvl.AddAttribute(new Attribute("show-toplevel"));
				gvl.AddAttribute(new Attribute(CompileAttributes.ATTRIBUTE_SHOW));
				gvl.AddAttribute(new Attribute("inputassistant_usegvlicon"));
				// Slot 70000 is lower than the 123456 used by the call-init GVL, so these globals
				// are initialized before it.
				gvl.SetGlobalInitSlot(70000);
				gvl.AddAttribute(new Attribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY));
				foreach (var var2varType in gvl2var2type.Value) {
					if (var2varType.Value == alreadyIncludedVarType) {
						// A duplicated variable becomes a warning message in the declaration
						// instead of a variable.
						gvl.AddDeclarationMessage(_lmContainer.LMHelp.CreateMessageStatement(String.Format(Strings.DuplicateVarDefinition, var2varType.Key), Severity.Warning, true));
						continue;
					}
					gvl.DeclareVariable(new Variable(var2varType.Key, var2varType.Value, VarFlag.Global));
				}
				yield return gvl;
			}
		}

		private BasePOU GenerateCallInitGVL()
		{
			// The GUID is looked up under the same name as the GVL itself.
			GVL result = new GVL("__DS_CallInit_Gvl", LMGuid("__DS_CallInit_Gvl"));
			result.SetGlobalInitSlot(123456);	//init must be huge, so it will be called allways after other global defs are init
			// InstanceInitialized on this GVL makes its instance run the FB_Init of
			// __DS_CallInit_Fb. Together with the high slot, that call comes after the other
			// globals exist.
			result.SignatureFlags = SignatureFlag.InstanceInitialized;
			result.DeclareVariable(new Variable("__DataServerCallInitInst", "__DS_CallInit_Fb", VarFlag.Global));
			return result;
		}

		private BasePOU GenerateCallInitFunctionBlock()
		{
			FunctionBlock result = new FunctionBlock("__DS_CallInit_Fb", LMGuid("__DS_CallInit_Fb"));

			Method initMethod = result.AddMethod(new Method("FB_Init", LMGuid(DataServerObject.Names.CallInitializationFb_InitMethod_GuidName), LMHelp.SimpleType(TypeClass.Bool)));
			initMethod.AddFBInitVariables();

			ISequenceStatement2 methodImpl = initMethod.AssureImplementation(LMBuilder);
			IExpression initLibraryInst = LMHelp.CreateCompoAccess("__GVL_DataServer", "__DataServerInitInst");
			IStatement callInitLibrary = LMHelp.CreateMethodCallStatement(initLibraryInst, "Initialize");
			IExpression ifCondLibInit = LMBuilder.CreatePragmaOperatorExpression(null, Operator.ifDefined, LMHelp.CreateCompilerDefineDefined("DS_INITBYAPPLICATION"), null);
			methodImpl.AddStatement(LMBuilder.CreatePragmaIfStatement(null, ifCondLibInit, LMHelp.CreateSequenceStatement(callInitLibrary), null));

			// ImplicitOn and ImplicitOff bracket the assignment that stores __DataServer in
			// DataServer_PRG.__DSToCall.
			methodImpl.AddStatement(LMHelp.ImplicitOn);
			methodImpl.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateCompoAccess("DataServer_PRG", "__DSToCall"), LMHelp.CreateVarExpr("__DataServer")));
			methodImpl.AddStatement(LMHelp.ImplicitOff);

			return result;
		}

		private BasePOU GenerateDataServerGVL()
		{
			// This GVL reuses the data server object's own GUID instead of one from
			// LanguageModelGuids.
			GVL result = new GVL("__GVL_DataServer", _dso.MetaObject.ObjectGuid) {
			    SignatureFlags = SignatureFlag.InstanceInitialized | SignatureFlag.NoWarning
			};
			result.DeclareVariable(new Variable("__DataServer", "DataServerImpl", VarFlag.Global));
			// g_DataServer and g_DataServerGeneric are both initialized from __DataServer, so the
			// two interface variables refer to one instance.
			var gvlVar = new Variable("g_DataServer", "Data_Server.Dataserver_Interfaces.IDataServer2", VarFlag.Global, LMHelp.CreateVarExpr("__DataServer"));
			gvlVar.AddAttribute(new Attribute("DataServerInstance"));
			result.DeclareVariable(gvlVar);
			result.DeclareVariable(new Variable("g_DataServerGeneric", "Data_Server.Dataserver_Interfaces.IGeneric", VarFlag.Global, LMHelp.CreateVarExpr("__DataServer")));
			result.DeclareVariable(new Variable("g_DataServerFrameManager", "DataServer_FBFrameManager", VarFlag.Global));
			// This is the instance whose Initialize the call-init FB_Init calls through
			// __GVL_DataServer.
			result.DeclareVariable(new Variable("__DataServerInitInst", "__DataServerInit", VarFlag.Global));
			return result;
		}

		private BasePOU GenerateInitializationFunctionBlock()
		{
			FunctionBlock result = new FunctionBlock("__DataServerInit", LMGuid("__DataServerInit"));
			//Only generate, if there are any data sources
			if (_dataSourceCount > 0) {
				// Example: three sources give ARRAY[0..2] OF DataSource. The guard above keeps a
				// count of zero from producing ARRAY[0..-1].
				result.DeclareVariable(new Variable("__arrDataSources", String.Format("ARRAY[0..{0}] OF DataSource", _dataSourceCount - 1), VarFlag.Local));
				foreach (var dsName in _dataSourceNames) {
					result.DeclareVariable(new Variable(TopLevelItemsInst(dsName), "ARRAY[0..0] OF POINTER TO Data_Server.SymbolicVarsBase.Collections.AbstrTreeNode", VarFlag.Local));
					// The type name has an underscore before InitProvider but the instance name
					// does not. For a source named Ds1 that gives instance __Ds1InitProvider of
					// type __Ds1_InitProvider.
					result.DeclareVariable(new Variable(InitProviderInst(dsName), String.Format("__{0}_InitProvider", dsName), VarFlag.Local));
					result.DeclareVariable(new Variable(InitSelectionInst(dsName), String.Format("__{0}_InitSelection", dsName), VarFlag.Local));
				}
			}
			result.AddMethod(GenerateInitializationFunctionBlockInitMethod());
			return result;
		}

		private Method GenerateInitializationFunctionBlockInitMethod()
		{
			Method initMethod = new Method("Initialize", LMGuid("Initialize"), LMHelp.SimpleType(TypeClass.Bool));

			ISequenceStatement2 methodImpl = initMethod.AssureImplementation(LMBuilder);
			if (_dataSourceCount > 0) {
				methodImpl.AddStatement(LMHelp.ImplicitOn);
				// dsIdx advances with each name, so array slot i is wired to the locals of the
				// i-th data source.
				int dsIdx = 0;
				foreach (var dsName in _dataSourceNames) {
					//Initialize InitProvider and InitSelection classes
					var initProvider = LMHelp.CreateVarExpr(InitProviderInst(dsName));
					methodImpl.AddStatement(LMHelp.CreateMethodCallStatement(initProvider, "Initialize"));
					var initSelection = LMHelp.CreateVarExpr(InitSelectionInst(dsName));
					// The provider and the selection each get Initialize before the array slot is
					// touched.
					methodImpl.AddStatement(LMHelp.CreateMethodCallStatement(initSelection, "Initialize"));

					var arrDsSources = LMHelp.CreateLiteralArrayAccess("__arrDataSources", dsIdx);
					var arrDsSourcesTopLevels = LMBuilder.CreateCompoAccessExpression(null, arrDsSources, LMHelp.CreateVarExpr("_allTopLevelItems"));
					var arrDsSourcesTopLevelsAdr = LMHelp.CreateAdrExpression(LMHelp.CreateVarExpr(TopLevelItemsInst(dsName)));
					// Writes __arrDataSources[i]._allTopLevelItems := ADR(__<name>TopLevelItems).
					// After that, the provider and then the selection get InitializeDataSource
					// with ADR(__arrDataSources[i]).
					methodImpl.AddStatement(LMBuilder.CreateAssignmentStatement(null, arrDsSourcesTopLevels, arrDsSourcesTopLevelsAdr));
					methodImpl.AddStatement(LMHelp.CreateMethodCallStatement(DUP(initProvider), "InitializeDataSource", LMHelp.CreateAdrExpression(DUP(arrDsSources))));
					methodImpl.AddStatement(LMHelp.CreateMethodCallStatement(DUP(initSelection), "InitializeDataSource", LMHelp.CreateAdrExpression(DUP(arrDsSources))));
					dsIdx++;
				}
				var dataSrcImpl = LMHelp.CreateVarExpr("__DataServer");
				var dataSrcImpl_Sources = LMBuilder.CreateCompoAccessExpression(null, dataSrcImpl, LMHelp.CreateVarExpr("_sources"));
				var dataSrcImpl_Sources_Ptr = LMBuilder.CreateCompoAccessExpression(null, dataSrcImpl_Sources, LMHelp.CreateVarExpr("pSources"));
				// After the loop, __DataServer._sources.pSources points at the array and iCount
				// gets the source count, for example 2 for two sources. Only then is
				// __DataServer.Initialize called.
				methodImpl.AddStatement(LMHelp.CreateAssignmentOfAdr(dataSrcImpl_Sources_Ptr, LMHelp.CreateVarExpr("__arrDataSources")));
				var dataSrcImpl_Sources_Cnt = LMBuilder.CreateCompoAccessExpression(null, DUP(dataSrcImpl_Sources), LMHelp.CreateVarExpr("iCount"));
				methodImpl.AddStatement(LMBuilder.CreateAssignmentStatement(null, dataSrcImpl_Sources_Cnt, LMHelp.LIT(_dataSourceCount)));
				methodImpl.AddStatement(LMHelp.CreateMethodCallStatement(DUP(dataSrcImpl), "Initialize"));
				methodImpl.AddStatement(LMHelp.ImplicitOff);
			}
			return initMethod;
		}

		private String TopLevelItemsInst(String dsName)
		{
			Debug.Assert(dsName != null, "dsName != null");
			// Example: a data source named Ds1 gives the local __Ds1TopLevelItems.
			return String.Format("__{0}TopLevelItems", dsName);
		}

		private String InitProviderInst(String dsName)
		{
			Debug.Assert(dsName != null, "dsName != null");
			return String.Format("__{0}InitProvider", dsName);
		}
		private String InitSelectionInst(String dsName)
		{
			Debug.Assert(dsName != null, "dsName != null");
			return String.Format("__{0}InitSelection", dsName);
		}

		private Function GenerateActivateVarFunction()
		{
			// Generates a BOOL function taking a string pointer and a flag.
			Function result = new Function("Visu_FctActivateDataServerVar", LMGuid("Visu_FctActivateDataServerVar"), LMHelp.SimpleType(TypeClass.Bool));
			result.DeclareVariable(new Variable("pstrVar", "POINTER TO STRING", VarFlag.Input));
			result.DeclareVariable(new Variable("bDeactivate", "BOOL", VarFlag.Input));
			ISequenceStatement2 stmts = result.AssureImplementation(LMBuilder);
			var gVarDataServer = LMHelp.CreateVarExpr("g_DataServer");
			var varParam = LMHelp.CreateVarExpr("pstrVar");
			var methodCallUseDataVar = LMHelp.CreateMethodCallStatement(gVarDataServer, "UseData", varParam);
			var methodCallReleaseDataVar = LMHelp.CreateMethodCallStatement(DUP(gVarDataServer), "ReleaseData", DUP(varParam));
			var varDeativate = LMHelp.CreateVarExpr("bDeactivate");
			// If bDeactivate is TRUE it calls g_DataServer.ReleaseData(pstrVar); otherwise it
			// calls g_DataServer.UseData(pstrVar).
			stmts.AddStatement(LMBuilder.CreateIfStatement(null, varDeativate, LMHelp.CreateSequenceStatement(methodCallReleaseDataVar), LMHelp.CreateSequenceStatement(methodCallUseDataVar)));
			return result;
		}
	}
}
