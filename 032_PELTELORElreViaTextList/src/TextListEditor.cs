using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// The editor of a text list object, as its commands and pages use it: the edited object, read
	/// or taken for modification, its text list and the rows it shows.
	/// </summary>
	public class TextListEditor : UserControl, IEditor
	{
		private int _nProjectHandle = -1;
		private Guid _objectGuid = Guid.Empty;
		private IMetaObject _moToModify;
		private TextListEditorModel _model = new TextListEditorModel();

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		/// <summary>
		/// The rows as the editor shows them.
		/// </summary>
		public TextListEditorModel Model
		{
			get { return _model; }
		}

		/// <summary>
		/// The text list of the object taken for modification, else of the object as it is read.
		/// </summary>
		public ITextListObject CurrentTextList
		{
			get
			{
				IMetaObject mo = _moToModify ?? GetObjectToRead();
				return mo == null ? null : mo.Object as ITextListObject;
			}
		}

		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_moToModify = null;
			Reload();
		}

		public IMetaObject GetObjectToRead()
		{
			return APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
		}

		public IMetaObject GetObjectToModify()
		{
			if (_moToModify == null)
				_moToModify = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
			return _moToModify;
		}

		/// <summary>
		/// Hands a modified object back to the object manager.
		/// </summary>
		public void Save(bool bCommit)
		{
			if (_moToModify != null)
			{
				IMetaObject mo = _moToModify;
				_moToModify = null;
				APEnvironment.ObjectMgr.SetObject(mo, bCommit, null);
			}
		}

		public void Reload()
		{
			_model.Clear();
			ITextListObject textList = CurrentTextList;
			if (textList == null)
				return;
			for (int i = 0; i < textList.Count; i++)
			{
				ITextListRow row = textList.GetTextListRowAt(i);
				_model.Insert(i, row.ID, row.Default, row.LanguageTexts);
			}
		}

		/// <summary>
		/// Runs an import, export or replacement with the edited object as source, after saving
		/// the edits, and shows the result.
		/// </summary>
		public void ImportExportFromFile(string stImportFileName, string stExportFileName, ImportExportTypes type)
		{
			Save(true);
			ImportExportDialogHelper.ImportExportFromFile(stImportFileName, stExportFileName, type, _nProjectHandle, _objectGuid);
			Reload();
		}
	}

	/// <summary>
	/// The rows of a text list editor: ID, default text and language texts of each row.
	/// </summary>
	public class TextListEditorModel
	{
		private List<object[]> _rows = new List<object[]>();

		public int Count
		{
			get { return _rows.Count; }
		}

		public object[] this[int nRow]
		{
			get { return _rows[nRow]; }
		}

		public void Insert(int nRow, string stID, string stDefault, ArrayList languageTexts)
		{
			object[] row = new object[2 + (languageTexts == null ? 0 : languageTexts.Count)];
			row[0] = stID;
			row[1] = stDefault;
			if (languageTexts != null)
				languageTexts.CopyTo(row, 2);
			_rows.Insert(nRow, row);
		}

		public void Remove(int nRow)
		{
			_rows.RemoveAt(nRow);
		}

		public void Clear()
		{
			_rows.Clear();
		}
	}
}
