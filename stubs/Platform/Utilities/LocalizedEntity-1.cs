// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class LocalizedEntity<T>
    {
        public LocalizedEntity(object localizationsOfTexts, object defaultText)
        {
        }
        public void Invalidate()
        {
            throw new System.NotImplementedException();
        }

        public T GetLocalization()
        {
            throw new System.NotImplementedException();
        }

        public object GetAllLanguageEntries()
        {
            throw new System.NotImplementedException();
        }

        public T GetDefault()
        {
            throw new System.NotImplementedException();
        }
    }
}
