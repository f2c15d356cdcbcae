/*
 * Stands in as a repository entry meaning "all repositories": it has no root folder or name, is
 * not editable, reports itself consistent and shows a localized text. A single shared instance
 * lets callers recognise it by reference comparison, as the repository dialog does when it removes
 * its browser filter for this entry.
 */
using System;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    class AllManagedLibrariesRepository : IManagedLibraryRepository
    {
        /// <summary>
        /// The private constructor makes this the only instance, so identity checks against it are
        /// reliable.
        /// </summary>
        public static IManagedLibraryRepository Singleton = new AllManagedLibrariesRepository();

        private AllManagedLibrariesRepository()
        {
        }

        #region IManagedLibraryRepository Members

        public string RootFolder
        {
            get { return null; }
            set { }
        }

        public bool Editable
        {
            get { return false; }
        }

        public string Name
        {
            get { return null; }
            set { }
        }

        public bool CheckConsistency(out string[] messages)
        {
            // No messages are produced, and callers get null rather than an empty array.
            messages = null;
            return true;
        }

        #endregion

        #region Object overrides

        public override string ToString()
        {
            return Strings.AllManagedLibrariesRepositoryText;
        }

        #endregion

        #region Events

        public event ManagedLibraryEventHandler Installed;

        protected virtual void OnInstalled(ManagedLibraryEventArgs e)
        {
            if (Installed != null)
            {
                Installed(this, e);
            }
        }

        public event ManagedLibraryEventHandler Uninstalled;

        protected virtual void OnUninstalled(ManagedLibraryEventArgs e)
        {
            if (Uninstalled != null)
            {
                Uninstalled(this, e);
            }
        }

        #endregion
    }
}
