using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Representation of a MinimumProfileDependency element in the package definition file.
    /// </summary>
    /// <remarks>
    /// This object should only be instantiated through the Component constructor.
    /// This object does not take a defensive copy of the XmlElement passed to the constructor
    /// so the XmlElement should never be altered by another party than this object.
    /// </remarks>
    [Serializable]
    class MinimumProfileDependency : AbstractAnnotation, IMinimumProfileDependency2 
    {
        
        private PackagePath _path;

        /// <summary>
        /// The dependency holds a single required Path, read with the package context. There is no
        /// null check on package here; it is passed straight to Path.
        /// </summary>
        internal MinimumProfileDependency(XmlElement element, Package package)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            XmlHelper.CheckAllowedElementsNoAttributes(element, new String[] { "Path", "Annotation" });
            XmlElement versionElement = XmlHelper.GetRequiredSingleElement(element, "Path");
            this._path = new PackagePath(versionElement, package);
            _stAnnotation = XmlHelper.GetOptionalStringElement(element, "Annotation");
        }

        /// <summary>
        /// Used by the designer. Path stays null until it is set, which the PathDefined mandatory
        /// check reports.
        /// </summary>
        internal MinimumProfileDependency()
        {
        }

        #region IMinimumProfileDependency Members

        #region values
		[Browsable(true)]
		[Editor(typeof(PathEditor), typeof(UITypeEditor)),
		System.ComponentModel.TypeConverter(typeof(PathConverter))]
		[Mandatory(MandatoryCheckType.PathDefined)]
		[Mandatory(MandatoryCheckType.FileExists)]
        [LocalizedDisplayName("PropertyGridMinimumProfileDependencyDisplayNameAttributePath")]
        [LocalizedDescription("PropertyGridMinimumProfileDependencyDescriptionAttributePath")]
        public IPath Path
        {
            get { return _path; }
            // The old value is captured before the assignment, so handlers get both paths. The
            // event fires even when the new value equals the old one, and the cast throws if the
            // value is an IPath that is not a Path.
            set
            {
                IPath oldPath = this._path;
                this._path = (PackagePath)value;
                if (PathChanged != null) PathChanged(this, new PathChangedEventArgs(this, oldPath, this._path));
            }
        }
        protected virtual void OnPathChanged(PathChangedEventArgs e)
        {
            if (PathChanged != null) PathChanged(this, e);
        }

        /// <summary>
        /// The event's backing field is not serialized, so subscribers are neither saved nor
        /// restored with the object and a deserialized copy starts with none.
        /// </summary>
        [field:NonSerialized]
		public event PathChangedEventHandler PathChanged;
		
		#endregion
		
		#region methods
		
		public Boolean AcceptsChild(Object child)
		{
			return false;
		}

		public String GetOnlineHelpKeyword()
		{
			return null;
		}
		
		public String GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_MinimumProfileDependency.htm";
		}
		#endregion

		#endregion
	}
}
