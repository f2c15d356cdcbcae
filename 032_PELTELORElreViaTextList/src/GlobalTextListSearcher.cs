using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Finds the text list that holds a text of an object. A composite name "TextList.ID" that names
	/// a row of an existing text list is found there; any other text goes to the global text list
	/// of the project.
	/// </summary>
	internal class GlobalTextListSearcher : IGlobalTextListSearcher
	{
		private int _nProjectHandle = -1;
		private Guid _objectGuid = Guid.Empty;

		public void Initialize(int iProjectHandle, Guid objectGuid, bool bApplicationGuid)
		{
			_nProjectHandle = iProjectHandle;
			_objectGuid = objectGuid;
		}

		public IMetaObjectStub SearchForTextList(string stGroupName, out bool bWasComposite, out string stGroupIndex)
		{
			bWasComposite = false;
			stGroupIndex = string.Empty;
			if (!string.IsNullOrEmpty(stGroupName))
			{
				int nDot = stGroupName.IndexOf('.');
				if (nDot > 0 && nDot < stGroupName.Length - 1)
				{
					string stTextList = stGroupName.Substring(0, nDot);
					string stId = stGroupName.Substring(nDot + 1);
					foreach (IMetaObjectStub mos in Utilities.GetAllTextListStubs(_nProjectHandle))
					{
						if (mos.Name != stTextList)
							continue;
						ITextListObject textList = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as ITextListObject;
						int nPos;
						if (textList != null && textList.ContainsText(stId, TextListObject.COLUMNINDEX_ID, out nPos))
						{
							bWasComposite = true;
							stGroupIndex = stId;
							return mos;
						}
					}
				}
			}
			return Utilities.GetGlobalTextList(_nProjectHandle);
		}
	}
}
