// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
    public class PersistantTextListObjects
    {
        public ICollection<FullyQualifiedTextlistRow> GetAllTexts(string stLang)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<string> GetLanguages()
        {
            throw new NotImplementedException();
        }
    }
}
