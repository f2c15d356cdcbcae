/*
 * Wraps a recipe definition object and provides lookups of its recipes and variables by id or
 * name, plus two ways to write loaded values back into a recipe. Construction caches the recipe
 * list, the variable list, the project handle and the object GUID. The write methods do not use
 * the cached lists. Each one reopens the object for modification by handle and GUID, builds a
 * second helper over that copy, finds the recipe by id and each variable's index by id, and writes
 * the values. A finally block then returns the object to the object manager, passing a success
 * flag that is true only if every step completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibraryManagement;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// Accessor class for <see cref="IMetaObject"/>'s of type <see cref="IRecipeDefinitionObject"/>
    /// and all of it's sub-children. 
    /// </summary>
    class RecipeDefinitionAccessHelper
    {
        /// <summary>
        /// Lists taken from the object given at construction; the lookup methods read these, while
        /// the write methods work on a freshly opened modifiable copy.
        /// </summary>
        private IRecipeList2 _recipes;
        private IRecipeVariableList2 _variables;

        /// <summary>
        /// The handle and GUID are kept so that the write methods can reopen the same object for
        /// modification.
        /// </summary>
        private int _nProjectHandle;
        private Guid _objectGuid;

        /// <summary>
        /// Opens the object for reading and casts meta.Object to IRecipeDefinitionObject, so a GUID
        /// of another kind of object throws InvalidCastException.
        /// </summary>
        public RecipeDefinitionAccessHelper(int nProjectHandle, Guid gdRecipeDefinition)
        {
            IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdRecipeDefinition);
            Initialize((IRecipeDefinitionObject)meta.Object);
        }

        public RecipeDefinitionAccessHelper(IRecipeDefinitionObject rdo)
        {
            if (rdo == null)
                throw new ArgumentNullException("rdo");
            Initialize(rdo);
        }

        /// <summary>
        /// Casts the lists to the IRecipeList2 and IRecipeVariableList2 interfaces that the id
        /// lookups and IndexOf rely on; rdo.MetaObject must be set because its handle and GUID are
        /// read.
        /// </summary>
        private void Initialize(IRecipeDefinitionObject rdo)
        {
            System.Diagnostics.Debug.Assert(rdo != null, "rdo != null");
            System.Diagnostics.Debug.Assert(rdo.MetaObject != null, "rdo.MetaObject != null");

            _recipes = (IRecipeList2)rdo.Recipes;
            _variables = (IRecipeVariableList2)rdo.Variables;
            _nProjectHandle = rdo.MetaObject.ProjectHandle;
            _objectGuid = rdo.MetaObject.ObjectGuid;
        }

        /// <summary>
        /// The recipes
        /// </summary>
        internal IRecipeList2 Recipes
        {
            get
            {
                return _recipes;
            }
        }

        /// <summary>
        /// Gets the recipe with the given recipe id.
        /// </summary>
        /// <param name="iId">The recipe id.</param>
        internal IRecipe2 FindRecipeId(int iId)
        {
            return _recipes.GetRecipeById(iId);
        }

        /// <summary>
        /// Gets the recipe variable index for the given variable Id.
        /// </summary>
        /// <param name="iId">The variable id.</param>
        /// <returns>The index of the variable, or -1 if the variable does not exist.</returns>
        internal int GetVariableIndexById(int iId)
        {
            // The index is the variable's position in the variable list, and the write methods use
            // it as the slot of that variable's value in a recipe's RecipeValues.
            IRecipeVariable3 var = _variables.GetVariableById(iId);
            if (var == null)
                return -1;
            return _variables.IndexOf(var);
        }

        /// <summary>
        /// Gets the recipe variable with the given variable id.
        /// </summary>
        internal IRecipeVariable GetVariableById(int iId)
        {
            return _variables.GetVariableById(iId);
        }

        /// <summary>
        /// Get recipe 
        /// </summary>
        /// <param name="stRecipeName">The name of the recipe.</param>
        /// <returns>The recipe, or null if none has the given name.</returns>
        internal IRecipe2 FindRecipeByName(string stRecipeName)
        {
            System.Diagnostics.Debug.Assert(stRecipeName != null, "stRecipeName != null");
            // Linear search using exact, case-sensitive string equality; if names repeat, the
            // first recipe with that name wins.
            for (int i = 0; i < _recipes.Count; i++)
            {
                if (_recipes[i].Name == stRecipeName)
                    return (IRecipe2)_recipes[i];
            }
            return null;
        }

        /// <summary>
        /// Writes the given values respectively to their recipes and their associated storage settings
        /// including necessary conversions.
        /// </summary>
        /// <param name="recipe">The recipe to be updated within the REXS-Document</param>
        /// <param name="dictVarId2Value">Values</param>
        /// <param name="storageSettings">typical: IRecipeManagerStorageSettings as loaded m_MgrStorageAccess</param>
        internal void AssignRecipeValuesWithoutEditor(IRecipe2 recipe, Dictionary<int, IRecipeLoadedEntry> dictVarId2Value, IRecipeManagerStorageSettings storageSettings)
        {
            System.Diagnostics.Debug.Assert(recipe != null, "recipe != null");
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }
            System.Diagnostics.Debug.Assert(dictVarId2Value != null, "dictVarId2Value != null");
            if (dictVarId2Value == null)
            {
                throw new ArgumentNullException("dictVarId2Value");
            }

            // meta stays null until the object is opened, so the finally block only returns an
            // object that was actually obtained. bSetSucceeded turns true only after every entry
            // is written, so any exception makes SetObject receive false.
            IMetaObject meta = null;
            bool bSetSucceeded = false;
            try
            {
                meta = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);

                // A new helper is built over the modifiable object so that the recipe and variable
                // lookups use that copy rather than the cached lists.
                RecipeDefinitionAccessHelper rdah = new RecipeDefinitionAccessHelper((IRecipeDefinitionObject)meta.Object);

                // Only recipe.Id is used for the lookup, and recipe.Name only for the error text.
                IRecipe rec = rdah.FindRecipeId(recipe.Id);
                if (rec == null)
                {
                    throw new Exception(String.Format(Strings.RecipeNotFound_Error, recipe.Name));
                }

                foreach (KeyValuePair<int, IRecipeLoadedEntry> kvp in dictVarId2Value)
                {
                    // An unknown variable id aborts the whole loop with an exception, and entries
                    // already written in this call reach SetObject with the success flag false.
                    int iIndex = rdah.GetVariableIndexById(kvp.Key);
                    if (iIndex < 0)
                    {
                        throw new Exception(Strings.VariableNotFound_Error);
                    }
                    IRecipeVariable recVar = rdah.GetVariableById(kvp.Key);
                    IRecipeLoadedEntry value = kvp.Value;

                    // Write new value.
                    rec.RecipeValues[iIndex].Value = value.Value;

                    // Name, comment and bounds are written only for IRecipeVariable3 variables,
                    // and only when ColumnList contains the matching key "3", "4", "5" or "6"; the
                    // value itself is written for every entry. storageSettings is dereferenced
                    // without a null check, so it must not be null whenever a variable is
                    // IRecipeVariable3.
                    if (recVar is IRecipeVariable3)
                    {
                        IRecipeVariable3 recVar3 = recVar as IRecipeVariable3;

                        // Write name.
                        if (storageSettings.ColumnList.Contains("3"))
                        {
                            recVar3.Name = value.Name;
                        }
                        // Write comments.
                        if (storageSettings.ColumnList.Contains("4"))
                        {
                            recVar3.Comment = value.Comment;
                        }

                        // minimum value
                        if (storageSettings.ColumnList.Contains("5"))
                        {
                            recVar3.Boundaries.LowerBound = value.MinVal;
                        }

                        // write maximum value
                        if (storageSettings.ColumnList.Contains("6"))
                        {
                            recVar3.Boundaries.UpperBound = value.MaxVal;
                        }
                    }
                }
                bSetSucceeded = true;
            }
            finally
            {
                if (meta != null)
                    APEnvironment.ObjectMgr.SetObject(meta, bSetSucceeded, null);
            }
        }

        /// <summary>
        /// Overload taking raw value strings keyed by variable id. It writes only RecipeValues,
        /// with the same open, lookup and SetObject handling as the other overload, and an unknown
        /// recipe or variable id throws, so SetObject receives false.
        /// </summary>
        internal void AssignRecipeValuesWithoutEditor(IRecipe2 recipe, Dictionary<int, string> dictVarId2Value)
        {
            System.Diagnostics.Debug.Assert(recipe != null, "recipe != null");
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }
            System.Diagnostics.Debug.Assert(dictVarId2Value != null, "dictVarId2Value != null");
            if (dictVarId2Value == null)
            {
                throw new ArgumentNullException("dictVarId2Value");
            }

            IMetaObject meta = null;
            bool bSetSucceeded = false;
            try
            {
                meta = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
                RecipeDefinitionAccessHelper rdah = new RecipeDefinitionAccessHelper((IRecipeDefinitionObject)meta.Object);

                IRecipe rec = rdah.FindRecipeId(recipe.Id);
                if (rec == null)
                    throw new Exception(String.Format(Strings.RecipeNotFound_Error, recipe.Name));

                foreach (KeyValuePair<int, string> kvp in dictVarId2Value)
                {
                    int iIndex = rdah.GetVariableIndexById(kvp.Key);
                    if (iIndex < 0)
                        throw new Exception(Strings.VariableNotFound_Error);

                    rec.RecipeValues[iIndex].Value = kvp.Value;
                }

                bSetSucceeded = true;
            }
            finally
            {
                if (meta != null)
                    APEnvironment.ObjectMgr.SetObject(meta, bSetSucceeded, null);
            }
        }
    }
}
