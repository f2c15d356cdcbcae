using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// How the recipe manager stores recipes in the controller: text or binary files, their folder and
	/// extension, the separator and columns of a text file, whether recipes are saved when changed.
	/// A new recipe manager takes the values the device's target settings give (when it stands below
	/// a device), and keeps them from then on.
	/// </summary>
	[TypeGuid("{B3C1D4E2-7A58-4F1B-9C6D-2E8F0A4B6D13}")]
	[StorageVersion("3.3.0.0")]
	public class RecipeManagerStorageSettings : GenericObject2, IRecipeManagerStorageSettings2
	{
		[DefaultSerialization("Initialized")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private bool _bInitialized;

		[DefaultSerialization("StorageType")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private RecipeManagerStorageType _storageType = RecipeManagerStorageType.InText;

		[DefaultSerialization("TokenSeparator")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private string _stTokenSeparator = ":=";

		[DefaultSerialization("ColumnList")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private string _stColumnList = "0|1";

		[DefaultSerialization("FilePath")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private string _stFilePath = string.Empty;

		[DefaultSerialization("FileExtension")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private string _stFileExtension = ".txtrecipe";

		[DefaultSerialization("AutoSaveRecipes")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private bool _bAutoSaveRecipes = true;

		private readonly IObject _owner;

		public RecipeManagerStorageSettings()
		{
		}

		public RecipeManagerStorageSettings(GenericObject2 owner)
		{
			_owner = owner as IObject;
		}

		/// <summary>Takes the device's values once the recipe manager stands below a device.</summary>
		private void Initialize()
		{
			if (_bInitialized || _owner == null || _owner.MetaObject == null || Common.GetParentDevice(_owner) == null)
				return;
			RecipeManagerTargetsettings settings = new RecipeManagerTargetsettings(_owner);
			_storageType = settings.StorageType == 1 ? RecipeManagerStorageType.InBinary : RecipeManagerStorageType.InText;
			_stTokenSeparator = settings.TokenSeparator;
			_stColumnList = settings.ColumnList;
			_stFilePath = settings.FilePath;
			_stFileExtension = settings.FileExtension;
			_bAutoSaveRecipes = settings.AutoSaveRecipes;
			_bInitialized = true;
		}

		public RecipeManagerStorageType StorageType
		{
			get { Initialize(); return _storageType; }
			set { Initialize(); _storageType = value; }
		}

		public string TokenSeparator
		{
			get { Initialize(); return _stTokenSeparator; }
			set { Initialize(); _stTokenSeparator = value; }
		}

		public string ColumnList
		{
			get { Initialize(); return _stColumnList; }
			set { Initialize(); _stColumnList = value; }
		}

		public string FilePath
		{
			get { Initialize(); return _stFilePath; }
			set { Initialize(); _stFilePath = value; }
		}

		public string FileExtension
		{
			get { Initialize(); return _stFileExtension; }
			set { Initialize(); _stFileExtension = value; }
		}

		public bool AutoSaveRecipes
		{
			get { Initialize(); return _bAutoSaveRecipes; }
			set { Initialize(); _bAutoSaveRecipes = value; }
		}
	}
}
