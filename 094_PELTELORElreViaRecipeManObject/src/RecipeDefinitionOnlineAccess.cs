/*
 * Gives online read and write access to the variables of one recipe definition, holding one
 * RecipeOnlineVariable per recipe variable id. Writing finds the recipe by name and may ask for
 * confirmation. It then checks and reads the configured MIN/MAX bound expressions, converts and
 * clamps the non-empty values, and sends the prepared references in one batch, halving it on
 * buffer overflow. Reading resumes monitoring and polls until the references report OK. It
 * converts each value to IEC text and assigns the texts to the recipe, falling back to ever
 * smaller halves on failure. Each read suspends monitoring again when it ends.
 */
namespace PELTELOR.ElreVia.RecipeManObject
{

#region Using directives

using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

#endregion

    /// <summary>
    /// A version of the IRecipeDefinitionOnlineAccess interface which gives global access on all recipes contained in a given
    /// recipe definition. Use the GetOnlineVariable method in order to retrieve a corresponding IRecipeOnlineVariable
    /// which offers access on a single variable.
    /// </summary>
    public class RecipeDefinitionOnlineAccess : IRecipeDefinitionOnlineAccess, IDisposable
    {

        #region Constants

        /// <summary>
        /// Shared binary-display converter, built once; GetEffectiveConverter returns it when a
        /// variable or its type carries displaymode bin or binary.
        /// </summary>
        internal static readonly IConverterToIEC s_binaryConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true,
            true, DisplayMode.Bin);

        /// <summary>
        /// Shared decimal-display converter, returned for displaymode dec or decimal.
        /// </summary>
        internal static readonly IConverterToIEC s_decimalConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true,
            true, DisplayMode.Dec);

        /// <summary>
        /// Shared hexadecimal-display converter, returned for displaymode hex or hexadecimal.
        /// </summary>
        internal static readonly IConverterToIEC s_hexadecimalConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true,
            true, DisplayMode.Hex);

        /// <summary>
        /// Fixed wait in milliseconds for each subset when reads of values or MIN/MAX bounds fall
        /// back to halving; the caller's timeout only governs the first all-at-once read.
        /// </summary>
        private const int POLLING_VARIABLEVALUES_TIMEOUT = 1000;

        #endregion

        #region Fields
        /// <summary>
        /// Resolved once in the constructor; online lookups, compile contexts, converters and the
        /// secure-mode check all use it.
        /// </summary>
        private Guid _gdApplication;

        /// <summary>
        /// Keyed by recipe variable id, filled once by Fill and emptied only by Dispose; the read,
        /// write, wait and MIN/MAX paths all iterate this same dictionary.
        /// </summary>
        private Dictionary<int, RecipeOnlineVariable> _dictId2OnlineVar = new Dictionary<int, RecipeOnlineVariable>();

        /// <summary>
        /// Set by Dispose; CheckDisposedState then turns later calls of the checked members into an
        /// ObjectDisposedException.
        /// </summary>
        private bool _bDisposed;
        private int _nProjectHandle;
        private Guid _gdRecipeDefinition;

        #endregion

        #region Constructor        

        public RecipeDefinitionOnlineAccess(IRecipeDefinitionObject recipeDefinition)
        {
            if (recipeDefinition == null)
            {
                throw new ArgumentNullException("recipeDefinition");
            }

            // Only the handle and guid are kept, not the object, so WriteRecipe and the fallback
            // read load the definition again through RecipeDefinitionAccessHelper each time.
            _nProjectHandle = recipeDefinition.MetaObject.ProjectHandle;
            _gdRecipeDefinition = recipeDefinition.MetaObject.ObjectGuid;

            // Resolved before Fill runs, so the application guid is already set when each wrapper
            // receives this instance.
            _gdApplication = Common.GetApplicationGuid(_nProjectHandle, _gdRecipeDefinition);

            Fill(recipeDefinition);
        }
        #endregion
        #region Methods
        private void Fill(IRecipeDefinitionObject recipeDefinition)
        {
            Debug.Assert(recipeDefinition != null);

            foreach (IRecipeVariable var in recipeDefinition.Variables)
            {
                // Only variables implementing IRecipeVariable3 get a wrapper; the others are left
                // out and can never be read or written online.
                IRecipeVariable3 var3 = var as IRecipeVariable3;

                if (var3 != null)
                {
                    // The indexer means a later variable with a repeated id replaces the earlier
                    // one instead of throwing.
                    _dictId2OnlineVar[var3.Id] = new RecipeOnlineVariable(var3, this);
                }
            }
        }

        /// <summary>
        /// ReadAllVariablesToRecipe calls this in a finally block, so polling ends even when the
        /// read throws.
        /// </summary>
        private void Suspend()
        {
            CheckDisposedState();

            foreach (RecipeOnlineVariable var in _dictId2OnlineVar.Values)
            {
                var.SuspendMonitoring();
            }
        }

        /// <summary>
        /// Starts monitoring on every wrapper at once, which must happen before WaitUntilGood can
        /// see states turn OK.
        /// </summary>
        private void Resume()
        {
            CheckDisposedState();

            foreach (RecipeOnlineVariable var in _dictId2OnlineVar.Values)
            {
                var.ResumeMonitoring();
            }
        }

        /// <summary>
        /// Returns the guid of the corresponding RecipeDefinition object.
        /// </summary>
        internal Guid RecipeDefinitionObjectGuid
        {
            get
            {
                return _gdRecipeDefinition;
            }
        }

        /// <summary>
        /// Returns the project handle to the corresponding ElreVia project.
        /// </summary>
        internal int ProjectHandle
        {
            get
            {
                return _nProjectHandle;
            }
        }

        /// <summary>
        /// Returns the collection of all online variables.
        /// </summary>
        internal ICollection<RecipeOnlineVariable> AllOnlineVariables
        {
            get
            {
                // The value collection is a live view, so holders of it see it become empty after
                // Dispose.
                return _dictId2OnlineVar.Values;
            }
        }
/// <summary>
        /// Returns the IRecipeOnlineVariable which corresponds with the given recipe variable id.
        /// </summary>
        /// <param name="id">The id of the corresponding recipe variable</param>
        /// <returns>A specialized IRecipeOnlineVariable which allows to read/write recipe variable values</returns>
        public IRecipeOnlineVariable GetOnlineVariable(int id)
        {
            CheckDisposedState();

            RecipeOnlineVariable onlineVariable;
            // An unknown id leaves onlineVariable null, so the caller gets null rather than an
            // exception.
            _dictId2OnlineVar.TryGetValue(id, out onlineVariable);
            return onlineVariable;
        }

        /// <summary>
        /// Writes all in recipe defined values to the default application in online mode and, if possible, synchronizes in
        /// a second step the values which where actually written in the recipe.
        /// </summary>
        /// <param name="stRecipeName">The name of the recipe which should be sent to the target</param>
        /// <param name="iTimeoutMs">The timeout for the different transactions in milliseconds</param>
        /// <param name="bIgnoreSecureOnlineMode">A flag that determines whether the secureOnlineMode setting for the RecipeManagerExtension
        /// should be considered or not.</param>
        public void WriteRecipe(string stRecipeName, int iTimeoutMs, bool bIgnoreSecureOnlineMode)
        {
            // Checked before the disposed state, so a null name throws ArgumentNullException even
            // on a disposed instance.
            if (stRecipeName == null)
            {
                throw new ArgumentNullException("stRecipeName");
            }
            
            CheckDisposedState();

            // Unlike ReadToRecipe, this path never uses an editor's object; the helper is built
            // from the stored project handle and guid.
            RecipeDefinitionAccessHelper recipeDefAccess = new RecipeDefinitionAccessHelper(_nProjectHandle,
                _gdRecipeDefinition);

            IRecipe2 recipe = recipeDefAccess.FindRecipeByName(stRecipeName);

            // An unknown name fails before any prompt or online access takes place.
            if (recipe == null)
            {
                throw new RecipesOnlineException(
                    string.Format(Strings.RecipeNotFound_Error, stRecipeName));
            }

            // Unless the caller opts out, the secure online mode helper may prompt; a false answer
            // aborts with RecipeOperationCanceledException before anything is sent.
            if (!bIgnoreSecureOnlineMode)
            {
                SecureOnlineModeHelper secure = new SecureOnlineModeHelper(_nProjectHandle, _gdApplication);

                if (!secure.PromptWriteRecipeIfNecessary(recipe.Name))
                {
                    throw new RecipeOperationCanceledException();
                }
            }

            IOnlineApplication application = APEnvironment.OnlineMgr.GetApplication(_gdApplication);

            // Check MinMax variables for validity
            CheckMinMaxVariables(stRecipeName);

            // Guarantee that the min/max variable values we have are reasonably up-to-date
            Dictionary<MinMaxOnlineVariable, object> minmaxvalues = SyncReadAllMinMaxVariables();

            // The bounds read just above are passed down for clamping; a variable whose configured
            // bound could not be read is rejected in GetMinMaxValue.
            WriteRecipeVariables(application, minmaxvalues, recipeDefAccess, recipe);
        }
        /// <summary>
        /// Polls up to iTimeoutMs until every tracked variable with a configured MIN or MAX reports
        /// OK; it returns quietly on timeout, so callers check states themselves, as
        /// CheckMinMaxGood does.
        /// </summary>
        internal void WaitUntilMinMaxGood(int iTimeoutMs)
        {
            WaitUntilGood(iTimeoutMs, AreMinMaxVariablesGood);
        }

        /// <summary>
        /// Stops the write on the first bound expression with a fatal error, checking MIN before
        /// MAX for each variable with an online reference; variables without one are skipped, as in
        /// the write path.
        /// </summary>
        private void CheckMinMaxVariables(string stRecipeName)
        {
            foreach (RecipeOnlineVariable var in _dictId2OnlineVar.Values)
            {
                if (var.OnlineVarRef == null)
                {
                    continue;
                }
                // The prefix names the recipe and the bound being checked; it is rebuilt for MAX
                // so the message points at the right bound.
                string messagePrefix = string.Format(Strings.WriteRecipeFailed_InvalidMinMaxVar_Error, stRecipeName,
                    Strings.Minimum);

                // Check MIN
                string check = var.MinMaxVariables.MinOnlineVar.CheckForFatalError(messagePrefix);

                // MAX is only checked when MIN reported nothing, so at most one error comes from
                // each variable.
                if (check == null)
                {
                    // Check MAX
                    messagePrefix = string.Format(Strings.WriteRecipeFailed_InvalidMinMaxVar_Error, stRecipeName,
                        Strings.Maximum);

                    check = var.MinMaxVariables.MaxOnlineVar.CheckForFatalError(messagePrefix);
                }

                if (check != null)
                {
                    throw new RecipesOnlineException(check);
                }
            }
        }

        /// <summary>
        /// Splits by position: the first Count / 2 items go to half1, the rest to half2. With 5
        /// items, 5 / 2 = 2, so half1 gets two and half2 three; with 1 item half1 is empty, which
        /// is why callers stop at one before splitting.
        /// </summary>
        private void SplitListIntoHalfs<T>(List<T> arg, out List<T> half1, out List<T> half2)
        {
            half1 = new List<T>();
            half2 = new List<T>();

            int nCount = 0;

            foreach (T item in arg)
            {
                if (nCount++ < (arg.Count / 2))
                {
                    half1.Add(item);
                }
                else
                {
                    half2.Add(item);
                }
            }
        }
        /// <summary>
        /// Sends all prepared references in one call and, when the target reports its buffer full,
        /// writes the two halves separately and recursively. Example: 10 overflowing references
        /// become 5 and 5; an overflowing 5 becomes 2 and 3, and so on down to single references.
        /// </summary>
        private void DoWriteRecipeVariables(IOnlineApplication onlApp, List<IOnlineVarRef> vars)
        {
            try
            {
                onlApp.WriteVariables(vars.ToArray());
            }
            catch (ElreVia.Core.Online.EndOfBufferException)
            {
                // A single reference that still overflows cannot be split, so the original
                // exception reaches the caller of WriteRecipe.
                if (vars.Count <= 1)
                {
                    throw;
                }

                // Overwrite the current content for both halfs
                // since it is not clear how much was actually written and may be partially wrong
                List<IOnlineVarRef> half1, half2;
                SplitListIntoHalfs<IOnlineVarRef>(vars, out half1, out half2);

                // Halves are written one after the other; if the second fails, the first has
                // already reached the target.
                DoWriteRecipeVariables(onlApp, half1);
                DoWriteRecipeVariables(onlApp, half2);
            }
        }
        /// <summary>
        /// Preparation finishes completely before the first write, so a conversion or range error
        /// in any variable means nothing is written.
        /// </summary>
        private void WriteRecipeVariables(IOnlineApplication onlApp, Dictionary<MinMaxOnlineVariable, object> minmaxvalues,
            RecipeDefinitionAccessHelper recipeDefAccess, IRecipe2 recipe)
        {
            Debug.Assert(onlApp != null);
            Debug.Assert(recipeDefAccess != null);
            Debug.Assert(recipe != null);

            List<IOnlineVarRef> onlineVarRefs = PrepareOnlineVarRefsForWriting(minmaxvalues, recipeDefAccess, recipe);       
            DoWriteRecipeVariables(onlApp, onlineVarRefs);                    
        }

        /// <summary>
        /// For each variable with an online reference and a non-empty recipe value, converts the
        /// text to a literal, clamps it to the MIN/MAX bounds and stores it as the reference's
        /// prepared value. A failure in any variable is logged against it and aborts the whole
        /// preparation.
        /// </summary>
        private List<IOnlineVarRef> PrepareOnlineVarRefsForWriting(Dictionary<MinMaxOnlineVariable,object> minmaxvalues,
            RecipeDefinitionAccessHelper recipeDefAccess, IRecipe2 recipe)
        {
            Debug.Assert(recipeDefAccess != null);
            Debug.Assert(recipe != null);

            List<IOnlineVarRef> varRefs = new List<IOnlineVarRef>();

            foreach (RecipeOnlineVariable var in _dictId2OnlineVar.Values)
            {
                if (var.OnlineVarRef == null)
                {                    
                    continue;
                }

                // Get the current value associated to that recipe variable
                int nValIndex = recipeDefAccess.GetVariableIndexById(var.RecipeVariable.Id);

                // A negative index means the definition no longer knows this variable id, which
                // fails the whole write.
                if (nValIndex < 0)
                {
                    throw new RecipesOnlineException(
                        Strings.VariableNotFound_Error);
                }

                try
                {
                    IRecipeValue curValue = recipe.RecipeValues[nValIndex];

                    // An empty recipe value leaves the variable untouched: it is not added to the
                    // list, so its current online value stays.
                    if (string.IsNullOrEmpty(curValue.Value))
                    {
                        continue;
                    }

                    // Get the preparation value for the given variable and value
                    object valToWrite = GetPreparationValue(curValue.Value, var.RecipeVariable);

                    // Now consider upper/lower boundaries
                    LimitValueUsingBoundaries(ref valToWrite, minmaxvalues, var);

                    // Calling this should almost never throw an exception because most exceptions should
                    // have been already thrown while executing this method
                    try
                    {
                        // Assigning can reject the object; the error then shows the value together
                        // with the variable's declared type text.
                        var.OnlineVarRef.PreparedValue = valToWrite;
                    }
                    catch
                    {
                        throw new RecipesOnlineException(
                            string.Format(Strings.InvalidValue_Error, valToWrite, var.RecipeVariable.TypeAsString));
                    }

                    // Store the resulting variable in the online variable collection
                    varRefs.Add(var.OnlineVarRef);
                }
                catch (Exception ex)
                {
                    // Every exception from the block above lands here, including the
                    // RecipesOnlineException for a rejected prepared value. It is logged once as a
                    // variable message and rethrown with the original as inner exception.
                    string stMessage = string.Empty;

                    // Overflow gets the invalid-value text with the exception message in place of
                    // the value, as for a literal too large for the variable's type.
                    if (ex is OverflowException)                    
                    {
                        stMessage = string.Format(Strings.InvalidValue_Error, ex.Message, var.RecipeVariable.TypeAsString);
                    }
                    else
                    {
                        stMessage = Strings.WriteRecipeFailed_Preparing_Error + ex.Message;
                    }

                    Common.AddRecipeVariableMessage(Severity.Error, _nProjectHandle, _gdRecipeDefinition,
                        var.RecipeVariable, stMessage);

                    throw new RecipesOnlineException(stMessage, ex);
                }
            }

            return varRefs;
        }

        /// <summary>
        /// Null means the bound is not configured, which LimitValueUsingBoundaries treats as no
        /// limit. A configured bound missing from minmaxvalues, such as one dropped by
        /// SyncReadMinMaxVariables after failing alone, stops the write with an error naming the
        /// bound and its expression.
        /// </summary>
        private object GetMinMaxValue(MinMaxOnlineVariable var, Dictionary<MinMaxOnlineVariable, object> minmaxvalues,
            string stMinMaxTextLocalized)
        {
            if (!var.Configured)
            {
                return null;
            }

            object val;

            if (!minmaxvalues.TryGetValue(var, out val))
            {
                throw new RecipesOnlineException(
                    string.Format(Strings.MinMaxVariableNotMonitoredCorrectly, stMinMaxTextLocalized, var.Expression));
            }

            return val;
        }
        /// <summary>
        /// Clamps valToWrite by taking Max with the lower bound, then Min with the upper bound; 120
        /// with bounds 0 and 100 gives Max(120, 0) = 120, then Min(120, 100) = 100. Numeric results
        /// come back as long, ulong or double from the comparer, not in the type
        /// GetPreparationValue produced.
        /// </summary>
        private void LimitValueUsingBoundaries(ref object valToWrite, Dictionary<MinMaxOnlineVariable, object> minmaxvalues,
            RecipeOnlineVariable onlineVar)
        {
            // A null literal is never compared, since the comparer requires non-null arguments.
            if (valToWrite == null)
            {
                return;
            }

            object minValue = GetMinMaxValue(onlineVar.MinMaxVariables.MinOnlineVar, minmaxvalues, Strings.Minimum);
            object maxValue = GetMinMaxValue(onlineVar.MinMaxVariables.MaxOnlineVar, minmaxvalues, Strings.Maximum);

            if ((maxValue != null) || (minValue != null))
            {
                // The comparer is chosen from the declared type class; an unsupported type makes
                // its constructor throw, and PrepareOnlineVarRefsForWriting wraps that error.
                TypeSafeComparer comparer = new TypeSafeComparer(onlineVar.RecipeVariable.Type);

                bool bInvalid = false;

                if (minValue != null)
                {
                    try
                    {
                        // bInvalid is an out argument, so the comparer's flag is visible here when
                        // it throws: true means valToWrite could not be converted, false means the
                        // bound could not, and the message names the failing one.
                        valToWrite = comparer.Max(valToWrite, minValue, out bInvalid);
                    }
                    catch
                    {
                        throw new RecipesOnlineException(
                            string.Format(Strings.InvalidValue_Error, bInvalid ? valToWrite : minValue,
                                onlineVar.RecipeVariable.TypeAsString));
                    }
                }

                if (maxValue != null)
                {
                    try
                    {
                        // Applied after the lower bound, so with inverted bounds the upper one
                        // wins: 7 with min 10 and max 5 becomes 10, then 5.
                        valToWrite = comparer.Min(valToWrite, maxValue, out bInvalid);
                    }
                    catch
                    {
                        throw new RecipesOnlineException(
                            string.Format(Strings.InvalidValue_Error, bInvalid ? valToWrite : maxValue,
                                onlineVar.RecipeVariable.TypeAsString));
                    }
                }

                // Inverted bounds do not stop the write; they only add a warning naming the
                // variable, after clamping already produced a value.
                if ((minValue != null) && (maxValue != null))
                {
                    if (!comparer.GE(maxValue, minValue))
                    {
                        APEnvironment.MessageStorage.AddMessage(APEnvironment.RecipeMessageCategory,
                            new RecipeMessage(Severity.Warning,
                            string.Format(Strings.InvalidLimits_Error,
                            onlineVar.RecipeVariable.VariableName)));
                    }
                }
            }
        }


        /// <summary>
        /// Turns recipe text into the literal written to the target. STRING and WSTRING text gets
        /// single or double quotes where missing, so abc becomes 'abc' for STRING. The text is then
        /// masked and parsed as an IEC literal, except that non-numeric text for an enumeration
        /// variable is returned as is.
        /// </summary>
        private object GetPreparationValue(string stValue, IRecipeVariable3 var)
        {
            Debug.Assert(var != null, "var != null");

            if (stValue == null)
            {
                return null;
            }

            switch (var.Type)
            {
                case TypeClass.TYPECLASS_STRING:
                    // The quote tests look at the trimmed text but quotes are added to the
                    // untrimmed one, so surrounding spaces end up inside the literal, as in '
                    // abc'.
                    if (!stValue.Trim().StartsWith("'"))
                    {
                        stValue = "'" + stValue;
                    }

                    if (!stValue.Trim().EndsWith("'"))
                    {
                        stValue = stValue + "'";
                    }

                    break;      
                  
                case TypeClass.TYPECLASS_WSTRING:
                    if (!stValue.Trim().StartsWith("\""))
                    {
                        stValue = "\"" + stValue;
                    }

                    if (!stValue.Trim().EndsWith("\""))
                    {
                        stValue = stValue + "\"";
                    }

                    break;
            }

            stValue = StringMaskHelper.MaskString(stValue, true);

            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            Debug.Assert(converter != null);

            object objLiteralValue = null;
            TypeClass resultType = default(TypeClass);

            // Only REAL uses the converter overload that receives the target type class; every
            // other type is parsed without that hint.
            if ((converter is IConverterFromIEC2) && (var.Type == TypeClass.TYPECLASS_REAL))
            {
                ((IConverterFromIEC2)converter).GetLiteralValue(stValue, ref objLiteralValue, ref resultType, var.Type);
            }
            else
            {
                // A first character that is not a digit, such as a quote, a letter or a minus
                // sign, triggers a symbol lookup to detect enumeration variables; the empty-string
                // test keeps stValue[0] from throwing.
                if ((stValue != string.Empty) && !Char.IsNumber(stValue[0]))
                {
                    // avoid errors of LanguageModel.ConvertFromIEC
                    // Recipesmanager is designed just for valid expressions, so symbol table is needed only here
                    IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(_gdApplication, var.VariableName);

                    if ((varRef != null) && !varRef.GetFlag(VarRefFlag.OnlineProblem) &&
                        (varRef.WatchExpression.Type != null) && (varRef.WatchExpression.Type.Class == TypeClass.TYPECLASS_ENUM))
                    {
                        // For an enumeration variable the text itself becomes the prepared value,
                        // bypassing the literal converter.
                        return stValue;
                    }
                }
                // The parsed object is what gets clamped and written; resultType is not used
                // afterwards.
                converter.GetLiteralValue(stValue, out objLiteralValue, out resultType);
            }
            return objLiteralValue;
        }
        /// <summary>
        /// Reads all in recipe defined values from the default application in online mode and syncronizes them into the content of the
        /// selected recipe. This method throws an exception if any problem occurs. The previous values of all variables are not
        /// overwritten if there is any problem encountered.
        /// </summary>
        /// <param name="stRecipeName">The name of the recipe which should be read out from the target</param>
        /// <param name="iTimeoutMs">The timeout for the different transactions in milliseconds</param>
        /// <param name="optEditor">An optional pointer to the editor containing the recipe.</param>
        public void ReadToRecipe(string stRecipeName, int iTimeoutMs, IRecipeDefinitionEditor optEditor)
        {
            if (stRecipeName == null)
            {
                throw new ArgumentNullException("stRecipeName");
            }

            CheckDisposedState();

            RecipeDefinitionAccessHelper helper = null;

            IEditor editor = optEditor as IEditor;

            // The editor's object is preferred when given, so values are matched against the
            // definition being edited; otherwise the stored definition is loaded through the
            // handle and guid.
            if (editor != null)
            {
                IRecipeDefinitionObject obj = editor.GetObjectToRead().Object as IRecipeDefinitionObject;

                if (obj != null)
                {
                    helper = new RecipeDefinitionAccessHelper(obj);
                }
            }

            if (helper == null)
            {
                helper = new RecipeDefinitionAccessHelper(_nProjectHandle, _gdRecipeDefinition);
            }

            IRecipe2 recipe = helper.FindRecipeByName(stRecipeName);

            if (recipe == null)
            {
                throw new RecipesOnlineException(
                    string.Format(Strings.RecipeNotFound_Error, stRecipeName));
            }
      
            // We do not report variable expression monitoring problems several times
            LHashSet<int> mentionedErrorIds = new LHashSet<int>();

            // The first attempt reads every variable at once with the caller's timeout. Any
            // RecipesOnlineException from it, whether a variable not reaching OK, a conversion
            // error of that type or a failed assignment, starts the halving read, which reuses
            // mentionedErrorIds so reported errors are not logged twice.
            try
            {
                ReadAllVariablesToRecipe(iTimeoutMs, optEditor, recipe, mentionedErrorIds);                
            }
            catch (RecipesOnlineException)
            {
                ReadToRecipeInMultipleCyclesByReducingRecursively(recipe, optEditor, mentionedErrorIds);
            }
        }

        /// <summary>
        /// Same positional split as SplitListIntoHalfs, following the dictionary's enumeration
        /// order; 7 entries give 3 in half1 and 4 in half2. Keys are unique in the source, so Add
        /// cannot collide.
        /// </summary>
        private static void SplitDictionaryIntoSimilarHalfs<T, U>(Dictionary<T,U> arg, out Dictionary<T,U> half1,
            out Dictionary<T,U> half2)
        {
            half1 = new Dictionary<T, U>();
            half2 = new Dictionary<T, U>();

            int nCount = 0;

            foreach (KeyValuePair<T,U> item in arg)
            {
                if (nCount++ < (arg.Count / 2))
                {
                    half1.Add(item.Key, item.Value);
                }
                else
                {
                    half2.Add(item.Key, item.Value);
                }
            }
        }

        // throws a RecipesMonitoringProblemException if the given variable references are not in a good state
        private void DoReadValuesToResultTable(Dictionary<int, string> id2valueAlreadyRead,
            Dictionary<int, RecipeOnlineVariable> id2var, string recipeName, LHashSet<int> mentionedErrorIds)
        {
            // Only this subset is resumed, but WaitUntilGood judges every tracked variable, so it
            // may run its full POLLING_VARIABLEVALUES_TIMEOUT before reading starts.
            try
            {
                foreach (RecipeOnlineVariable onlineVariable in id2var.Values)
                {
                    onlineVariable.ResumeMonitoring();
                }

                // Wait until the variable refs are true in that state, otherwise the variable's values are not always valid
                WaitUntilGood(POLLING_VARIABLEVALUES_TIMEOUT, IsVariableGood);

                // Called for each variable of the subset whose state is not OK. A lone variable
                // raises a RecipesOnlineException with its state message, which ends the read; a
                // larger subset throws RecipesMonitoringProblemException so the caller splits it.
                OnlineVarRefProblemDelegate invalidExpressionDelegate
                    = (id, var) =>
                        {
                            if (id2var.Count == 1)
                            {
                                throw new RecipesOnlineException(string.Format(Strings.RecipeNotRead_Error, recipeName) +
                                    GetVariableOnlineErrorMessage(var));
                            }

                            throw new RecipesMonitoringProblemException();
                        };
                
                // Get the recipe defined variable values 
                foreach (KeyValuePair<int, string> pair in GetRecipeOnlineValues(_gdApplication, id2var, null, invalidExpressionDelegate,
                      mentionedErrorIds))
                {
                    // Values are copied only after GetRecipeOnlineValues finished the whole
                    // subset, so a failed subset contributes nothing and is read again in smaller
                    // halves. Subsets are disjoint, so Add never meets a repeated id.
                    id2valueAlreadyRead.Add(pair.Key, pair.Value);
                }
            }
            finally
            {
                // The subset's monitoring is suspended again whether the read succeeded or threw.
                foreach (RecipeOnlineVariable onlineVariable in id2var.Values)
                {
                    onlineVariable.SuspendMonitoring();
                }
            }
        }

        /// <summary>
        /// Reads one subset and splits it again on a monitoring problem. Example: 8 variables
        /// failing together become 4 and 4, a failing 4 becomes 2 and 2, then 1 and 1, where a
        /// single bad variable ends the read with an error naming it.
        /// </summary>
        private void DoReadInMultipleCyclesByReducingRecursively(Dictionary<int, string> id2valueAlreadyRead,
            Dictionary<int, RecipeOnlineVariable> id2var, string recipeName, LHashSet<int> mentionedErrorIds)
        {
            // An empty half, which the split yields when the whole definition has one or no
            // variables, ends that branch.
            if (id2var.Count == 0)
            {
                return;
            }

            try
            {
                DoReadValuesToResultTable(id2valueAlreadyRead, id2var, recipeName, mentionedErrorIds);
            }
            catch (RecipesMonitoringProblemException)
            {
                ReadInMultipleCyclesByReducingRecursively(id2valueAlreadyRead, id2var, recipeName, mentionedErrorIds);
            }
        }

        /// <summary>
        /// Splits before trying, since ReadToRecipe only gets here after the whole-set read already
        /// failed.
        /// </summary>
        private void ReadInMultipleCyclesByReducingRecursively(Dictionary<int, string> id2valueAlreadyRead,
            Dictionary<int, RecipeOnlineVariable> id2var, string recipeName, LHashSet<int> mentionedErrorIds)
        {
            Dictionary<int, RecipeOnlineVariable> id2var_half1, id2var_half2;
            
            SplitDictionaryIntoSimilarHalfs<int, RecipeOnlineVariable>(id2var, out id2var_half1, out id2var_half2);

            DoReadInMultipleCyclesByReducingRecursively(id2valueAlreadyRead, id2var_half1, recipeName, mentionedErrorIds);        
            DoReadInMultipleCyclesByReducingRecursively(id2valueAlreadyRead, id2var_half2, recipeName, mentionedErrorIds);        
        }

        private void ReadToRecipeInMultipleCyclesByReducingRecursively(IRecipe2 recipe, IRecipeDefinitionEditor optEditor, LHashSet<int> mentionedErrorIds)
        {
            Dictionary<int, string> id2valueAlreadyRead = new Dictionary<int, string>();
            // The copy is what gets split, so the instance's dictionary is never changed by the
            // halving.
            Dictionary<int, RecipeOnlineVariable> id2var = new Dictionary<int, RecipeOnlineVariable>(_dictId2OnlineVar);

            ReadInMultipleCyclesByReducingRecursively(id2valueAlreadyRead, id2var, recipe.Name, mentionedErrorIds);

            // Values are assigned only after every subset succeeded; an exception on the way
            // leaves the recipe unchanged.
            if (optEditor != null)
            {
                optEditor.AssignRecipeValues(recipe.Id, id2valueAlreadyRead);
            }
            else
            {
                AssignRecipeValuesWithoutEditor(recipe, id2valueAlreadyRead);
            }
        }

        /// <summary>
        /// Resumes monitoring for every variable, waits up to iTimeoutMs for OK states, then reads
        /// and assigns all values in one go, suspending monitoring again in every case.
        /// </summary>
        private void ReadAllVariablesToRecipe(int iTimeoutMs, IRecipeDefinitionEditor optEditor, IRecipe2 recipe, LHashSet<int> mentionedErrorIds)
        {
            try
            {
                Resume();

                // Wait until the variable refs are true in that state, otherwise the variable's values are not always valid
                WaitUntilGood(iTimeoutMs, IsVariableGood);

                // Passed as the not-OK callback of GetRecipeOnlineValues, so it fires for
                // references whose state is not OK, not for missing references.
                OnlineVarRefProblemDelegate invalidExpressionDelegate
                    = (id, var) =>
                        {
                            throw new RecipesOnlineException(string.Format(Strings.RecipeNotRead_Error, recipe.Name) +
                                GetVariableOnlineErrorMessage(var));
                        };

                // Get the recipe defined variable values 
                Dictionary<int, string> id2valueAlreadyRead = GetRecipeOnlineValues(_gdApplication, _dictId2OnlineVar, null,
                    invalidExpressionDelegate, mentionedErrorIds);

                Debug.Assert(id2valueAlreadyRead != null);

                if (optEditor != null)
                {
                    optEditor.AssignRecipeValues(recipe.Id, id2valueAlreadyRead);
                }
                else
                {
                    AssignRecipeValuesWithoutEditor(recipe, id2valueAlreadyRead);
                }
            }
            finally
            {
                //stop readout polling
                Suspend();
            }
        }

        /// <summary>
        /// Wraps any failure of direct assignment in RecipesOnlineException with the same message;
        /// in ReadToRecipe's first attempt that also triggers the fallback read.
        /// </summary>
        private void AssignRecipeValuesWithoutEditor(IRecipe2 recipe, Dictionary<int, string> dictVarId2Value)
        {
            // assign readout values to recipe
            try
            {
                RecipeDefinitionAccessHelper accessor = new RecipeDefinitionAccessHelper(_nProjectHandle, _gdRecipeDefinition);
                accessor.AssignRecipeValuesWithoutEditor(recipe, dictVarId2Value);
            }
            catch (Exception ex)
            {
                throw new RecipesOnlineException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Converts the current value of each variable in id2vars to IEC text keyed by recipe
        /// variable id. Variables with no online reference or type NONE are only reported through
        /// the optional delegate, which both callers pass as null. A reference not in OK state goes
        /// to nongoodStateDelegate, which throws in both callers.
        /// </summary>
        private Dictionary<int, string> GetRecipeOnlineValues(Guid appGuid, Dictionary<int, RecipeOnlineVariable> id2vars,
            OnlineVarRefProblemDelegate optInvalidExpressionDelegate, OnlineVarRefProblemDelegate nongoodStateDelegate,
            LHashSet<int> mentionedErrorIds)
        {
            Debug.Assert(id2vars != null, "id2vars != null");
            Debug.Assert(nongoodStateDelegate != null, "nongoodStateDelegate != null");

            Dictionary<int, string> cache = new Dictionary<int, string>();

            // A fresh decimal converter is the default; RetrieveSingleOnlineValue may swap it per
            // variable for a displaymode converter.
            IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Dec);

            // Conversion errors do not stop the loop: each failing variable is reported, and only
            // the last exception is rethrown once all were tried.
            Exception exceptionWhileConversion = null;

            foreach (KeyValuePair<int, RecipeOnlineVariable> iter in id2vars)
            {
                RecipeOnlineVariable var = iter.Value;

                // Consider the external expression type
                if ((var.OnlineVarRef == null) || (var.RecipeVariable.Type == TypeClass.TYPECLASS_NONE))
                {
                    if (optInvalidExpressionDelegate != null)
                    {
                        optInvalidExpressionDelegate(iter.Key, var);
                    }

                    continue;
                }

                if (var.OnlineVarRef.State != VarRefState.OK)
                {
                    nongoodStateDelegate(iter.Key, var);
                    // Reached only when the delegate returns; the variable then has no entry in
                    // the result.
                    continue;
                }

                // Query the online value
                try
                {
                    cache.Add(var.RecipeVariable.Id, RetrieveSingleOnlineValue(appGuid, conv, var));
                }
                catch (Exception ex)
                {
                    // mentionedErrorIds lives for one ReadToRecipe call, so a variable failing in
                    // the whole-set read and again in a subset is logged once.
                    if (!mentionedErrorIds.Contains(iter.Key))
                    {
                        mentionedErrorIds.Add(iter.Key);

                        string stError = String.Format(Strings.ReadingValueFailed, var.RecipeVariable.VariableName,
                            ex.Message);

                        Common.AddRecipeVariableMessage(Severity.Error, _nProjectHandle, _gdRecipeDefinition,
                            var.RecipeVariable, stError);
                    }

                    exceptionWhileConversion = ex;
                }
            }

            if (exceptionWhileConversion != null)
            {
                // Rethrown unchanged; a RecipesOnlineException makes ReadToRecipe's first attempt
                // fall back to halving, any other type reaches the caller.
                throw exceptionWhileConversion;
            }

            return cache;
        }

        /// <summary>
        /// A displaymode attribute on the variable wins, else the attribute of its user-defined
        /// type when that signature is a type identifier. Values bin, dec, hex or their long forms
        /// map to the static converters, so HEX selects hexadecimal. A missing context, expression,
        /// scope, variable or attribute, an unknown value or any exception yields globalConverter.
        /// </summary>
        private static IConverterToIEC GetEffectiveConverter(Guid appGuid, IConverterToIEC globalConverter, IOnlineVarRef varRef)
        {
            try
            {
                if (varRef == null)
                {
                    return globalConverter;
                }

                IExpression3 expression = varRef.Expression as IExpression3;
                ICompileContext compileCtx = APEnvironment.LanguageModelMgr.GetCompileContext(appGuid);

                if ((compileCtx == null) || (expression == null))
                {
                    return globalConverter;
                }

                IScope globalScope = compileCtx.CreateGlobalIScope();

                if (globalScope == null)
                {
                    return globalConverter;
                }

                IVariable variable = expression.GetVariable(globalScope);

                if (variable == null)
                {
                    return globalConverter;
                }

                string displaymodeAttrValue = variable.GetAttributeValue("displaymode");

                if (displaymodeAttrValue == null)
                {
                    IUserdefType userDefType = variable.OriginalType as IUserdefType;

                    if (userDefType != null)
                    {
                        if (variable.OriginalType != null && variable.OriginalType.Class == TypeClass.TYPECLASS_USERDEF)
                        {
                            ISignature signature = globalScope[userDefType.SignatureId];

                            if ((signature != null)
                                && signature.GetFlag(SignatureFlag.TypeIdentifier))
                            {
                                displaymodeAttrValue = signature.GetAttributeValue("displaymode");
                            }
                        }
                    }
                }

                if (displaymodeAttrValue == null)
                {
                    return globalConverter;
                }

                // ToLowerInvariant makes the match ignore case independently of the current
                // culture.
                switch (displaymodeAttrValue.ToLowerInvariant())
                {
                    case "bin":
                    case "binary":
                        return s_binaryConverter;
                    case "dec":
                    case "decimal":
                        return s_decimalConverter;
                    case "hex":
                    case "hexadecimal":
                        return s_hexadecimalConverter;
                    default:
                        return globalConverter;
                }
            }
            catch
            {
                return globalConverter;
            }
        }

        /// <summary>
        /// When the monitored value arrives as a string although the recipe type is integral, as
        /// with an enumeration, the raw bytes are decoded in the application's byte order into the
        /// watch expression's base type. Otherwise the chosen converter formats the value as an IEC
        /// literal.
        /// </summary>
        private static string RetrieveSingleOnlineValue(Guid appGuid, IConverterToIEC conv, RecipeOnlineVariable var)
        {
            Debug.Assert(conv != null, "conv != null");
            Debug.Assert(var != null, "var != null");

            IConverterToIEC effectiveConv = GetEffectiveConverter(appGuid, conv, var.OnlineVarRef);

            // Stays empty when the symbol lookup finds nothing or flags an online problem, so such
            // a variable gets an empty recipe value.
            string stValue = string.Empty;

            if ((var.OnlineVarRef.Value is string) && LanguageModelUtilities.IsNumericIntegralType(var.RecipeVariable.Type))
            {
                // variable of maybe an enumeration type -> casting value string to int arises an error;
                IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(appGuid, var.RecipeVariable.VariableName);

                if ((varRef != null) && !varRef.GetFlag(VarRefFlag.OnlineProblem))
                {
                    ByteOrder order = DeriveAppByteOrder(appGuid);

                    // CanConvertRaw is tested first so an undecodable value becomes a
                    // RecipesOnlineException, which GetRecipeOnlineValues logs against the
                    // variable.
                    if (APEnvironment.LanguageModelMgr.CanConvertRaw(var.OnlineVarRef.RawValue,
                        varRef.WatchExpression.Type.BaseType, appGuid, order))
                    {
                        object converted = APEnvironment.LanguageModelMgr.ConvertRaw(var.OnlineVarRef.RawValue,
                            varRef.WatchExpression.Type.BaseType, appGuid, order);

                        if (converted != null)
                        {
                            stValue = converted.ToString();
                        }
                        else
                        {
                            throw new RecipesOnlineException("Error reading enum value");
                        }
                    }
                    else
                    {
                        throw new RecipesOnlineException("Error reading enum value");
                    }
                }
            }
            else
            {
                stValue = effectiveConv.GetLiteralText(var.OnlineVarRef.Value, var.RecipeVariable.Type);
            }

            return stValue;
        }

        /// <summary>
        /// Motorola order only when a reference context with a code generator asks for it; without
        /// a context the result is Intel order.
        /// </summary>
        private static ByteOrder DeriveAppByteOrder(Guid appGuid)
        {
            ICompileContext projektCtx = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(appGuid);

            if ((projektCtx != null) && (projektCtx.Codegenerator != null))
            {
                if (projektCtx.Codegenerator.MotorolaByteOrder)
                {
                    return ByteOrder.MotorolaOrder;
                }
            }

            return ByteOrder.IntelOrder;
        }
        #region IDisposable Members

        /// <summary>
        /// Disposes each wrapper, then clears the dictionary; the flag makes repeated calls do
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (!_bDisposed)
            {
                foreach (RecipeOnlineVariable var in _dictId2OnlineVar.Values)
                {
                    var.Dispose();
                }

                _dictId2OnlineVar.Clear();
                
                _bDisposed = true;
            }
        }

        #endregion

        /// <summary>
        /// Callers reach this only for references whose state is not OK, so OnlineVarRef is set;
        /// with no state message the text shows ??? instead.
        /// </summary>
        private static string GetVariableOnlineErrorMessage(RecipeOnlineVariable var)
        {
            Debug.Assert(var != null, "var != null");
            Debug.Assert(var.OnlineVarRef != null, "var.OnlineVarRef != null");
            
            string stState = var.OnlineVarRef.GetStateMessage();

            if (stState == null)
            {
                stState = "???";
            }

            return string.Format(Strings.VariableNotMonitoredCorrectly_Error, var.RecipeVariable.VariableName, stState);
        }
        private void CheckDisposedState()
        {
            if (_bDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// bGood marks a ready variable, bIgnore excludes it from WaitUntilGood's decision.
        /// </summary>
        private delegate void IsGoodVariableDelegate(RecipeOnlineVariable var, out bool bGood, out bool bIgnore);
        /// <summary>
        /// A variable without an online reference is ignored so it never holds up the wait; all
        /// others must report OK.
        /// </summary>
        private void IsVariableGood(RecipeOnlineVariable var, out bool bGood, out bool bIgnore)
        {
            Debug.Assert(var != null);

            if (var.OnlineVarRef == null)
            {
                bIgnore = true;
                bGood = false;
                return;
            }

            bIgnore = false;
            bGood = (var.OnlineVarRef.State == VarRefState.OK);
        }
        private void AreMinMaxVariablesGood(RecipeOnlineVariable var, out bool bGood, out bool bIgnore)
        {
            Debug.Assert(var != null);
            
            if (var.OnlineVarRef == null)
            {
                bIgnore = true;
                bGood = true;
            }
            
            // The outcome depends on the bounds: with at least one configured, the variable is
            // good when each configured bound is OK; with none, it is ignored.
            if (var.MinMaxVariables.MaxOnlineVar.Configured || var.MinMaxVariables.MinOnlineVar.Configured)
            {
                bIgnore = false;
                bGood = true;

                if (var.MinMaxVariables.MaxOnlineVar.Configured)
                {
                    bGood = bGood && (var.MinMaxVariables.MaxOnlineVar.State == VarRefState.OK);
                }

                if (var.MinMaxVariables.MinOnlineVar.Configured)
                {
                    bGood = bGood && (var.MinMaxVariables.MinOnlineVar.State == VarRefState.OK);
                }
            }
            else
            {
                bIgnore = true;
                bGood = true;
            }
        }

        /// <summary>
        /// Polls every tracked variable through callback until none is both not good and not
        /// ignored, pausing about 50 ms between rounds, or until iTimeoutMilliSeconds pass. With
        /// 1000 ms that is at most about twenty rounds. Timing out is silent; callers find the
        /// remaining bad states later.
        /// </summary>
        private void WaitUntilGood(int iTimeoutMilliSeconds, IsGoodVariableDelegate callback)
        {
            Debug.Assert(callback != null);

            DateTime now = DateTime.UtcNow;

            // The five-argument TimeSpan takes days, hours, minutes, seconds and milliseconds, so
            // only milliseconds are set; UtcNow keeps local clock changes out of the measurement.
            while (DateTime.UtcNow - now < new TimeSpan(0, 0, 0, 0, iTimeoutMilliSeconds))
            {
                bool bAllGood = true;

                foreach (RecipeOnlineVariable var in _dictId2OnlineVar.Values)
                {
                   bool bIgnore;
                    bool bGood;

                    callback(var, out bGood, out bIgnore);

                    // One variable neither good nor ignored is enough to wait again, so the round
                    // ends early.
                    if (!bGood && !bIgnore)
                    {
                        bAllGood = false;
                        break;
                    }
                }

                if (bAllGood)
                {
                    // All is well
                    break;
                }
                else
                {
                    ActiveWait(50);
                }
            }
        }


        /// <summary>
        /// Spins on the clock while Application.DoEvents handles pending window messages, so the UI
        /// stays responsive and its event handlers can run in the middle of a read or write.
        /// </summary>
        private void ActiveWait(int iMilliSeconds)
        {
            DateTime now = DateTime.UtcNow;

            while (DateTime.UtcNow - now < new TimeSpan(0, 0, 0, 0, iMilliSeconds))
            {
                Application.DoEvents();
            }
        }
        /// <summary>
        /// Returns the underlying application's guid.
        /// </summary>
        internal Guid ApplicationGuid
        {
            get
            {
                return _gdApplication;
            }
        }

        /// <summary>
        /// Signal for the split-and-retry paths: DoReadInMultipleCyclesByReducingRecursively and
        /// SyncReadMinMaxVariables catch it and retry in halves.
        /// </summary>
        private class RecipesMonitoringProblemException : Exception
        {
            public RecipesMonitoringProblemException()
            {

            }
        }
        /// <summary>
        /// Receives the dictionary key and the variable when GetRecipeOnlineValues meets a problem;
        /// the handlers shown here throw to end or split the read.
        /// </summary>
        private delegate void OnlineVarRefProblemDelegate(int id, RecipeOnlineVariable var);

        /// <summary>
        /// One entry per tracked variable, including those without configured bounds; the
        /// Configured checks skip these later.
        /// </summary>
        private List<MinMaxOnlineVariables> GetAllMinMaxVariables()
        {
            List<MinMaxOnlineVariables> minmaxlist = new List<MinMaxOnlineVariables>();

            foreach (RecipeOnlineVariable var in _dictId2OnlineVar.Values)
            {
                minmaxlist.Add(var.MinMaxVariables);
            }

            return minmaxlist;
        }

        /// <summary>
        /// Throws the split signal as soon as any configured bound is not OK, needed because
        /// WaitUntilMinMaxGood returns quietly on timeout.
        /// </summary>
        private void CheckMinMaxGood(List<MinMaxOnlineVariables> vars)
        {
            // Check the state of all MIN/MAX vars
            foreach (MinMaxOnlineVariables var in vars)
            {
                if (var.MinOnlineVar.Configured)
                {
                    if (var.MinOnlineVar.State != VarRefState.OK)
                    {
                        throw new RecipesMonitoringProblemException();
                    }
                }

                if (var.MaxOnlineVar.Configured)
                {
                    if (var.MaxOnlineVar.State != VarRefState.OK)
                    {
                        throw new RecipesMonitoringProblemException();
                    }
                }
            }
        }
        /// <summary>
        /// Resumes the group's monitoring, waits up to POLLING_VARIABLEVALUES_TIMEOUT, checks every
        /// configured bound is OK and then copies each configured bound's value into results.
        /// Nothing is added before the check passes, so a failing group leaves no entries.
        /// </summary>
        private void SyncDoReadMinMaxVariables(List<MinMaxOnlineVariables> vars,
            Dictionary<MinMaxOnlineVariable, object> results)
        {
            if (vars.Count == 0)
            {
                return;
            }

            try
            {
                // Resume polling service
                foreach (MinMaxOnlineVariables var in vars)
                {
                    var.ResumeMonitoring();
                }

                // Wait until the variables are initialized
                WaitUntilMinMaxGood(POLLING_VARIABLEVALUES_TIMEOUT);

                // Explicitly check that variables are in a good state, wait ended with all ignored which means
                // nothing is configured at all
                CheckMinMaxGood(vars);

                // Retrieve the current MIN/MAX var values, given the state is good the value should be readable
                foreach (MinMaxOnlineVariables var in vars)
                {
                    if (var.MinOnlineVar.Configured)
                    {
                        results.Add(var.MinOnlineVar, var.MinOnlineVar.Value);
                    }

                    if (var.MaxOnlineVar.Configured)
                    {
                        results.Add(var.MaxOnlineVar, var.MaxOnlineVar.Value);
                    }
                }
            }
            finally
            {
                // Suspend polling service
                foreach (MinMaxOnlineVariables var in vars)
                {
                    // The group's monitoring stops again in every case, including when the check
                    // throws.
                    var.SuspendMonitoring();
                }
            }
        }
       
        /// <summary>
        /// Retries each half when any bound in the group is not OK. A single failing entry is
        /// dropped without error, so its bounds are missing from results and GetMinMaxValue rejects
        /// a non-empty write to that variable. Example: 4 failing entries become 2 and 2; a failing
        /// 2 becomes 1 and 1, and the bad one is dropped.
        /// </summary>
        private void SyncReadMinMaxVariables(List<MinMaxOnlineVariables> vars, 
            Dictionary<MinMaxOnlineVariable, object> results)
        {
            try
            {
                SyncDoReadMinMaxVariables(vars, results);            
            }
            catch (RecipesMonitoringProblemException)
            {
                if (vars.Count == 1)
                {
                    // This means that the single MIN/MAX variable causes problems, ignore it
                    return;
                }

                List<MinMaxOnlineVariables> half1;
                List<MinMaxOnlineVariables> half2;

                SplitListIntoHalfs<MinMaxOnlineVariables>(vars, out half1, out half2);

                SyncReadMinMaxVariables(half1, results);
                SyncReadMinMaxVariables(half2, results);
            }
        }
        
        /// <summary>
        /// Used by WriteRecipe before preparation; returns each successfully read configured bound
        /// keyed by its MinMaxOnlineVariable.
        /// </summary>
        internal Dictionary<MinMaxOnlineVariable, object> SyncReadAllMinMaxVariables()
        {
            Dictionary<MinMaxOnlineVariable,object> results = new Dictionary<MinMaxOnlineVariable,object>();

            SyncReadMinMaxVariables(GetAllMinMaxVariables(), results);

            return results;
        }

        /// <summary>
        /// Compares boxed values by the recipe variable's type class: numbers widened to long,
        /// ulong or double, strings as text, booleans with AND for Min and OR for Max, time values
        /// as DateTime or as 64-bit integers. Min and Max report through bObj1Failed whether the
        /// first argument failed to convert.
        /// </summary>
        private class TypeSafeComparer
        {
            /// <summary>
            /// Fetched once from the language model and shared by all comparer instances.
            /// </summary>
            private static ITypeInfo s_TypeInfo;

            private enum ComparisonType
            {
                Boolean,
                String,
                SignedInteger,
                UnsignedInteger,
                Real,
                Time
            }

            private ComparisonType _comparisonType;

            /// <summary>
            /// Test order matters: signed types are caught before the general integer test, so the
            /// integer branch only sees the rest. A type class matching none of the tests throws.
            /// </summary>
            public TypeSafeComparer(TypeClass tc)
            {
                if (s_TypeInfo == null)
                {
                    s_TypeInfo = APEnvironment.LanguageModelMgr.TypeInfo;
                    Debug.Assert(s_TypeInfo != null);
                }

                if (s_TypeInfo.IsBoolean(tc))
                {
                    _comparisonType = ComparisonType.Boolean;
                    return;
                }

                if (s_TypeInfo.IsReal(tc))
                {
                    _comparisonType = ComparisonType.Real;
                    return;
                }

                if (s_TypeInfo.IsString(tc))
                {
                    _comparisonType = ComparisonType.String;
                    return;
                }

                if (s_TypeInfo.IsSigned(tc))
                {
                    _comparisonType = ComparisonType.SignedInteger;
                    return;
                }

                if (s_TypeInfo.IsInteger(tc))
                {
                    _comparisonType = ComparisonType.UnsignedInteger;
                    return;
                }
                
                if (IsTime(tc))
                {
                    _comparisonType = ComparisonType.Time;
                    return;
                }

                throw new RecipesOnlineException("Unexpected type");
            }

            /// <summary>
            /// TIME, DATE, DATE_AND_TIME, TIME_OF_DAY and LTIME count as time types.
            /// </summary>
            public static bool IsTime(TypeClass tc)
            {
                switch (tc)
                {
                    case TypeClass.TYPECLASS_TIME:
                    case TypeClass.TYPECLASS_DATE:
                    case TypeClass.TYPECLASS_DATEANDTIME:
                    case TypeClass.TYPECLASS_TIMEOFDAY:
                    case TypeClass.TYPECLASS_LTIME:
                        {
                            return true;
                        }
                }

                return false;
            }

            public object Min(object obj1, object obj2, out bool bObj1Failed)
            {
                Debug.Assert(obj1 != null);
                Debug.Assert(obj2 != null);

                // Starts true so a failure converting obj1 leaves it set; it is cleared right
                // after obj1 converts, so a later failure blames obj2.
                bObj1Failed = true;

                switch (_comparisonType)
                {
                    // Min of two flags is their AND: true only when both are true.
                    case ComparisonType.Boolean:
                        {
                            bool flag1 = (bool)obj1;
                            bObj1Failed = false;
                            bool flag2 = (bool)obj2;

                            if (flag1 && flag2)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    case ComparisonType.SignedInteger:
                        {
                            // Convert.ToInt64 throws for values that do not fit or cannot be
                            // converted; the caller tells which argument failed from bObj1Failed.
                            long n = Convert.ToInt64(obj1);
                            bObj1Failed = false;
                            long p = Convert.ToInt64(obj2);

                            return Math.Min(n, p);
                        }
                    case ComparisonType.UnsignedInteger:
                        {
                            ulong n = Convert.ToUInt64(obj1);
                            bObj1Failed = false;
                            ulong p = Convert.ToUInt64(obj2);

                            return Math.Min(n, p);
                        }
                    case ComparisonType.Real:
                        {
                            double n = Convert.ToDouble(obj1);
                            bObj1Failed = false;
                            double p = Convert.ToDouble(obj2);

                            return Math.Min(n, p);
                        }
                    case ComparisonType.String:
                        {
                            string str1 = obj1.ToString();
                            bObj1Failed = false;
                            string str2 = obj2.ToString();

                            // string.Compare uses the current culture's ordering; on equal texts
                            // obj2's text is returned.
                            if (string.Compare(str1, str2) < 0)
                            {
                                return str1;
                            }
                            else
                            {
                                return str2;
                            }
                        }
                    case ComparisonType.Time:
                        {
                            // Two DateTime values compare directly; any other combination is
                            // converted to 64-bit integers.
                            if ((obj1 is DateTime) && (obj2 is DateTime))
                            {
                                if (((DateTime)obj1) < (DateTime)obj2)
                                {
                                    return obj1;
                                }
                                else
                                {
                                    return obj2;
                                }
                            }

                            long n = Convert.ToInt64(obj1);
                            bObj1Failed = false;
                            long p = Convert.ToInt64(obj2);

                            return Math.Min(n, p);
                        }
                    default:
                        throw new RecipesOnlineException("Unexpected type");
                }
            }

            /// <summary>
            /// LimitValueUsingBoundaries uses it to raise a value up to the lower bound; for
            /// booleans it is OR, so Max(false, true) is true.
            /// </summary>
            public object Max(object obj1, object obj2, out bool bObj1Failed)
            {
                Debug.Assert(obj1 != null);
                Debug.Assert(obj2 != null);

                bObj1Failed = true;

                switch (_comparisonType)
                {
                    case ComparisonType.Boolean:
                        {
                            bool flag1 = (bool)obj1;
                            bObj1Failed = false;
                            bool flag2 = (bool)obj2;

                            if (flag1 || flag2)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    case ComparisonType.SignedInteger:
                        {
                            long n = Convert.ToInt64(obj1);
                            bObj1Failed = false;
                            long p = Convert.ToInt64(obj2);

                            return Math.Max(n, p);
                        }
                    case ComparisonType.UnsignedInteger:
                        {
                            ulong n = Convert.ToUInt64(obj1);
                            bObj1Failed = false;
                            ulong p = Convert.ToUInt64(obj2);

                            return Math.Max(n, p);
                        }
                    case ComparisonType.Real:
                        {
                            double n = Convert.ToDouble(obj1);
                            bObj1Failed = false;
                            double p = Convert.ToDouble(obj2);

                            return Math.Max(n, p);
                        }
                    case ComparisonType.String:
                        {
                            string str1 = obj1.ToString();
                            bObj1Failed = false;
                            string str2 = obj2.ToString();

                            // Equal texts return obj1's text, the opposite choice to Min.
                            if (string.Compare(str1, str2) < 0)
                            {
                                return str2;
                            }
                            else
                            {
                                return str1;
                            }
                        }
                    case ComparisonType.Time:
                        {
                            if ((obj1 is DateTime) && (obj2 is DateTime))
                            {
                                if (((DateTime)obj1) > ((DateTime)obj2))
                                {
                                    return obj1;
                                }
                                else
                                {
                                    return obj2;
                                }
                            }

                            long n = Convert.ToInt64(obj1);
                            bObj1Failed = false;
                            long p = Convert.ToInt64(obj2);

                            return Math.Max(n, p);
                        }
                    default:
                        throw new RecipesOnlineException("Unexpected type");
                }
            }

            /// <summary>
            /// Used only for the inverted-bounds warning; it reports no failing argument, so a
            /// conversion error simply propagates to PrepareOnlineVarRefsForWriting.
            /// </summary>
            public bool GE(object obj1, object obj2)
            {
                Debug.Assert(obj1 != null);
                Debug.Assert(obj2 != null);
                
                switch (_comparisonType)
                {
                    case ComparisonType.Boolean:
                        {
                            bool flag1 = (bool)obj1;
                            bool flag2 = (bool)obj2;

                            // The result is true whenever either flag is true, false only when
                            // both are false.
                            if (flag1 || flag2)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    case ComparisonType.SignedInteger:
                        {
                            long n = Convert.ToInt64(obj1);                            
                            long p = Convert.ToInt64(obj2);

                            return n >= p;
                        }
                    case ComparisonType.UnsignedInteger:
                        {
                            ulong n = Convert.ToUInt64(obj1);
                            ulong p = Convert.ToUInt64(obj2);

                            return n >= p;
                        }
                    case ComparisonType.Real:
                        {
                            double n = Convert.ToDouble(obj1);
                            double p = Convert.ToDouble(obj2);

                            return n >= p;
                        }
                    case ComparisonType.String:
                        {
                            string str1 = obj1.ToString();
                            string str2 = obj2.ToString();

                            // Culture-based ordering again; equal texts count as greater or equal.
                            if (string.Compare(str1, str2) < 0)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                    case ComparisonType.Time:
                        {
                            if ((obj1 is DateTime) && (obj2 is DateTime))
                            {
                                return ((DateTime)obj1) >= ((DateTime)obj2);
                            }

                            long n = Convert.ToInt64(obj1);
                            long p = Convert.ToInt64(obj2);

                            return n >= p;
                        }
                    default:
                        throw new RecipesOnlineException("Unexpected type");
                }
            }
        }
        #endregion
    }
}
