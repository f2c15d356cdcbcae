/*
 * Turns textual recipe storage settings into a column order, a token separator and a file
 * extension. When the settings are null or a value is missing, it falls back to no columns, ":="
 * and "txtrecipe".
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.RecipeManObject
{
  internal class StorageSettingsHelper
  {
    private StorageColumn[] _columns = new StorageColumn[0];
    private string _stSeparator = ":=";
    private string _stExtension = "txtrecipe";

    public StorageSettingsHelper(IRecipeManagerStorageSettings storageSettings)
    {
      if (storageSettings != null)
      {
        ParseColumns(storageSettings.ColumnList);
        if (!string.IsNullOrEmpty(storageSettings.TokenSeparator))
          _stSeparator = storageSettings.TokenSeparator;
        DeriveExtension(storageSettings.FileExtension);
      }
    }

    private void DeriveExtension(string stExtension)
    {
      if (stExtension != null)
        _stExtension = stExtension.Trim().Trim('.');
    }

    private void ParseColumns(string stColumns)
    {
      if (stColumns != null)
      {
        List<StorageColumn> cols = new List<StorageColumn>();
        foreach (string stColumn in stColumns.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
        {
          int iColumn;
          // Non-numeric items, undefined numbers and Invalid are dropped. The remaining columns
          // keep their given order and duplicates stay, and this list decides field order for both
          // reading and writing.
          if (int.TryParse(stColumn, out iColumn) && Enum.IsDefined(typeof(StorageColumn), iColumn)
            && iColumn != (int)StorageColumn.Invalid)
          {
            cols.Add((StorageColumn)iColumn);
          }
        }
        _columns = cols.ToArray();
      }
    }

    public StorageColumn[] Columns
    {
      get { return _columns; }
    }

    public string TokenSeparator
    {
      get { return _stSeparator; }
    }

    public string FileExtension
    {
      get { return _stExtension; }
    }

  }
}
