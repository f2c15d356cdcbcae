/*
 * Recursively walks a tree of data source items from the given root and indexes each one by its
 * path and type, and also by path alone when the version flag read at construction is set.
 * Duplicate path-type pairs are reported and skipped.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DataSourceObject
{
    class DataSourceProviderDatabase
    {
        public DataSourceProviderDatabase(IDataSourceItem sentinel, List<string> lstError)
        {
            // The flag must be set before filling, because FillProviderDatabase checks it for
            // every item.
            _bCompilerVersionGE341 = CompilerVersions.GE_V34_1;
            FillProviderDatabase(sentinel, lstError);
        }
        private void FillProviderDatabase(IDataSourceItem item, List<string> lstErrors)
        {
            string stPathTypeKey = GetPathTypeKey(item.Path, item.Type);
            // On a repeated key, the first item is kept, but the repeat's children are still
            // indexed.
            if (_dictPathType2Item.ContainsKey(stPathTypeKey))
            {
                if (lstErrors != null)
                {
                    lstErrors.Add(String.Format(Strings.DuplicateItemsErrorPattern, item.Name));
                }
            }
            else
            {
                if (_bCompilerVersionGE341)
                {
                    // This uses the indexer rather than Add, because items that share a path but
                    // differ in type reach here too.
                    _dictPath2Item[item.Path] = item;
                }
                _dictPathType2Item.Add(stPathTypeKey, item);
            }
            foreach (IDataSourceItem subItem in item.GetItems())
            {
                FillProviderDatabase(subItem, lstErrors);
            }
        }
        public bool TryGetByPathType(string stPath, string stType, out IDataSourceItem item)
        {
            return _dictPathType2Item.TryGetValue(GetPathTypeKey(stPath, stType), out item);
        }
        /// <summary>
        /// If the version flag was off, this lookup stays empty and always returns false.
        /// </summary>
        public bool TryGetByPath(string stPath, out IDataSourceItem providerItemByPath)
        {
            return _dictPath2Item.TryGetValue(stPath, out providerItemByPath);
        }
        private string GetPathTypeKey(string stPath, string stType)
        {
            // For example, path "a/b" and type "int" give the key "a/b_int".
            return stPath + "_" + stType;
        }
        private LDictionary<string, IDataSourceItem> _dictPathType2Item = new LDictionary<string, IDataSourceItem>();
        private LDictionary<string, IDataSourceItem> _dictPath2Item = new LDictionary<string, IDataSourceItem>();
        private bool _bCompilerVersionGE341;
    }
}
