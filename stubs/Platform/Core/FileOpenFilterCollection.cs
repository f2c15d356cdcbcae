// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FileOpenFilterCollection
    {
        public FileOpenFilterCollection()
        {
        }
        public bool GetConverterFactoryOrFilterGuid(string stFileName, int filterIndex, out System.Guid converterFactoryOrFilterGuid)
        {
            throw new System.NotImplementedException();
        }

        public string GetFilterText()
        {
            throw new System.NotImplementedException();
        }

        public void AddConverter(PELTELOR.ElreVia.Core.IProjectConverterFactory factory)
        {
            throw new System.NotImplementedException();
        }

        public void AddFilter(PELTELOR.ElreVia.Core.IAdditionalFileOpenDialogFilter additionalFilter)
        {
            throw new System.NotImplementedException();
        }

        public void AddLibrary()
        {
            throw new System.NotImplementedException();
        }

        public void AddProject()
        {
            throw new System.NotImplementedException();
        }
    }
}
