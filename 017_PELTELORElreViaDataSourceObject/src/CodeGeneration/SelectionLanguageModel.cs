/*
 * Generates the initialization function block for a data source selection and adds it, with the
 * selection's DUTs, to the language model container. With nothing configured, the block gets a
 * warning and both methods without bodies. Otherwise, the sentinel and every non-alias generated
 * type contribute declarations and init code. Update-by-default items become constant strings plus
 * a pointer array. Initialize wraps the init code in a compile-time version check, and
 * InitializeDataSource fills the DataSource through a pointer. The update-by-default declarations
 * and their array assignments are built from the same list, so their indices line up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourceObject.CodeGeneration;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
	class SelectionLanguageModel : DataSourceSelectionCodeGeneration_Base
	{
		/// <summary>
		/// Receives every generated function block and DUT, and is also the source of LMHelp and
		/// LMBuilder.
		/// </summary>
		private readonly LanguageModelContainer _lmContainer;

		internal SelectionLanguageModel (DataSourceSelection selection, LanguageModelContainer container) : base (selection)
		{
			Debug.Assert (container != null, "container != null");
			_lmContainer = container;
		}

		/// <summary>
		/// The block still gets the Initialize and InitializeDataSource declarations, with no
		/// bodies added here, plus a warning naming the selection.
		/// </summary>
		protected override void GenerateNothingConfiguredFunctionblock ()
		{
			var fb = CreateInitializationFunctionBlock ();
			String message = String.Format (Strings.NoItemsSelected_Warning, _selection.MetaObject.Name);
			fb.AddDeclarationMessage (LMHelp.CreateMessageStatement (message, Severity.Warning, true));
			fb.AddMethod (CreateInitializeMethodDeclaration ());
			fb.AddMethod (CreateInitializeDataSourceMethodDeclaration ());
			_lmContainer.AddContent (fb);
		}

		protected override void GenerateDUTs (ChildTypesDutCollection duts)
		{
			Debug.Assert (duts != null, "duts != null");

			// DUTs are produced for this selection's object Guid and added one by one.
			foreach (var dutDecl in duts.AllDUTDeclarations (_lmContainer, _selection.MetaObject.ObjectGuid))
				_lmContainer.AddContent (dutDecl);
		}

		protected override void GenerateSelectionCode (GeneratedTypeList gtl, SymbolTypeRootDataSourceItem typesEntry)
		{
			Debug.Assert (gtl != null, "gtl != null");

			var fb = CreateInitializationFunctionBlock();
			Debug.Assert (fb != null, "fb != null");
			var initCode = LMHelp.CreateSequenceStatement ();

			// Everything gathered between ImplicitOn and ImplicitOff becomes the body that
			// GenerateInitMethod places under its version check.
			initCode.AddStatement (LMHelp.ImplicitOn);

			var declarations = new List<Variable> ();
			// The sentinel's declarations go into the list first, ahead of those of the generated
			// types.
			Sentinel.FillDeclarations (declarations, "__");

			foreach (var type in gtl)
			{
				// Alias types contribute neither declarations nor init code.
				if (type.TypeClass == TypeClass.Alias)
					continue;

				type.FillDeclarations (declarations);
				type.FillInitCode (initCode, LMHelp, _selection.MetaObject.Name);
			}

			Sentinel.FillInitCode (initCode, LMHelp);

			initCode.AddStatement (LMHelp.ImplicitOff);

			// Added only after the sentinel's init code was written above, so the types entry is
			// not part of that init code.
			if (typesEntry != null)
				Sentinel.AddItem (typesEntry);

			// This must run before the declarations are put on fb, because it appends the string
			// constants and the pointer array to the same list; the returned list then drives
			// GenerateInitDatasourceMethod with the same indices.
			var updateByDefaultItems = CollectAndDeclareUpdateByDefaultItems (declarations);

			foreach (var decl in declarations)
				fb.DeclareVariable (decl);

			fb.AddMethod (GenerateInitMethod (initCode));
			fb.AddMethod (GenerateInitDatasourceMethod (updateByDefaultItems));
			_lmContainer.AddContent (fb);
		}

		private IList<VolatileVariablePathItem> CollectAndDeclareUpdateByDefaultItems (List<Variable> declarations)
		{
			var updateItems = CollectUpdateByDefaultItems();
			if (updateItems.Count > 0)
			{
				for (int i = 0; i < updateItems.Count; ++i)
				{
					string itemStringName = updateItems[i].Path;
					// For three items this yields DATASOURCE_UPDATEBYDEFAULT_STR0 to STR2, each a
					// constant sized to its own path; a path of length 12 gives STRING(12).
					declarations.Add (new Variable (String.Format("DATASOURCE_UPDATEBYDEFAULT_STR{0}", i), 
                        String.Format("STRING({0})", itemStringName.Length), VarFlag.Constant,
                        LMHelp.LIT(itemStringName)));
				}
				// A count of 3 gives ARRAY[0..2]; with no items, neither the strings nor the array
				// are declared.
				string arrayDecl = String.Format ("ARRAY[0..{0}] OF POINTER TO STRING", updateItems.Count - 1);
				declarations.Add (new Variable ("DATASOURCE_UPDATEBYDEFAULT_ARRAY", arrayDecl, VarFlag.Local));
			}
			return updateItems;
		}

		private Method GenerateInitMethod (ISequenceStatement2 code)
		{
			Debug.Assert (code != null, "code != null");

			var initMethod = CreateInitializeMethodDeclaration ();
			Debug.Assert (initMethod != null, "initMethod != null");
			var completeCodeInit = initMethod.AssureImplementation (LMBuilder);
			Debug.Assert  (completeCodeInit != null, "completeCodeInit != null");

			IStatement messageStatement = LMHelp.CreateMessageStatement
				(Strings.NewerDataserverVersionLib_341_Error, Severity.Error, true);
			// The collected init code runs only when __DATASERVER_VERSION_3_4_1_0 is defined at
			// compile time; otherwise the else branch emits the error message statement.
			IExpression compareCondition = LMBuilder.CreateDefinedExpression(null,
				LMBuilder.CreateVariableReference (null, LMHelp.CreateVarExpr("__DATASERVER_VERSION_3_4_1_0")));

			completeCodeInit.AddStatement (
				LMBuilder.CreatePragmaIfStatement (null, compareCondition, code, LMHelp.CreateSequenceStatement(messageStatement)));

			return initMethod;
		}

		private Method GenerateInitDatasourceMethod (IList<VolatileVariablePathItem> updateByDefaultItems)
		{
			Debug.Assert (updateByDefaultItems != null, "updateByDefaultItems != null");

			var initDatasourceMethod = CreateInitializeDataSourceMethodDeclaration ();
			Debug.Assert (initDatasourceMethod != null, "initDatasourceMethod != null");
			var codeInitDatasource = initDatasourceMethod.AssureImplementation (LMBuilder);
			Debug.Assert (codeInitDatasource != null, "codeInitDatasource != null");
			codeInitDatasource.AddStatement (LMHelp.ImplicitOn);

			// pDataSource is the input declared in CreateInitializeDataSourceMethodDeclaration,
			// and every assignment below writes through this dereference.
			IExpression ds = LMBuilder.CreateDeRefAccessExpression(null, LMHelp.CreateVarExpr ("pDataSource"));
			// Only the first sentinel child is used: the top-level items point to the sentinel's
			// ITF variable, the count is 1 and the name joins sentinel and child, so sentinel S
			// with child C gives "S.C". A null or childless sentinel gets zero, zero and an empty
			// name.
			if (Sentinel != null && Sentinel.ChildCount > 0)
			{
				var child = Sentinel.GetChild (0);
				codeInitDatasource.AddStatement (
					LMHelp.CreateAssignToCompo (ds,
						"_allTopLevelItems",
						LMHelp.CreateAdrExpression (LMHelp.CreateVarExpr (String.Format ("__{0}ITF__", Sentinel.Name)))));
				codeInitDatasource.AddStatement (LMHelp.CreateAssignToCompo (DUP (ds), "_allTopLevelCount", LMHelp.LIT (1)));
				codeInitDatasource.AddStatement (LMHelp.CreateAssignToCompo (DUP (ds), "_stName", LMHelp.LIT (String.Format("{0}.{1}", Sentinel.Name, child.Name))));
			}
			else
			{
				codeInitDatasource.AddStatement (LMHelp.CreateAssignToCompo (ds, "_allTopLevelItems", LMHelp.LIT (0)));
				codeInitDatasource.AddStatement (LMHelp.CreateAssignToCompo (DUP (ds), "_allTopLevelCount", LMHelp.LIT (0)));
				codeInitDatasource.AddStatement (LMHelp.CreateAssignToCompo (DUP (ds), "_stName", LMHelp.LIT (String.Empty)));
			}

			if (updateByDefaultItems.Count > 0)
			{
				for (int i = 0; i < updateByDefaultItems.Count; ++i)
				{
					// Slot i of the pointer array receives the address of string constant i,
					// matching the indices declared in CollectAndDeclareUpdateByDefaultItems.
					IExpression dsDefUpdStringArray = LMHelp.CreateLiteralArrayAccess ("DATASOURCE_UPDATEBYDEFAULT_ARRAY", i);
					IExpression dsDefUpdString = LMHelp.CreateAdrExpression (LMHelp.CreateVarExpr ("DATASOURCE_UPDATEBYDEFAULT_STR" + i.ToString()));
					codeInitDatasource.AddStatement (LMBuilder.CreateAssignmentStatement (null, dsDefUpdStringArray, dsDefUpdString));
				}
				IExpression dsInfosDefUpd = LMHelp.CreateCompoAccess(DUP (ds), "_defaultUpdateItems");
				// The item count and the array address together tell the DataSource how many
				// strings to read and where they are.
				codeInitDatasource.AddStatement (LMHelp.CreateAssignToCompo (dsInfosDefUpd, "diUpdateItems", LMHelp.LIT (updateByDefaultItems.Count)));
				codeInitDatasource.AddStatement (LMHelp.CreateAssignToCompo (DUP (dsInfosDefUpd), "ppItemStrings", LMHelp.CreateAdrExpression (LMHelp.CreateVarExpr ("DATASOURCE_UPDATEBYDEFAULT_ARRAY"))));
			}

			codeInitDatasource.AddStatement (LMHelp.ImplicitOff);
			return initDatasourceMethod;
		}

		private FunctionBlock CreateInitializationFunctionBlock ()
		{
			// Both generation paths build the block here, so it always gets the same name and the
			// same Guid from InitFbGuidKey.
			return new FunctionBlock (Common.GetFunctionBlockName (_selection.MetaObject.Name, "InitSelection", true), LMGuid (DataSourceSelection.Names.InitFbGuidKey)) { InhibitOnlineChange = true };
		}

		private Method CreateInitializeMethodDeclaration ()
		{
			return new Method ("Initialize", LMGuid ("Initialize"), LMHelp.SimpleType (TypeClass.Void)) { InhibitOnlineChange = true };
		}

		private Method CreateInitializeDataSourceMethodDeclaration ()
		{
			var initDatasource = new Method ("InitializeDataSource", LMGuid ("InitializeDataSource"), LMHelp.SimpleType (TypeClass.Void));
			initDatasource.DeclareVariable (new Variable ("pDataSource", "POINTER TO DataSource", VarFlag.Input));
			initDatasource.InhibitOnlineChange = true;
			return initDatasource;
		}

		private LanguageModelHelper LMHelp
		{
			get { return _lmContainer.LMHelp; }
		}

		private ILanguageModelBuilder3 LMBuilder
		{
			get { return LMHelp.Builder; }
		}

		private T DUP<T> (T expr) where T : IExprement
		{
			return LMHelp.DUP (expr);
		}
	}
}
