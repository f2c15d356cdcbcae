namespace PELTELOR.ElreVia.PackageManagement
{
    using System;
    using System.ComponentModel;

    using PELTELOR.ElreVia.PackageManagement.Properties;
    using PELTELOR.ElreVia.Core.OnlineHelp;

    /// <summary>
    /// Common base of the help file, merge and structure items: holds the package path, raises
    /// PathChanged and always asks for elevation because the targets lie under the installation
    /// root folder.
    /// </summary>
    [Serializable]
    internal abstract class AbstractOnlineHelpItem : AbstractItem, IPathBasedItem, IHasAssociatedOnlineHelpTopic
    {
        #region Fields (1) 

        protected PackagePath _path;

        #endregion Fields 

        #region Events (1)

        /// <summary>
        /// Not serialized, so handlers are not carried along when the item is serialized; after
        /// deserialization the event starts empty.
        /// </summary>
        [field: NonSerialized]
        public event PathChangedEventHandler PathChanged;

        #endregion Events

        #region Properties (1)

        [Browsable(true)]
        public abstract IPath Path
        {
            get;
            set;
        }

        #endregion Properties 

        #region Methods (8) 

        /// <summary>
        /// Einträge unter Hilfestruktur dürfen keine Subpakete enthalten.
        /// </summary>
        /// <param name="child">Zu akzeptierendes Kind</param>
        /// <returns>true: Kind akzeptiert, false: Kind nicht akzeptiert</returns>
        public bool AcceptsChild(object child)
        {
            // Help entries are leaves; no child of any kind is accepted.
            return false;
        }

        protected virtual void OnPathChanged(PathChangedEventArgs e)
        {
            if (PathChanged != null)
                PathChanged(this, e);
        }

        /// <summary>
        /// Das Installieren von Hilfedateien erfordert erhöhte Rechte.
        /// </summary>
        /// <returns>true</returns>
        public override bool RequiresElevation(IPackageInstallationContext context)
        {
            return true;
        }

        /// <param name="context">Package installationskontext</param>
        /// <returns>false</returns>
        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return false;
        }
        /// <summary>
        /// Helpfile Keyword, weil das wegen Kompatibilität erstmals eingeführt werden musste, in diesem Fall kein Keyword
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public abstract string GetOnlineHelpUrl();

        public override string GetDataText()
        {
            // Shows the path inside the package archive, not the target path; throws if _path was
            // never set.
            return _path.ArchivePath;
        }

        #endregion Methods 
    }
}
