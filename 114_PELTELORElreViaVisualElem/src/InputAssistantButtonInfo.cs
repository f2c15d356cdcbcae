/*
 * Immutable holder that pairs a single-line IEC text editor with a project handle and an
 * application Guid, read back through three getters.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Button info
	/// </summary>
	internal sealed class InputAssistantButtonInfo
	{
		private int _nProjectHandle;
		private Guid _gdApp;
		private ISingleLineIECTextEditor _ed;
	
		public InputAssistantButtonInfo(
		ISingleLineIECTextEditor ed,
		int nProjectHandle,
		Guid gdApp)
		{
			// Only the editor is checked; any project handle and Guid, including Guid.Empty, are
			// stored as given.
			if (ed == null)
				throw new ArgumentNullException("ed");

			_ed = ed;
			_gdApp = gdApp;			
			_nProjectHandle = nProjectHandle;
		}
		
		public ISingleLineIECTextEditor SingleLineTextEditor
		{
			get
			{
				return _ed;
			}
		}
		public Guid ApplicationGuid
		{
			get
			{
				return _gdApp;
			}
		}
		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}
		
	}
}
