using System;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// An editor which resolves the given ObjectId for the columns using us
	/// </summary>
	public class InputAssistantTextBoxTreeTableViewEditorWithObjectId : InputAssistantTextBoxTreeTableViewEditorBase
	{
		private Guid _gdObject;
		private int _nProjectHandle;
		
		public InputAssistantTextBoxTreeTableViewEditorWithObjectId (int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle	= nProjectHandle;
			_gdObject		= objectGuid;
		}

		protected override Guid ObjectGuid
		{
			get
			{
				return _gdObject;
			}
		}

		protected override int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}
	}
}
