/*
 * Records and replays composer IO-link edits as one undoable step. The constructor inspects the
 * drop target and the dragged tree node and, through AddComposerAction, appends one ActionData per
 * mapping change to _liActionData. Each entry holds the new target in stChannel, where null means
 * remove, and the node's current target in stLastChannel. Undo and Redo both go through
 * ChangeLink, which walks that list forward for redo, or backward with stLastChannel swapped in
 * for undo. It caches each object it obtains, rewrites that object's IO mappings and commits every
 * obtained object at the end.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Snapshot of one mapping change on one IO declaration of one object, consumed by ChangeLink.
    /// </summary>
    public class ActionData
    {
        /// <summary>
        /// Defaults to an empty guid, handle 0, null strings and a Direct connection type; a null
        /// stChannel reads as a removal in ChangeLink.
        /// </summary>
        public ActionData()
        {
            objectGuid = Guid.Empty;
            nProjectHandle = 0;
            stDeclId = null;
            stChannel = null;
            stLastChannel = null;
            stDestDeclId = null;
            ConnectionType = EIoConnectionType.Direct;
        }

        /// <summary>
        /// Copies field by field; ChangeLink clones before overwriting stChannel on undo, so the
        /// stored redo data stays intact.
        /// </summary>
        public ActionData Clone()
        {
            return new ActionData()
            {
                objectGuid = this.objectGuid,
                nProjectHandle = this.nProjectHandle,
                stDeclId = this.stDeclId,
                stChannel = this.stChannel,
                stLastChannel = this.stLastChannel,
                stDestDeclId = this.stDestDeclId,
                ConnectionType = ConnectionType
            };
        }

        /// <summary>
        /// objectGuid together with nProjectHandle locates the object passed to GetObjectToModify;
        /// objectGuid also keys the per-call cache in ChangeLink.
        /// </summary>
        public Guid objectGuid;
        public int nProjectHandle;
        /// <summary>
        /// Id of the IO declaration whose mapping is removed or replaced.
        /// </summary>
        public string stDeclId;
        /// <summary>
        /// New target: a parameter channel name, a '/'-separated relative path, or null to remove
        /// the mapping.
        /// </summary>
        public string stChannel;
        /// <summary>
        /// Target text captured from the node's connection at construction time; it becomes
        /// stChannel on undo and stays null for connection kinds AddComposerAction does not
        /// recognise.
        /// </summary>
        public string stLastChannel;
        /// <summary>
        /// Declaration id of the partner variable, passed to IoDirectConnection when a direct
        /// connection is rebuilt.
        /// </summary>
        public string stDestDeclId;
        /// <summary>
        /// Connection type at capture time; ChangeLink uses it to map a void connection after a
        /// removal and to rebuild an expression on undo.
        /// </summary>
        public EIoConnectionType ConnectionType;
    }

    public class ActionChangeLink : IUndoableAction
    {
        /// <summary>
        /// Captures the node's current mapping state plus the requested new target and appends it,
        /// returning the entry so callers can set stDestDeclId afterwards. compNode.Connection must
        /// be non-null, because its ConnectionType is read without a check.
        /// </summary>
        internal ActionData AddComposerAction(ComposerNode compNode, string stNewChannel)
        {
            ActionData action = new ActionData();
            action.objectGuid = compNode.ObjectGuid;
            action.nProjectHandle = compNode.ProjectHandle;
            action.stDeclId = compNode.IoDecl.Id;
            action.ConnectionType = compNode.Connection.ConnectionType;

            // The checks run in sequence, so if a connection matched several of these types the
            // last match would set stLastChannel.
            if (compNode.Connection is IoChannel)
            {
                action.stLastChannel = (compNode.Connection as IoChannel).Locator.ToString();
            }
            if (compNode.Connection is IIoDirectConnection)
            {
                action.stLastChannel = (compNode.Connection as IIoDirectConnection).OtherInstancePath;
            }
            if (compNode.Connection is IoExpression)
            {
                action.stLastChannel = (compNode.Connection as IoExpression).Display();
            }

            // stNewChannel may be null, which turns this entry into a removal when applied.
            action.stChannel = stNewChannel;

            // Append order is the replay order for redo and the reverse of it for undo.
            _liActionData.Add(action);
            return action;
        }

        /// <summary>
        /// Ordered list of captured changes; ChangeLink reads it but never changes it.
        /// </summary>
        internal List<ActionData> _liActionData = new List<ActionData>();

        /// <summary>
        /// Builds the change list in a fixed order: first the removals that detach destNode and
        /// dragNode from their current links, then the new mappings for the particular pair of node
        /// types. Because entries are applied in list order, removals precede the new mappings on
        /// redo, and on undo the restored old targets come last. Example: composer A linked to B,
        /// with an unlinked composer C dropped on A, gives A→null, B→null, A→path to C, C→path to
        /// A. Undo then restores C, A, B and A again, each to its captured old target.
        /// </summary>
        public ActionChangeLink(TreeNode destNode, TreeNode dragNode)
        {
            ActionData action;
            
            if (destNode != null)
            {
                if (destNode is ComposerNode)
                {
                    // Variable
                    action = AddComposerAction(destNode as ComposerNode, null);

                    // Each composer linked to the destination is detached too. Both entries record
                    // the other's declaration id, so an undo can rebuild the direct connection in
                    // both directions.
                    foreach (TreeNode linkedNode in destNode.LinkedNodes)
                    {
                        if (linkedNode is ComposerNode)
                        {
                            action.stDestDeclId = (linkedNode as ComposerNode).IoDecl.Id;
                            ActionData linkedAction = AddComposerAction(linkedNode as ComposerNode, null);
                            linkedAction.stDestDeclId = (destNode as ComposerNode).IoDecl.Id;
                        }
                    }
                }
                // No entry is made for the parameter node itself; only the composers wired to it
                // are detached.
                if (destNode is DataElementNode)
                {
                    // Parameter-Connection
                    foreach (TreeNode linkedNode in destNode.LinkedNodes)
                    {
                        // Destination node was a connection node
                        if (linkedNode is ComposerNode)
                        {
                            AddComposerAction(linkedNode as ComposerNode, null);
                        }
                    }
                }
            }

            if (dragNode != null)
            {
                if (dragNode is ComposerNode)
                {
                    // A dragged variable without links has nothing to detach, so this step is
                    // skipped and the direct-connection branch below handles it.
                    if (dragNode.LinkedNodes.Count > 0)
                    {
                        // Other Variable of 1:n relation
                        action = AddComposerAction(dragNode as ComposerNode, null);

                        foreach (TreeNode linkedNode in dragNode.LinkedNodes)
                        {
                            if (linkedNode is ComposerNode)
                            {
                                action.stDestDeclId = (linkedNode as ComposerNode).IoDecl.Id;
                                ActionData linkedAction = AddComposerAction(linkedNode as ComposerNode, null);
                                linkedAction.stDestDeclId = (dragNode as ComposerNode).IoDecl.Id;
                            }
                        }
                    }
                }
                if (dragNode != null)
                {
                    if (destNode is ComposerNode && dragNode is ComposerNode)
                    {
                        // The destination takes over every link of the dragged variable, whose own
                        // links were already queued for removal above.
                        if (dragNode.LinkedNodes.Count > 0)
                        {
                            // Connect destination variable with the links of the drag variable
                            foreach (TreeNode dragLink in dragNode.LinkedNodes)
                            {
                                if (dragLink is DataElementNode)
                                {
                                    // Parameter links are stored under the name
                                    // ConnectionsModel.GetParamName builds; ChangeLink parses it
                                    // with IoChannel.Parse if it starts with "param".
                                    DataElementNode linkParam = dragLink as DataElementNode;

                                    string stLinkParamName = ConnectionsModel.GetParamName(linkParam.ProjectHandle, linkParam.ObjectGuid,
                                        linkParam.ConnectorID, linkParam.Parameter.Id, linkParam.DataElementPath);

                                    action = AddComposerAction(destNode as ComposerNode, stLinkParamName);
                                }
                                if (dragLink is ComposerNode)
                                {
                                    ComposerNode linkNode = dragLink as ComposerNode;
                                    ComposerNode destComposerNode = destNode as ComposerNode;

                                    IMetaObjectStub linkStub = SystemInstances.ObjectMgr.GetMetaObjectStub(linkNode.ProjectHandle, linkNode.ObjectGuid);
                                    IMetaObjectStub destStub = SystemInstances.ObjectMgr.GetMetaObjectStub(destNode.ProjectHandle, destNode.ObjectGuid);

                                    // Each side stores the relative path to the other, joined with
                                    // '/', which ChangeLink splits again through DPath. The
                                    // reverse path is computed separately because a relative path
                                    // depends on its direction.
                                    string stPath = PathH.GetRelativePath(destStub, linkStub).ToString("/");
                                    action = AddComposerAction(destComposerNode, stPath);
                                    action.stDestDeclId = linkNode.IoDecl.Id;

                                    stPath = PathH.GetRelativePath(linkStub, destStub).ToString("/");
                                    action = AddComposerAction(linkNode, stPath);
                                    action.stDestDeclId = destComposerNode.IoDecl.Id;
                                }
                            }
                        }
                        else
                        {
                            // Direct connection between both variables
                            ComposerNode dragComposerNode = dragNode as ComposerNode;
                            // With no links to move, the two variables are connected to each other
                            // directly, mirroring the composer-link case above with the dragged
                            // variable as partner.
                            ComposerNode destComposerNode = destNode as ComposerNode;

                            IMetaObjectStub dragStub = SystemInstances.ObjectMgr.GetMetaObjectStub(dragComposerNode.ProjectHandle, dragComposerNode.ObjectGuid);
                            IMetaObjectStub destStub = SystemInstances.ObjectMgr.GetMetaObjectStub(destNode.ProjectHandle, destNode.ObjectGuid);

                            string stPath = PathH.GetRelativePath(destStub, dragStub).ToString("/");
                            action = AddComposerAction(destComposerNode, stPath);
                            action.stDestDeclId = dragComposerNode.IoDecl.Id;

                            stPath = PathH.GetRelativePath(dragStub, destStub).ToString("/");
                            action = AddComposerAction(dragComposerNode, stPath);
                            action.stDestDeclId = destComposerNode.IoDecl.Id;
                        }
                    }

                    // The composers detached from the destination parameter above are replaced by
                    // those linked to the dragged parameter, each mapped to the destination's
                    // parameter name.
                    if (destNode is DataElementNode && dragNode is DataElementNode)
                    {
                        // Connect the variables of the drag parameter to the dest parameter
                        foreach (TreeNode destLink in dragNode.LinkedNodes)
                        {
                            if (destLink is ComposerNode)
                            {
                                DataElementNode param = destNode as DataElementNode;

                                string stParamName = ConnectionsModel.GetParamName(param.ProjectHandle, param.ObjectGuid,
                                    param.ConnectorID, param.Parameter.Id, param.DataElementPath);

                                action = AddComposerAction(destLink as ComposerNode, stParamName);
                            }
                        }
                    }
                    if (destNode is ComposerNode && dragNode is DataElementNode)
                    {
                        // Remove connections from drag parameter
                        if (dragNode.IsOutput)
                        {
                            // Remove connections to all other variables, since there can only be one at this direction
                            foreach (TreeNode destLink in dragNode.LinkedNodes)
                            {
                                if (destLink is ComposerNode)
                                {
                                    AddComposerAction(destLink as ComposerNode, null);
                                }
                            }
                        }

                        // The destination variable is then mapped to the dragged parameter,
                        // whether or not that parameter is an output.
                        DataElementNode dragParam = dragNode as DataElementNode;
                        string stDragParamName = ConnectionsModel.GetParamName(dragParam.ProjectHandle, dragParam.ObjectGuid,
                            dragParam.ConnectorID, dragParam.Parameter.Id, dragParam.DataElementPath);

                        action = AddComposerAction(destNode as ComposerNode, stDragParamName);

                    }
                    // A dragged variable dropped on a parameter is mapped to it; any links the
                    // variable had were queued for removal earlier in this constructor.
                    if (destNode is DataElementNode && dragNode is ComposerNode)
                    {
                        DataElementNode param = destNode as DataElementNode;

                        string stParamName = ConnectionsModel.GetParamName(param.ProjectHandle, param.ObjectGuid,
                            param.ConnectorID, param.Parameter.Id, param.DataElementPath);

                        action = AddComposerAction(dragNode as ComposerNode, stParamName);
                    }
                }
            }
        }



        #region IUndoableAction Members

        public string Description
        {
            get { return "change composer link"; }
        }

        /// <summary>
        /// Undo and Redo share ChangeLink; both return its bool boxed as object.
        /// </summary>
        public object Undo()
        {
            return ChangeLink(true);
        }

        public object Redo()
        {
            return ChangeLink(false);
        }

        /// <summary>
        /// Never merges, so each link change stays a separate undo step.
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Applies the list and returns false if any step threw. An object obtained through
        /// GetObjectToModify is reused for later entries with the same guid, so several
        /// declarations on one object are changed on one modifiable instance and committed
        /// together.
        /// </summary>
        internal bool ChangeLink(bool bUndo)
        {
            bool bResult = true;

            Dictionary<Guid, IMetaObject> liModified = new Dictionary<Guid, IMetaObject>();

            try
            {
                List<ActionData> liActionData = new List<ActionData>();

                // Redo replays the stored entries in their original order, without copying.
                if (!bUndo)
                {
                    liActionData.AddRange(_liActionData);
                }
                else
                {
                    // Undo walks backwards over clones whose new target is replaced by the
                    // captured old one, leaving _liActionData unchanged for a later redo.
                    for (int i = _liActionData.Count - 1; i >= 0; i--)
                    {
                        ActionData action = _liActionData[i].Clone();
                        action.stChannel = action.stLastChannel;

                        liActionData.Add(action);
                    }
                }

                foreach (ActionData actionData in liActionData)
                {
                    IMetaObject mo = null;
                    if (liModified.ContainsKey(actionData.objectGuid))
                    {
                        mo = liModified[actionData.objectGuid];
                    }
                    else
                    {
                        // A null result skips the entry and is not cached, so a later entry for
                        // the same guid asks again.
                        mo = SystemInstances.ObjectMgr.GetObjectToModify(actionData.nProjectHandle, actionData.objectGuid);
                    }

                    if (mo != null)
                    {
                        liModified[actionData.objectGuid] = mo;

                        IModuleInstanceObject inst = mo.Object as IModuleInstanceObject;

                        // Remove IO-Mapping
                        if (actionData.stChannel == null)
                        {
                            // Remove connection
                            bool bHasMapping = false;

                            // The whole mapping list is scanned, so RemoveIoMapping is only called
                            // when a mapping for this declaration exists.
                            foreach (IIoMapping map in inst.IoMapping)
                            {
                                if (map.DeclId == actionData.stDeclId)
                                {
                                    bHasMapping = true;
                                }
                            }

                            if (bHasMapping)
                            {
                                inst.RemoveIoMapping(actionData.stDeclId);
                            }

                            // Applies on redo and undo alike: an entry captured from a void
                            // connection ends with a void mapping rather than none.
                            if (actionData.ConnectionType == EIoConnectionType.Void)
                            {
                                // Map void connection
                                IIoConnection connection = new IoVoidConnection();
                                inst.MapIo(new IoMapping(actionData.stDeclId, connection));
                            }
                        }
                        // Add IO-Mapping
                        else
                        {
                            IIoConnection connection = null;
                            // Targets beginning with "param" are parameter channels; others are
                            // expressions or '/'-separated direct paths, chosen on undo by the
                            // connection type recorded at capture time.
                            if (actionData.stChannel.StartsWith("param"))
                            {
                                connection = IoChannel.Parse(actionData.stChannel);
                            }
                            else if (bUndo && actionData.ConnectionType == EIoConnectionType.Expression)
                            {
                                // The captured Expression type is used only on undo, where the
                                // expression is rebuilt from the text Display produced at capture
                                // time.
                                connection = new IoExpression(actionData.stChannel);
                            }
                            else
                            {
                                // Anything else is treated as a '/'-separated path to the partner
                                // object, paired with the partner's declaration id; on undo that
                                // path is the OtherInstancePath captured earlier.
                                connection = new IoDirectConnection(new DPath(actionData.stChannel, '/'), actionData.stDestDeclId);
                            }

                            if (connection != null && inst != null)
                            {
                                try
                                {
                                    bool bHasMapping = false;
                                    foreach (IIoMapping map in inst.IoMapping)
                                    {
                                        if (map.DeclId == actionData.stDeclId)
                                        {
                                            bHasMapping = true;
                                        }
                                    }

                                    if (bHasMapping)
                                    {
                                        inst.RemoveIoMapping(actionData.stDeclId);
                                    }

                                    inst.MapIo(new IoMapping(actionData.stDeclId, connection));
                                }
                                catch (Exception e)
                                {
                                    // A failure on one entry is reported through the message
                                    // service and marks the result false, but the remaining
                                    // entries are still applied.
                                    bResult = false;
                                    SystemInstances.Engine.MessageService.Error(e.Message);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any other exception ends the loop and marks the result false without a message;
                // the entries after it are not applied.
                bResult = false;
            }
            finally
            {
                // Runs even after an exception, so every object obtained above that is still
                // flagged for modification is handed back to SetObject with the overall result.
                foreach (IMetaObject mo in liModified.Values)
                {
                    if (mo.IsToModify)
                    {
                        SystemInstances.ObjectMgr.SetObject(mo, bResult, null);
                    }
                }

            }

            return bResult;
        }
    }
}
