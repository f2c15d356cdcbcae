/*
 * Represents a post-install step that opens a project file shipped with a package component after
 * installation. It is either read from an XML element with a required FileItemId and an optional
 * Annotation, or created empty and filled through the property grid, in which case Component must
 * be set before use. At run time Execute turns the id into a file item of that component, maps it
 * to its installed path and hands that path to the engine's file-open command.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.Utilities;
using System.IO;
using PELTELOR.ElreVia.Core;
using System.Xml.Schema;
using PELTELOR.ElreVia.PackageManagement.Properties;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagement
{
    [Serializable()]
    class OpenProjectPostInstallAction : AbstractAnnotation, IOpenProjectPostInstallAction, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Command id passed to ICommandManager2.ExecuteCommand in Execute, together with the
        /// installed file path.
        /// </summary>
        static readonly Guid GUID_FILEOPENCOMMAND = new Guid("{9D09E965-6254-46fd-9C21-B27FD2E97B52}");
        
        Component _component;
        /// <summary>
        /// Nullable so that an action created in the designer can exist before an id is chosen; the
        /// Mandatory attribute on FileItemId checks for the null case.
        /// </summary>
        int? _nFileItemId;

        #region OnlineHelp

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "ELREVIA_Package_Designer.chm::/PD_OpenProject.htm";
        }

        #endregion

        /// <summary>
        /// The element is first checked against the two permitted child names. FileItemId is then
        /// read as a required value and Annotation as an optional one.
        /// </summary>
        internal OpenProjectPostInstallAction(XmlElement element, Component component)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            if (component == null)
                throw new ArgumentNullException("component");
            _component = component;

            XmlHelper.CheckAllowedElementsNoAttributes(element, new String[] {
                    "FileItemId",
                    "Annotation"
                }
                );

            _nFileItemId = XmlHelper.GetRequiredIntElement(element, "FileItemId");

            _stAnnotation = XmlHelper.GetOptionalStringElement(element, "Annotation");
        }

        internal OpenProjectPostInstallAction()
        {

        }

        [Browsable(false)]
        internal Component Component
        {
            get { return _component; }
            set { _component = value; }
        }

        [Browsable(true)]
        [Mandatory(MandatoryCheckType.Null)]
        [Editor(typeof(OpenProjectFileItemIdEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(IntConverter))]
        [LocalizedDisplayName("PropertyGridOpenProjectPostInstallActionDisplayNameAttributeFileItemId")]
        [LocalizedDescription("PropertyGridOpenProjectPostInstallActionDescriptionAttributeFileItemId")]
        public int? FileItemId
        {
            get
            {
                return _nFileItemId;
            }
            set
            {
                _nFileItemId = value;
            }
        }

        #region IPostInstallAction Members

        [Browsable(false)]
        public PostInstallActionKind Kind
        {
            get
            {
                return PostInstallActionKind.OpenProject;
            }
        }

        public string GetKindText()
        {
            return Resources.OpenProjectAction;
        }

        /// <summary>
        /// Shows the archive file name of the referenced item, so a path ending in
        /// Projects\Demo.project yields Demo.project. When the component or item cannot be found,
        /// it falls back to the raw id, which prints as an empty string when the id is null.
        /// </summary>
        public string GetDataText()
        {
            FileItem fileItem = null;
            if (_component != null && _nFileItemId != null)
                fileItem = _component.FindFileItem((int)_nFileItemId);
            if (fileItem != null)
            {
                return Path.GetFileName(fileItem.Path.ArchivePath);
            }
            return _nFileItemId.ToString();
        }

        [Browsable(false)]
        public ExecutionMode ExecutionMode
        {
            get { return ExecutionMode.Install; }
        }

        /// <summary>
        /// When the file item is found but its target path is empty, the file is absent, or the
        /// command manager does not implement ICommandManager2, the method returns without doing
        /// anything. A null component, a null id, or an id the component does not know all end in
        /// the XmlSchemaException carrying the id text, which is empty when the id is null.
        /// </summary>
        public void Execute(IPackageInstallationContext context)
        {
            FileItem fileItem = null;
            if (_component != null && _nFileItemId != null)
                fileItem = _component.FindFileItem((int)_nFileItemId);
            if (fileItem != null)
            {
                string stPath = fileItem.GetTargetPath(context);
                if (!string.IsNullOrEmpty(stPath) && AuthFile.Exists(stPath) &&
                    APEnvironment.Engine.CommandManager is ICommandManager2)
                {
                    ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(GUID_FILEOPENCOMMAND, stPath);
                    return;
                }
            }
            else
                throw new XmlSchemaException(string.Format(Resources.UnresolvedFileItemReference, _nFileItemId.HasValue?_nFileItemId.Value.ToString():string.Empty));
        }
        #endregion
    }
}
