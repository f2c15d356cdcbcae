// The installed inputs of the active profile
// by type name (case ignored), read once from the repository until invalidated.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class RepositoryInputsCache
    {
        private readonly VisualElementRepository _repository;
        private Dictionary<string, IVisualElementInputInformation> _cache;

        public RepositoryInputsCache(VisualElementRepository repository)
        {
            _repository = repository;
        }

        public void Invalidate()
        {
            _cache = null;
        }

        /// <summary>The one of that type name, else null.</summary>
        public IVisualElementInputInformation this[string stTypeName]
        {
            get
            {
                if (_cache == null)
                {
                    _cache = new Dictionary<string, IVisualElementInputInformation>(StringComparer.OrdinalIgnoreCase);
                    foreach (IVisualElementInputInformation item in _repository.AllInstalledInputs)
                    {
                        if (!_cache.ContainsKey(item.TypeName))
                            _cache[item.TypeName] = item;
                    }
                }
                IVisualElementInputInformation result;
                return stTypeName != null && _cache.TryGetValue(stTypeName, out result) ? result : null;
            }
        }
    }
}
