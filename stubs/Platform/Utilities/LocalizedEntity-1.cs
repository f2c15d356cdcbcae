// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class LocalizedEntity<T>
    {
        public LocalizedEntity(object localizationsOfTexts, object defaultText)
        {
        }
        public void Invalidate()
        {
            throw new NotImplementedException();
        }

        public T GetLocalization()
        {
            throw new NotImplementedException();
        }

        public object GetAllLanguageEntries()
        {
            throw new NotImplementedException();
        }

        public T GetDefault()
        {
            throw new NotImplementedException();
        }
    }
}
