/*
 * Writes each recipe variable as one text line, with fields in the configured column order, joined
 * by the token separator and ended by CR LF. Initalize must come before any write, and Finish
 * closes the writer and its stream. Values are masked with StringMaskHelper, and name and comment
 * fields must not contain the separator. Min and max bounds whose first token is an identifier are
 * replaced by current online values from a MinMaxValuesTable. That table is built once, on first
 * need, and reads online only when the application is logged in.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RecipeManObject
{
  public class TextualRecipeStreamWriter : IRecipeStreamWriter
  {
    private StreamWriter _sw;
    private StorageSettingsHelper _storageHelper;
    private IConverterToIEC _converter;
    private MinMaxValuesTable _minMaxTable;
    private Guid _gdApplication;
    private IRecipeDefinitionObject _recipeDefinition;
    /// <summary>
    /// This timeout is used only by the online min/max read, which happens lazily after Initalize.
    /// </summary>
    private int _iTimeoutMs;
    
    public TextualRecipeStreamWriter(IRecipeManagerStorageSettings storageSettings, IRecipeDefinitionObject recipeDef,
      Guid gdApplication)
    {
      _storageHelper = new StorageSettingsHelper(storageSettings);
      _converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode.SourceCode);
      _recipeDefinition = recipeDef;
      _gdApplication = gdApplication;
    }
    
    #region IRecipeStreamWriter Members

    public void Initalize(Stream streamDestination, int iTimeoutMs)
    {
      Debug.Assert(streamDestination != null);
      if (streamDestination == null)
        throw new ArgumentNullException("streamDestination");
      _sw = new StreamWriter(streamDestination, System.Text.Encoding.UTF8);
      _iTimeoutMs = iTimeoutMs;
    }

    public void Finish()
    {
      Debug.Assert(_sw != null, "_sw != null");
      _sw.Close();
    }

    /// <summary>
    /// For a USERDEF variable, this resolves the variable's declared type in the application. A
    /// simple type yields that type's default literal; any other type falls back to the default for
    /// USERDEF itself. Every failure is rewrapped by the outer catch with stError, which the inner
    /// catch first switches to the variable-not-existing message.
    /// </summary>
    private string GetDefaultInitValue(IRecipeVariable var)
    {
      Debug.Assert(var != null, "var != null");
      string stError = string.Format(Strings.DerivingDefaultInitValueFailed, var.VariableName);
      try
      {
        if (var.Type == TypeClass.USERDEF)
        {
          IType variableType = LanguageModelUtilities.GetVariableType(Guid.Empty, _gdApplication, var.VariableName);
          if (variableType != null && LanguageModelUtilities.IsSimpleType(variableType.Class))
          {
            return _converter.GetLiteralText(TypeUtilities.GetDefaultInitValue(variableType.Class), variableType.Class);
          }
          else
          {
            try
            {
              return _converter.GetLiteralText(
                TypeUtilities.GetDefaultInitValue(var.Type), var.Type);
            }
            catch (Exception ex)
            {
              stError = string.Format(Strings.InvalidVariableTypeVarNotExisting_ErrorPattern, var.VariableName);
              throw new RecipesFileException(stError, ex);
            }
          }
        }
        else
          return _converter.GetLiteralText(
            TypeUtilities.GetDefaultInitValue(var.Type), var.Type);
      }
      catch (Exception ex)
      {
        throw new RecipesFileException(stError, ex);
      }
    }

    public void WriteRecipeVariable(IRecipeVariable var, IRecipe2 recipe, int nVarIndex)
    {
      Debug.Assert(_sw != null, "_sw != null");
      bool bFirst = true;
      foreach (StorageColumn column in _storageHelper.Columns)
      {
        // The separator goes before every field except the first, so N columns always give N-1
        // separators, even when fields are empty.
        if (!bFirst)
          _sw.Write(_storageHelper.TokenSeparator);
        bFirst = false;
        switch (column)
        {
          case StorageColumn.VariableName:
            _sw.Write(var.VariableName.Trim(' ', '\t'));
            break;
          case StorageColumn.Value:
            string stValue = recipe.RecipeValues[nVarIndex].Value;
            if (string.IsNullOrEmpty(stValue))
              stValue = ""; // store at least an empty literal in recipes
            // Line breaks are not masked here, so "$n" and "$r" in a value keep a single "$".
            stValue = StringMaskHelper.MaskString(stValue, false);
            _sw.Write(stValue);
            break;
          case StorageColumn.Type:
            _sw.Write(var.TypeAsString);
            break;
          case StorageColumn.Name:
            // (#16722) Is not valid, because parsing
            if (var.Name != null && var.Name.Contains(_storageHelper.TokenSeparator))
              throw new RecipesFileException(string.Format(Strings.MustNotContainSeparator,
                Strings.Name, var.VariableName, _storageHelper.TokenSeparator));
            _sw.Write(var.Name);
            break;
          case StorageColumn.Comment:
            string comment = null;
            // Only an IRecipeVariable2 carries a comment; for other variables, writing null leaves
            // the field empty. A comment that contains the separator is rejected, just like a
            // name.
            if (var is IRecipeVariable2)
            {
              var var2 = (IRecipeVariable2)var;
              if (var2.Comment != null && var2.Comment.Contains(_storageHelper.TokenSeparator))
                throw new RecipesFileException(string.Format(Strings.MustNotContainSeparator,
                  Strings.Comment, var.VariableName, _storageHelper.TokenSeparator));
              comment = var2.Comment;
            }
            _sw.Write(comment); break;
          case StorageColumn.Min:
            // Missing boundaries leave the field empty. A bound such as "10" is written as given,
            // while an identifier-led bound is replaced by its online value.
            var stMin = var.Boundaries != null ? var.Boundaries.LowerBound : null;
            if (CouldBeVariable(stMin))
              stMin = GetOnlineValueIfNecessary(stMin);
            _sw.Write(stMin);
            break;
          case StorageColumn.Max:
            var stMax = var.Boundaries != null ? var.Boundaries.UpperBound : null;
            if (CouldBeVariable(stMax))
              stMax = GetOnlineValueIfNecessary(stMax);
            _sw.Write(stMax); break;
        }
      }
      _sw.Write("\r\n");
    }

    string GetOnlineValueIfNecessary(string stBound)
    {
      AssureMinMaxValuesAvailable();
      Debug.Assert(_minMaxTable != null, "_minMaxTable != null");
      return _minMaxTable.GetValue(stBound, _converter);
    }

    /// <summary>
    /// The table is built once per writer. It is offline when the application is unknown or not
    /// logged in, and bounds then pass through unchanged; otherwise it reads all min/max values at
    /// that moment.
    /// </summary>
    void AssureMinMaxValuesAvailable()
    {
      if (_minMaxTable != null)
        return;
      IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(_gdApplication);
      if (app == null || !app.IsLoggedIn)
        _minMaxTable = new MinMaxValuesTable(); // offline
      else
        _minMaxTable = new MinMaxValuesTable(_recipeDefinition, _iTimeoutMs); // online
    }

    bool CouldBeVariable(string stToTest)
    {
      // Only the first token is scanned, so "Limit + 1" counts as a variable, while "10" or an
      // empty string does not.
      if (string.IsNullOrEmpty(stToTest))
        return false;

      IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stToTest, false, false, false, false);
      IToken token;
      TokenType type = scanner.GetNext(out token);
      if (type == TokenType.Identifier)
        return true;
      return false;
    }

    #endregion

    /// <summary>
    /// Maps min/max expressions, compared case-insensitively, to values read once from the online
    /// application along with their type classes, so every bound is rendered from one snapshot.
    /// </summary>
    private class MinMaxValuesTable
    {
      private bool _bOffline;
      private Dictionary<string, KeyValuePair<object, TypeClass>> _dictOnlineValues =
        new Dictionary<string, KeyValuePair<object, TypeClass>>(StringComparer.OrdinalIgnoreCase);

      public MinMaxValuesTable()
      {
        _bOffline = true;
      }

      public MinMaxValuesTable(IRecipeDefinitionObject recipeDefinition, int iTimeoutMs)
      {
        _bOffline = false;
        // All min/max variables are checked for fatal errors before any read, then read in one
        // synchronous batch; the online access object is disposed afterwards.
        using (RecipeDefinitionOnlineAccess online = new RecipeDefinitionOnlineAccess(recipeDefinition))
        {
          foreach (RecipeOnlineVariable var in online.AllOnlineVariables)
          {
            CheckVariableForError(var.MinMaxVariables.MinOnlineVar, Strings.Minimum);
            CheckVariableForError(var.MinMaxVariables.MaxOnlineVar, Strings.Maximum);
          }
          Dictionary<MinMaxOnlineVariable, object> minmaxvalues = online.SyncReadAllMinMaxVariables();
          foreach (IRecipeVariable3 var in recipeDefinition.Variables)
          {
            // Every variable in the recipe definition is expected to have an online counterpart of
            // type RecipeOnlineVariable.
            RecipeOnlineVariable variable = (RecipeOnlineVariable)online.GetOnlineVariable(var.Id);
            Debug.Assert(variable != null);
            AddVariables(variable.MinMaxVariables, minmaxvalues);
          }
        }
      }

      void AddVariables(MinMaxOnlineVariables vars, Dictionary<MinMaxOnlineVariable, object> minmaxvalues)
      {
        Debug.Assert(vars != null, "vars != null");
        AddVariable(vars.MinOnlineVar, minmaxvalues, Strings.Minimum);
        AddVariable(vars.MaxOnlineVar, minmaxvalues, Strings.Maximum);
      }

      private void CheckVariableForError(MinMaxOnlineVariable var, string stMinMaxTextLocalized)
      {
        Debug.Assert(var != null, "var != null");
        string stError = var.CheckForFatalError(string.Format(Strings.SaveRecipeFailed_InvalidMinMaxVar_Error,
          stMinMaxTextLocalized));
        if (stError != null)
          throw new RecipesFileException(stError);
      }

      void AddVariable(MinMaxOnlineVariable var, Dictionary<MinMaxOnlineVariable, object> minmaxvalues, string stMinMaxTextLocalized)
      {
        Debug.Assert(var != null, "var != null");

        // Unconfigured min/max variables are skipped. A configured one missing from the read
        // results aborts with an error naming its expression, and a repeated expression overwrites
        // the earlier value.
        if (var.Configured)
        {
          object val;
          if (!minmaxvalues.TryGetValue(var, out val))
            throw new RecipesFileException(string.Format(Strings.MinMaxVariableNotMonitoredCorrectly,
              stMinMaxTextLocalized, var.Expression));
          _dictOnlineValues[var.Expression] = new KeyValuePair<object, TypeClass>(val, var.TypeClass);
        }
      }

      public string GetValue(string stBound, IConverterToIEC converter)
      {
        // Offline tables and empty bounds return the bound as given. Online, a bound that is not
        // in the table throws, so every identifier bound must be a configured min/max expression.
        if (string.IsNullOrEmpty(stBound) || _bOffline)
          return stBound;

        KeyValuePair<object, TypeClass> typedValue;
        if (_dictOnlineValues.TryGetValue(stBound, out typedValue))
          return converter.GetLiteralText(typedValue.Key, typedValue.Value);

        throw new RecipesFileException(string.Format("Value for {0} missing", stBound));
      }
    }
  }
}
