/*
 * Hosts the parameter list of a library manager item in a tree-table view with a caption.
 * Initialize decides whether the value column can be edited and hands that flag to a new
 * ParameterTreeTableModel.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.LibManEditor
{
	public partial class ParameterView : System.Windows.Forms.UserControl
	{
		public ParameterView()
		{
			InitializeComponent();
		}

		public void Initialize(ISignature signature, ILibManItem3 libmanitem, ILibManEditor owner, bool bTopLevelItem)
		{
			if (signature == null) throw new ArgumentNullException("signature");

			_captionLabel.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ParameterList");

			// variable parameters are not supported within library projects currently
			bool bLibraryProject =
				APEnvironment.Engine.Projects.PrimaryProject != null
				&& String.Equals(Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path), ".library", StringComparison.OrdinalIgnoreCase);

			// Set true when the editor's object exists and has no parent object.
			bool m_bIsLibraryDevice = false;
			if (owner != null && owner.Editor != null && APEnvironment.ObjectMgr.ExistsObject(owner.Editor.ProjectHandle, owner.Editor.ObjectGuid))
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(owner.Editor.ProjectHandle, owner.Editor.ObjectGuid);
				m_bIsLibraryDevice = stub.ParentObjectGuid == Guid.Empty;
			}
		
			// Values are editable only for a top-level item, outside a project whose primary file
			// ends in .library, and when the object has a parent.
			_signatureView.Model = new ParameterTreeTableModel(signature, libmanitem, owner, bTopLevelItem && !bLibraryProject && !m_bIsLibraryDevice);
		}
	}
}
