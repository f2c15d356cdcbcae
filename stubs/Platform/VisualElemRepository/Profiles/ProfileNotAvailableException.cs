// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public class ProfileNotAvailableException : Exception
    {
        public ProfileNotAvailableException() { }

        public ProfileNotAvailableException(string message) : base(message) { }

        public ProfileNotAvailableException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>The profile of that name is not in the repository source.</summary>
        public ProfileNotAvailableException(string stProfileName, IRepositorySource src)
            : base(string.Format("The profile '{0}' is not available in the repository source '{1}'", stProfileName, src != null ? src.Name : string.Empty))
        {
        }
    }
}
