using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// One row of a text list: its ID, its default text and one text per language of the list.
	/// A row that belongs to a text list reports changes of its ID and default text through the
	/// list.
	/// </summary>
	[TypeGuid("{53F1B0C8-6F0B-4A57-9D3E-2C41E6B7A905}")]
	[StorageVersion("3.3.0.0")]
	public class TextListRow : GenericObject2, ITextListRow2
	{
		[DefaultSerialization("ID"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _stID = string.Empty;

		[DefaultSerialization("Default"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _stDefault = string.Empty;

		[DefaultSerialization("LanguageTexts"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ArrayList _languageTexts = new ArrayList();

		private bool _bChanged;
		private bool _bUsed;
		private ITextListObject2 _owningTextList;

		public TextListRow()
		{
		}

		public string ID
		{
			get { return _stID; }
			set
			{
				string stOld = _stID;
				_stID = value;
				RaiseChanged(TextListObject.COLUMNINDEX_ID, "Id", stOld, value);
			}
		}

		public string Default
		{
			get { return _stDefault; }
			set
			{
				string stOld = _stDefault;
				_stDefault = value;
				RaiseChanged(TextListObject.COLUMNINDEX_DEFAULT, "Default", stOld, value);
			}
		}

		public ArrayList LanguageTexts
		{
			get { return _languageTexts; }
			set { _languageTexts = value ?? new ArrayList(); }
		}

		/// <summary>
		/// The number of language texts.
		/// </summary>
		public int Count
		{
			get { return _languageTexts.Count; }
		}

		/// <summary>
		/// Set on the rows that an import or export compares; not stored.
		/// </summary>
		public bool Changed
		{
			get { return _bChanged; }
			set { _bChanged = value; }
		}

		/// <summary>
		/// Set on the rows of the global text list that something in the project refers to; not
		/// stored.
		/// </summary>
		public bool Used
		{
			get { return _bUsed; }
			set { _bUsed = value; }
		}

		/// <summary>
		/// True when the ID, the default text and every language text are empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				if (!string.IsNullOrEmpty(_stID) || !string.IsNullOrEmpty(_stDefault))
					return false;
				foreach (object text in _languageTexts)
				{
					if (!string.IsNullOrEmpty(text as string))
						return false;
				}
				return true;
			}
		}

		public ITextListObject2 OwningTextList
		{
			get { return _owningTextList; }
			set { _owningTextList = value; }
		}

		private void RaiseChanged(int iColumnIndex, string stColumnTitle, string stOldValue, string stNewValue)
		{
			TextListObject textList = _owningTextList as TextListObject;
			if (textList != null && !string.Equals(stOldValue, stNewValue))
				textList.RaiseTextListRowChanged(iColumnIndex, stColumnTitle, stOldValue, stNewValue);
		}
	}
}
