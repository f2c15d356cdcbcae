// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ImportErrorMessage
    {
        public ImportErrorMessage(object name, object exception)
        {
        }

        public ImportErrorMessage(Exception exc)
        {
        }
    }
}
