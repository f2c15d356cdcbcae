// The installed elements of the active profile
// by type name (case ignored), read once from the repository until invalidated.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class RepositoryElementsCache
    {
        private readonly VisualElementRepository _repository;
        private Dictionary<string, IVisualElementIdentification> _cache;

        public RepositoryElementsCache(VisualElementRepository repository)
        {
            _repository = repository;
        }

        public void Invalidate()
        {
            _cache = null;
        }

        /// <summary>The one of that type name, else null.</summary>
        public IVisualElementIdentification this[string stTypeName]
        {
            get
            {
                if (_cache == null)
                {
                    _cache = new Dictionary<string, IVisualElementIdentification>(StringComparer.OrdinalIgnoreCase);
                    foreach (IVisualElementIdentification item in _repository.AllInstalledElements)
                    {
                        if (!_cache.ContainsKey(item.TypeName))
                            _cache[item.TypeName] = item;
                    }
                }
                IVisualElementIdentification result;
                return stTypeName != null && _cache.TryGetValue(stTypeName, out result) ? result : null;
            }
        }
    }
}
