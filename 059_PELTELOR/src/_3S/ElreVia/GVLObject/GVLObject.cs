/*
 * Adds cross-reference entries for the event variables of network variable lists.
 * NetVarSenderCrossReferenceProvider scans every object of the primary project. It keeps objects
 * whose meta stub type is exactly GVLObject, that have a parent object and that have a nonblank
 * NetVarProperties.EventVariable. It parses that text as one operand inside the parent's
 * precompile context and lets the precompile utilities walk it with a VariableVisitor. The visitor
 * appends a node to a list shared across all GVLs for each name it can resolve, and the provider
 * returns that list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.GVLObject
{
    [TypeGuid("{540c7c09-119b-49d0-b128-440da414a467}")]
    public class NetVarSenderCrossReferenceProvider : ISimpleAdditionalCrossReferenceProvider
    {
        public IEnumerable<ICrossReferenceNode> ProvideAdditionalCrossReferences()
        {
            // One list is shared by every visitor created in the loop, so nodes from all GVLs
            // accumulate here.
            var nodes = new LList<ICrossReferenceNode>();

            var primProj = APEnvironment.Engine.Projects.PrimaryProject;
            // With no project open the result is an empty list, not null.
            if (primProj == null)
                return nodes;

            // Each GUID is any project object, not only an application; the type check below
            // filters down to GVLs.
            foreach (var appGuid in APEnvironment.ObjectMgr.GetAllObjects(primProj.Handle))
            {
                try
                {
                    var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(primProj.Handle, appGuid);
                    // Type.Equals is an exact match, so objects of a type derived from GVLObject
                    // are skipped too.
                    if (!stub.ObjectType.Equals(typeof(GVLObject)))
                        continue;

                    // The parent's GUID serves as the application GUID for the precompile context
                    // lookup and for the visitor's access info, so top-level objects with an empty
                    // parent are skipped.
                    Guid applicationGuid = stub.ParentObjectGuid;
                    if (applicationGuid == Guid.Empty)
                        continue;

                    // The stub type was checked above, so this cast matches the loaded object.
                    var appProp = ((GVLObject)APEnvironment.ObjectMgr.GetObjectToRead(primProj.Handle, appGuid).Object).NetVarProperties;
                    if (appProp == null)
                        continue;

                    var sendVar = appProp.EventVariable;
                    if (string.IsNullOrWhiteSpace(sendVar))
                        continue;

                    var preContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(applicationGuid);
                    if (preContext == null)
                        continue;

                    // The GVL's own signature is fetched before its scope is created, and both are
                    // handed to VisitAllVariables below.
                    var signature = preContext.GetSignature(appGuid);

                    preContext.CreatePrecompileScope(appGuid);
                    var visitor = new VariableVisitor(applicationGuid, appGuid, nodes);
                    var scanner = APEnvironment.LanguageModelMgr.CreateScanner(sendVar, true, true, true, true);
                    // The text is parsed as a single operand, not as statements. If the parser
                    // does not implement IParser4, the null dereference throws and lands in the
                    // catch below.
                    var parser = (APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser4).ParseOperand();
                    ((IPreCompileUtilities6)APEnvironment.LanguageModelUtilities.PreCompileUtils).VisitAllVariables(visitor, (ISignature4)signature, (IPreCompileContext9)preContext, parser);
                }
                catch(Exception exc)
                {
                    // A failure on one GVL is swallowed so the remaining objects are still
                    // scanned; it is traced only while a debugger is attached.
                    if (Debugger.IsAttached)
                        System.Diagnostics.Trace.WriteLine(exc);
                }
            }

            return nodes;
        }
    }

    /// <summary>
    /// Turns each resolvable variable in the event variable expression into a cross-reference node
    /// and appends it to the list owned by the caller.
    /// </summary>
    class VariableVisitor : IVariableVisitor
    {
        private readonly LList<ICrossReferenceNode> _nodes;

        private readonly Guid _appGuid;

        private readonly Guid _messageGuid;

        /// <summary>
        /// appGuid is the GVL's parent object and messageGuid is the GVL itself, matching the order
        /// the provider passes them.
        /// </summary>
        public VariableVisitor(Guid appGuid, Guid messageGuid, LList<ICrossReferenceNode> nodes)
        {
            _appGuid = appGuid;
            _messageGuid = messageGuid;
            _nodes = nodes;
        }

        /// <summary>
        /// Names that FindDeclaration cannot resolve in the given scope add nothing; each resolved
        /// name adds exactly one node.
        /// </summary>
        public void visit(IVariableExpression variableExpr, AccessFlag access, IPrecompileScope5 scope)
        {
            IVariable v;
            ISignature s;
            IPrecompileScope p;
            if (scope.FindDeclaration(variableExpr.Name, out v, out s, out p))
            {
                // The position is tied to the GVL object and the reserved NetVar event position,
                // with the expression's own offset and length. For example, a name at offset 0
                // with length 5 marks the first five characters of the event variable text.
                var sourcePosition = APEnvironment.CrossReferenceService.CreateSourcePosition(APEnvironment.Engine.Projects.PrimaryProject.Handle, _messageGuid, GVLObject.RESERVED_POSITION_FOR_NETVAR_EVENT, variableExpr.Position.PositionOffset, variableExpr.Position.Length);
                var accessInfo = APEnvironment.CrossReferenceService.CreateAccessInfo(sourcePosition, access, _appGuid, _messageGuid);
                var node = APEnvironment.CrossReferenceService.CreateNode(variableExpr.Name, accessInfo, v, s, CrossRefSearchType.Exact, CrossRefOccurence.TypeCheck, CrossReferenceMatchType.Code);
                _nodes.Add(node);
            }
        }
    }

}
