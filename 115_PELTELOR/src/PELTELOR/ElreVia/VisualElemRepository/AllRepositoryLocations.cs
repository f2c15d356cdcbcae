using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Represents all repository root locations.
    /// </summary>
    public class AllRepositoryLocations : IRepositorySource
    {
        /// <summary>
        /// The singleton instance of the visualization repository sources object.
        /// </summary>
        public static IRepositorySource Singleton = new AllRepositoryLocations();
        /// <summary>
        /// Not supported; accessing it throws.
        /// </summary>
        public IRepositoryContent Content
        {
            // Every member except Name (get), Internal and ToString throws, so callers must test
            // for this object before using it as a concrete source.
            get { InvalidCallException("Content"); return null; }
        }
        /// <summary>
        /// Not supported; accessing it throws.
        /// </summary>
        public string RootFolder
        {
            get { InvalidCallException("RootFolder_get"); return null; }
            set { InvalidCallException("RootFolder_set"); }
        }

        public string Name
        {
            get
            {
                // Name is a fixed localized display string and cannot be assigned; ToString
                // returns the same text.
                return Strings.AllRepositories_Name;
            }
            set { InvalidCallException("Name_set"); }
        }

        /// <summary>
        /// Property for internal use.
        /// </summary>
        public bool Internal
        {
            get { return true; }
        }

        /// <see cref="Object.ToString"/>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Always throws InvalidOperationException naming the member, so the return statements
        /// after each call are never reached.
        /// </summary>
        private void InvalidCallException(string stMethod)
        {
            throw new InvalidOperationException(
                string.Format("Call to {0} of AllRepositoryLocations not allowed.", stMethod));
        }
    }
}
