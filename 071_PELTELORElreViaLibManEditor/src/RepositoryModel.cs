using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// The repositories of the library manager in their order, one RepositoryNode each (location,
	/// name). Each change goes to the library manager first, then the rows follow it.
	/// </summary>
	internal class RepositoryModel : AbstractTreeTableModel
	{
		public RepositoryModel()
		{
			UnderlyingModel.AddColumn(Strings.ColumnLocation, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.ColumnName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			Refill();
		}

		private void Refill()
		{
			UnderlyingModel.ClearRootNodes();
			foreach (IManagedLibraryRepository repository in APEnvironment.ManagedLibraryMgr.GetAllRepositories())
				UnderlyingModel.AddRootNode(new RepositoryNode(repository));
		}

		private int IndexOf(IManagedLibraryRepository repository)
		{
			return Array.IndexOf(APEnvironment.ManagedLibraryMgr.GetAllRepositories(), repository);
		}

		public RepositoryNode GetRepositoryNode(IManagedLibraryRepository repository)
		{
			for (int i = 0; i < Sentinel.ChildCount; i++)
			{
				RepositoryNode node = Sentinel.GetChild(i) as RepositoryNode;
				if (node != null && node.Repository == repository)
					return node;
			}
			return null;
		}

		/// <summary>A new repository before the selected one, or last without a selection.</summary>
		public RepositoryNode Add(string stLocation, string stName, IManagedLibraryRepository selectedRepository)
		{
			int nIndex = selectedRepository != null ? IndexOf(selectedRepository) : -1;
			if (nIndex < 0)
				nIndex = APEnvironment.ManagedLibraryMgr.RepositoryCount;
			IManagedLibraryRepository repository = APEnvironment.ManagedLibraryMgr.InsertRepository(nIndex, stLocation, stName);
			Refill();
			return GetRepositoryNode(repository);
		}

		/// <summary>Takes the repository off the list; with bDestroy its folder is deleted too.</summary>
		public void Remove(IManagedLibraryRepository repository, bool bDestroy)
		{
			APEnvironment.ManagedLibraryMgr.RemoveRepository(repository, bDestroy);
			Refill();
		}

		/// <summary>
		/// New folder and name of a repository of the user; with bCopySettings the files of the old
		/// folder's top (index, profile) go into the new folder.
		/// </summary>
		public void Modify(IManagedLibraryRepository repository, string stLocation, string stName, bool bCopySettings)
		{
			UserDefinedManagedLibraryRepository userRepository = repository as UserDefinedManagedLibraryRepository;
			if (userRepository == null)
				throw new InvalidOperationException("This repository is not editable.");
			string stOldLocation = userRepository.RootFolder;
			if (bCopySettings && Directory.Exists(stOldLocation))
			{
				Directory.CreateDirectory(stLocation);
				foreach (string stFile in Directory.GetFiles(stOldLocation))
					File.Copy(stFile, Path.Combine(stLocation, Path.GetFileName(stFile)), true);
			}
			int nIndex = IndexOf(repository);
			APEnvironment.ManagedLibraryMgr.RemoveRepository(repository, false);
			APEnvironment.ManagedLibraryMgr.InsertRepository(nIndex, stLocation, stName);
			Refill();
		}

		public bool CanMoveUp(IManagedLibraryRepository repository)
		{
			return IndexOf(repository) > 0;
		}

		public bool CanMoveDown(IManagedLibraryRepository repository)
		{
			int nIndex = IndexOf(repository);
			return nIndex >= 0 && nIndex < APEnvironment.ManagedLibraryMgr.RepositoryCount - 1;
		}

		public void MoveUp(IManagedLibraryRepository repository)
		{
			if (CanMoveUp(repository))
			{
				APEnvironment.ManagedLibraryMgr.MoveRepository(repository, IndexOf(repository) - 1);
				Refill();
			}
		}

		public void MoveDown(IManagedLibraryRepository repository)
		{
			if (CanMoveDown(repository))
			{
				APEnvironment.ManagedLibraryMgr.MoveRepository(repository, IndexOf(repository) + 1);
				Refill();
			}
		}
	}
}
