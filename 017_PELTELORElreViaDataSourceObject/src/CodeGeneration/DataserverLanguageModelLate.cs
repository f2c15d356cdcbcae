/*
 * Generates the data server frame manager program. The constructor builds a table of call tree
 * nodes from the server's meta object and updates it with the selections of all data sources.
 * Generate creates the program and must fill the interface before the implementation: the
 * interface pass accumulates the frame count in _frameData, and the implementation passes that
 * count to Initialize. When there are no data sources or no nodes, both passes add nothing, and an
 * empty program is still added to the model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    class DataserverLanguageModelLate : DataserverLanguageModelBase
    {
        private IVisualCallTreeNode[] _callTreeNodes;
        /// <summary>
        /// Running total of frame registration entries. It is summed by the nodes in
        /// FillFrameManagerInterface and read back in FillFrameManagerImplementation.
        /// </summary>
        private int _frameData;

        internal DataserverLanguageModelLate(DataServerObject dso, LanguageModelContainer lmContainer)
            : base(dso, lmContainer)
        {
            IVisualObjectSearchAlgorithms2 searchHelp = APEnvironment.CreateCachingVisualizationAlgorithmHelper();
            //cache selections of data sources
            IEnumerable<IDataSourceSelection> selections = Fun.Map<DataSourceObject, IDataSourceSelection>(source => source.Selection, _dataSources);

            // A caching search helper is created per instance and used only to build this frame
            // table.
            _callTreeNodes = Common.CreateFrameTable(_dso.MetaObject, searchHelp);

            // The selections of every data source are handed over as an array so the nodes can be
            // matched to data server items.
            Common.UpdateFrameTableForDataServerItems(_callTreeNodes, Fun.ToArr<IDataSourceSelection>(selections));
        }

        internal void Generate()
        {
            Program frameManager = new Program("__DataServerInitFrameManager", LMGuid("__DataServerInitFrameManager"));
            // The slot number and the attribute value below are passed through unchanged as
            // literals.
            frameManager.OnlineChangeSlot = 2500;
            frameManager.AddAttribute(new Attribute("call_after_global_init_slot", "500"));

            // The order matters: FillFrameManagerInterface sets _frameData, which
            // FillFrameManagerImplementation reads.
            FillFrameManagerInterface(frameManager);
            FillFrameManagerImplementation(frameManager);
            _lmContainer.AddContent(frameManager);
        }

        private void FillFrameManagerImplementation(Program prg)
        {
            if (_dataSourceCount > 0 && _callTreeNodes != null && _callTreeNodes.Length != 0)
            {
                ISequenceStatement2 body = prg.AssureImplementation(LMBuilder);

                // Insert call tree initialization
                foreach (IVisualCallTreeNode callTreeNode in _callTreeNodes)
                {
                    // Each node writes its own initialization statements before the frame manager
                    // call that follows.
                    callTreeNode.FillImplementation(body, LMHelp);
                }

                // Insert Frame manager initialisation
                IStatement frameMgrInit = LMHelp.CreateMethodCallStatement(
                    LMHelp.CreateVarExpr("g_DataServerFrameManager"),
                    "Initialize",
                    LMHelp.CreateAdrExpression(LMHelp.CreateVarExpr("__arrFrameData")),
                    LMHelp.LIT(_frameData));

                // This emits g_DataServerFrameManager.Initialize(ADR(__arrFrameData), n), where n
                // is the count summed in the interface pass.
                body.AddStatement(frameMgrInit);

                // Insert #pragma if defined
                IExpression condition1 = LMHelp.CreateVarExpr("g_ElemDataServerItf");
                // The condition is a defined(...) test on a variable reference to
                // g_ElemDataServerItf. The assignment below gets a DUP copy, so the same
                // expression object is not shared by the condition and the assignment target.
                IExpression condition1Dup = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, condition1));

                ISequenceStatement assigns = LMHelp.CreateSequenceStatement(
                    LMBuilder.CreateAssignmentStatement(null, DUP(condition1),
                                                        LMHelp.CreateVarExpr("g_DataServer")),
                    LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("g_ElemDataServerFrameManagerItf"),
                                                        LMHelp.CreateVarExpr("g_DataServerFrameManager")));
                
                body.AddStatement(LMBuilder.CreatePragmaIfStatement(null, condition1Dup, assigns, null));
            }
        }

        private void FillFrameManagerInterface(Program prg)
        {
            Debug.Assert(prg != null);

            if (_dataSourceCount > 0 && _callTreeNodes != null && _callTreeNodes.Length != 0)
            {
                int frameDataBasket = 0; // Korb für Structs

                // Berechne Anzahl der Elemente
                foreach (IVisualCallTreeNode callTreeNode in _callTreeNodes)
                {
                    // Each node adds its entries to both counters through ref, so the totals
                    // accumulate across all nodes.
                    callTreeNode.CountFrameData(ref _frameData, ref frameDataBasket);
                }

                // __arrFrameData zum Program-Interface hinzufügen (für den Initialisierungsaufruf in FillFrameManagerImplementation
                prg.DeclareVariable(new Variable("__arrFrameData", String.Format("ARRAY[0..{0}] OF {1}", Math.Max(_frameData - 1, 0), "DataServer_StructFrameRegistrationData"), VarFlag.Static));
                // This is sized from the basket counter with the same Math.Max rule.
                prg.DeclareVariable(new Variable("__arrReplacementInfo", String.Format("ARRAY[0..{0}] OF {1}", Math.Max(frameDataBasket - 1, 0), "Data_Server.Dataserver_Interfaces.DataServer_StructReplacementInfo"), VarFlag.Static));

                List<Variable> callTable = new List<Variable>();
                
                foreach (IVisualCallTreeNode callTreeNode in _callTreeNodes)
                {
                    // The nodes append to one shared list, and the variables are declared
                    // afterwards in list order.
                    callTreeNode.FillDeclarations(callTable, LMHelp);
                }

                foreach (Variable variable in callTable)
                {
                    prg.DeclareVariable(variable);
                }
            }
        }
    }
}
