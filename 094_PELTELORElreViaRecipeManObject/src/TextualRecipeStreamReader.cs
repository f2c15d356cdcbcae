/*
 * Parses a textual recipe file line by line into entries. Each line is split at the configured
 * token separator, and the fields are assigned to the configured columns in order. Blank lines are
 * skipped and values are unmasked with StringMaskHelper. Entries can carry variable names, so
 * their order is not needed for matching.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.RecipeManObject
{
  public class TextualRecipeStreamReader : IRecipeStreamReader
  {
    private StreamReader _sr;
    private StorageSettingsHelper _storageHelper;

    public TextualRecipeStreamReader(IRecipeManagerStorageSettings storageSettings)
    {
      _storageHelper = new StorageSettingsHelper(storageSettings);
    }

    #region IRecipeStreamReader Members

    public void Initialize(Stream streamSource)
    {
      _sr = new StreamReader(streamSource, System.Text.Encoding.UTF8);
    }

    public bool OrderIsRelevant
    {
      get { return false; }
    }

    private bool CheckFileFormat(string stLine)
    {
      // A line fails the check if it contains a NUL character, lacks the separator, or yields
      // fewer fields than there are configured columns. ReadEntries then throws a
      // RecipesFileException with an empty message.
      if (stLine.Contains("\0"))
        return false;
      if (!stLine.Contains(_storageHelper.TokenSeparator))
        return false;
      if (stLine.Split(new string[] { _storageHelper.TokenSeparator }, StringSplitOptions.None).Length
        < _storageHelper.Columns.Length)
        return false;
      return true;
    }

    public ICollection<RecipeLoadedEntry> ReadEntries()
    {
      List<RecipeLoadedEntry> entries = new List<RecipeLoadedEntry>();
      string stLine;

      while ((stLine = _sr.ReadLine()) != null)
      {
        if (stLine == string.Empty)
          continue;
        
        if (!CheckFileFormat(stLine))
          throw new RecipesFileException("");
        
        RecipeLoadedEntry entry = ReadEntry(stLine);
        entries.Add(entry);
      }

      return entries;
    }

    private RecipeLoadedEntry ReadEntry(string stLine)
    {
      Debug.Assert(!string.IsNullOrEmpty(stLine));
      RecipeLoadedEntry entry = new RecipeLoadedEntry();
      string[] arColumns = stLine.Split(new string[] { _storageHelper.TokenSeparator }, StringSplitOptions.None);
      for (int i = 0; i < arColumns.Length; i++)
      {
        // Fields beyond the configured columns are ignored, and so is a Type column, since no case
        // reads it. For example, with separator ":=" and columns VariableName and Value, the line
        // "x:=42" gives VariableName "x" and Value "42".
        StorageColumn column =
          (StorageColumn)(i < _storageHelper.Columns.Length ? _storageHelper.Columns[i] : StorageColumn.Invalid);
        if (column == StorageColumn.Invalid)
          continue;

        string stItem = arColumns[i];
        switch (column)
        {
          case StorageColumn.VariableName:
            entry.VariableName = stItem;
            break;
          case StorageColumn.Value:
            entry.Value = StringMaskHelper.UnmaskString(stItem);
            break;
          case StorageColumn.Name:
            entry.Name = stItem;
            break;
          case StorageColumn.Comment:
            entry.Comment = stItem;
            break;
          case StorageColumn.Min:
            entry.MinVal = stItem;
            break;
          case StorageColumn.Max:
            entry.MaxVal = stItem;
            break;
        }
      }
      return entry;
    }
    #endregion
  }
}
