// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class FileOpenFilterCollection
    {
        public FileOpenFilterCollection()
        {
        }
        public bool GetConverterFactoryOrFilterGuid(string stFileName, int filterIndex, out Guid converterFactoryOrFilterGuid)
        {
            throw new NotImplementedException();
        }

        public string GetFilterText()
        {
            throw new NotImplementedException();
        }

        public void AddConverter(IProjectConverterFactory factory)
        {
            throw new NotImplementedException();
        }

        public void AddFilter(IAdditionalFileOpenDialogFilter additionalFilter)
        {
            throw new NotImplementedException();
        }

        public void AddLibrary()
        {
            throw new NotImplementedException();
        }

        public void AddProject()
        {
            throw new NotImplementedException();
        }
    }
}
