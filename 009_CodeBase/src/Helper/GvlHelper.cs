/*
 * Finds, creates and rewrites global variable list objects in a project, and batches new variable
 * declarations into one save. The static members work directly through the object manager: they
 * look lists up by name or id, create them with an empty VAR_GLOBAL block or with given text, and
 * replace their whole text. An instance holds one transaction at a time. OpenTransaction records
 * the target list and its name, CreateVariable and CreateArray collect name-to-type pairs,
 * ClearGvl switches to replacing the whole text, and CloseTransaction writes everything through a
 * modify copy and saves it. RollbackTransaction drops the pending entries, and each collecting
 * call throws unless a transaction is open.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.VarDeclObject;
using CodeBase.Extensions;
using CodeBase.Gvl;
using CodeBase.Guids;

namespace CodeBase.Helper
{
    public class GvlHelper
    {
        /// <summary>
        /// Pending declarations of the open transaction, from variable name to type text. They are
        /// reset on open and rollback, and only CloseTransaction reads them.
        /// </summary>
        private Dictionary<string, string> _variables;

        private int _projectHandle;
        private Guid _gvlId;
        private string _gvlName;

        /// <summary>
        /// When set, CloseTransaction replaces the whole list text with just the pending
        /// declarations instead of adding them to the declarations already there.
        /// </summary>
        private bool _clearGvl;

        public bool InTransaction { get; private set; }

        /// <summary>
        /// Returns the first list in the project whose name equals gvlName exactly, or null when
        /// none matches.
        /// </summary>
        public static IGVLObject GetGvl(int projectHandle, string gvlName) => GetGvl(SystemInstances.ObjectMgr.GetAllObjects<IGVLObject>(projectHandle), gvlName);

        public static IGVLObject GetGvl(int projectHandle, Guid gvlId) => SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, gvlId).Object as IGVLObject;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
        public static IGVLObject CreateGvl(int projectHandle, Guid applicationGuid, string gvlName) => CreateGvl(projectHandle, applicationGuid, Guid.NewGuid(), gvlName);

        /// <summary>
        /// Adds a new list holding an empty VAR_GLOBAL block under applicationGuid with the given
        /// id, then returns the object as read back by that id.
        /// </summary>
        public static IGVLObject CreateGvl(int projectHandle, Guid applicationGuid, Guid newGvlGuid, string gvlName)
        {
            var gvlObject = CreateGvlObject();
            SystemInstances.ObjectMgr.AddObject(projectHandle, applicationGuid, newGvlGuid, gvlObject, gvlName, -1);
            return SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, newGvlGuid).Object as IGVLObject;
        }

        public static IPSNode CreateGvl(string gvlName, IPSNode folderNode) => CreateGvl(Guid.NewGuid(), gvlName, folderNode);

        /// <summary>
        /// Unlike the project-handle overloads, these add the new list as a child of folderNode and
        /// return the created node instead of the list object.
        /// </summary>
        public static IPSNode CreateGvl(Guid gvlId, string gvlName, IPSNode folderNode)
        {
            var gvlObject = CreateGvlObject();
            return folderNode.AddNode(gvlId, gvlObject, gvlName, -1);
        }

        public static IPSNode CreateGvl(string gvlName, string content, IPSNode folderNode)
        {
            var gvlObject = CreateGvlObject(content);
            return folderNode.AddNode(Guid.NewGuid(), gvlObject, gvlName, -1);
        }

        /// <summary>
        /// Looks up by name first, so an existing list with that name is reused. Only when none is
        /// found is a new one created with a fresh id.
        /// </summary>
        public static IGVLObject GetOrCreateGvl(int projectHandle, Guid applicationId, string gvlName) => GetGvl(projectHandle, gvlName) ?? CreateGvl(projectHandle, applicationId, gvlName);

        /// <summary>
        /// Writes content only when it differs from the current text after both have their line
        /// endings normalized to \n. For example, stored "A\r\nB" and new "A\nB" count as equal, so
        /// nothing is saved and neither callback runs. When the text differs, beforeUpdate runs
        /// first and afterUpdate runs in finally, so it still runs if the edit or the save throws.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public static void UpdateGvlContent(int projectHandle, Guid gvlId, string content, Action beforeUpdate, Action afterUpdate)
        {
            var gvl = GetGvl(projectHandle, gvlId);

            string Normalize(string value) => value.Replace("\r\n", "\n");

            var oldContent = Normalize(((ITextVarDeclObject)gvl.Interface).TextDocument.Text);
            var newContent = Normalize(content);

            if (oldContent.Equals(newContent) != true)
            {
                try
                {
                    beforeUpdate?.Invoke();

                    // Edits go to a modify copy of the object. The text written is the caller's
                    // original content, not the normalized form used for the comparison.
                    gvl = (IGVLObject)gvl.MetaObject
                        .GetModifyCopy()
                        .Object;

                    ((ITextVarDeclObject)gvl.Interface).TextDocument.Text = content;

                    gvl.MetaObject.Save(true, null);
                }
                finally
                {
                    afterUpdate?.Invoke();
                }
            }
        }

        public static void UpdateGvlContent(int projectHandle, Guid gvlId, string content) => UpdateGvlContent(projectHandle, gvlId, content, null, null);

        /// <summary>
        /// True when the first identifier info found for variableName in the container carries a
        /// type.
        /// </summary>
        public static bool ExistsVariable(Guid containerId, IPreCompileContext preCompileContext, string variableName)
            => GetVariableIdentifierInfo(containerId, preCompileContext, variableName).Type != null;

        public static IIdentifierInfo GetVariableIdentifierInfo(Guid containerId, IPreCompileContext preCompileContext, string variableName)
        {
            // Takes the first entry of the lookup result; a null context throws
            // ArgumentNullException instead.
            if (preCompileContext != null)
            {
                var infoVariable = preCompileContext.GetIdentifierInfo(containerId, variableName);
                return infoVariable[0];
            }

            throw new ArgumentNullException(nameof(preCompileContext));
        }

        /// <summary>
        /// Uses the precompile context of the project's active application.
        /// </summary>
        public static IPreCompileContext GetPrecompileContext(int projectHandle)
        {
            var projectInfo = SystemInstances.Engine.Projects.GetProjectByHandle(projectHandle);
            var appId = projectInfo.ActiveApplication;

            var preCompileContext = SystemInstances.LanguageModelMgr.GetPrecompileContext(appId);
            return preCompileContext;
        }

        /// <summary>
        /// Throws if a transaction is already open. The list is read here so that its name can
        /// qualify the names returned by CreateVariable and CreateArray.
        /// </summary>
        public void OpenTransaction(int projectHandle, Guid gvlId)
        {
            if (InTransaction)
            {
                throw new Gvl.OpenedTransactionException();
            }

            var gvl = GetGvl(projectHandle, gvlId);

            this._projectHandle = projectHandle;
            this._gvlId = gvlId;
            // The _clearGvl flag is reset here, so a ClearGvl from an earlier transaction
            // does not apply to this one.
            this._clearGvl = false;
            this._gvlName = gvl.MetaObject.Name;
            this._variables = new Dictionary<string, string>();
            this.InTransaction = true;
        }

        /// <summary>
        /// Re-reads the list by the stored id. In clear mode the text is rebuilt from the pending
        /// entries and saved only if it differs from the current text. Otherwise each pending entry
        /// is declared on a modify copy, and that copy is saved even when there are no entries.
        /// </summary>
        public void CloseTransaction()
        {
            if (!this.InTransaction)
            {
                throw new Gvl.ClosedTransactionException();
            }

            var gvl = GetGvl(this._projectHandle, this._gvlId);
            var metaObject = gvl.MetaObject;

            if (metaObject != null)
            {
                var gvlObject = (IGVLObject)metaObject.Object;

                var currentContent = ((ITextVarDeclObject)gvlObject.Interface).TextDocument.Text;

                var needsSave = false;

                if (this._clearGvl)
                {
                    var newContent = this.GetGvlContent();

                    if (currentContent != newContent)
                    {
                        needsSave = true;
                        metaObject = gvl.MetaObject.GetModifyCopy();
                        gvlObject = (IGVLObject)metaObject.Object;
                        ((ITextVarDeclObject)gvlObject.Interface).TextDocument.Text = newContent;
                    }
                }
                else
                {
                    needsSave = true;
                    metaObject = gvl.MetaObject.GetModifyCopy();
                    gvlObject = (IGVLObject)metaObject.Object;

                    var itfGvl = gvlObject.Interface;

                    foreach (var variable in this._variables)
                    {
                        var variableDecl = new GvlVarDeclaration(variable.Key, variable.Value);
                        itfGvl.Declare(variableDecl);
                    }
                }

                if (needsSave)
                {
                    gvlObject.MetaObject.Save(needsSave, null);
                }
            }

            // InTransaction is cleared even when the list has no meta object, and in that case
            // nothing is written.
            this.InTransaction = false;
        }

        /// <summary>
        /// Leaves the project object untouched. _clearGvl is not reset here, but OpenTransaction
        /// resets it before the next transaction.
        /// </summary>
        public void RollbackTransaction()
        {
            if (!this.InTransaction)
            {
                throw new Gvl.ClosedTransactionException();
            }

            this._projectHandle = -1;
            this._gvlId = Guid.Empty;
            this._gvlName = string.Empty;
            this._variables = new Dictionary<string, string>();
            this.InTransaction = false;
        }

        public string CreateArray(string arrayName, string type, ArrayDimensionPair[] arrayDimensions)
        {
            if (!this.InTransaction)
            {
                throw new Gvl.ClosedTransactionException();
            }

            var arrayType = CreateArrayType(arrayDimensions, type);

            // Dictionary.Add throws ArgumentException if the same name was already added in this
            // transaction.
            this._variables.Add(arrayName, arrayType);

            // Returns the qualified name; for example, list "GVL" and array "buf" give "GVL.buf".
            return $"{this._gvlName}.{arrayName}";
        }

        public string CreateVariable(string variableName, string type)
        {
            if (!this.InTransaction)
            {
                throw new Gvl.ClosedTransactionException();
            }

            this._variables.Add(variableName, type);

            return $"{this._gvlName}.{variableName}";
        }

        public void ClearGvl()
        {
            if (!this.InTransaction)
            {
                throw new Gvl.ClosedTransactionException();
            }

            this._clearGvl = true;
        }

        private static IGVLObject GetGvl(IEnumerable<IGVLObject> gvls, string gvlName) => gvls.FirstOrDefault(gvl => gvl.MetaObject.Name == gvlName);

        /// <summary>
        /// Joins the ToString of each dimension with ", " inside brackets. For dimensions d1 and d2
        /// and type INT the result is "ARRAY[d1, d2] OF INT", and an empty dimension array gives
        /// "ARRAY[] OF INT".
        /// </summary>
        private static string CreateArrayType(ArrayDimensionPair[] arrayDimensions, string type)
        {
            var arrayDimension = "[";

            for (var i = 0; i < arrayDimensions.Length; i++)
            {
                arrayDimension += arrayDimensions[i].ToString();

                if (i != arrayDimensions.Length - 1)
                {
                    arrayDimension += ", ";
                }
            }

            arrayDimension += "]";

            return string.Format(CultureInfo.InvariantCulture, "ARRAY{0} OF {1}", arrayDimension, type);
        }

        private static IGVLObject CreateGvlObject()
        {
            // The new object starts with an empty global declaration block.
            var gvlObject = (IGVLObject)AP.ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.GVLObjectFactoryGuid).Create();

            ((ITextVarDeclObject)gvlObject.Interface).TextDocument.Text = "VAR_GLOBAL\nEND_VAR";

            return gvlObject;
        }

        private static IGVLObject CreateGvlObject(string content)
        {
            var gvlObject = (IGVLObject)AP.ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.GVLObjectFactoryGuid).Create();

            ((ITextVarDeclObject)gvlObject.Interface).TextDocument.Text = content;

            return gvlObject;
        }

        /// <summary>
        /// Builds the replacement text for clear mode. For example, one entry x of INT gives
        /// "VAR_GLOBAL\n\tx: INT;\nEND_VAR", with lines joined by \n as in the text of newly
        /// created lists.
        /// </summary>
        private string GetGvlContent()
        {
            var lines = new List<string>();

            lines.Add("VAR_GLOBAL");
            foreach (var variable in this._variables)
            {
                lines.Add(string.Format(CultureInfo.InvariantCulture, "\t{0}: {1};", variable.Key, variable.Value));
            }

            lines.Add("END_VAR");

            return string.Join("\n", lines);
        }
    }
}
