using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Collects what an archive writer reports while a project is saved for a storage profile:
	/// warnings (data that the profile cannot hold) and a request to cancel. A loss of data is
	/// reported once per object.
	/// </summary>
	class SaveArchiveReporter : IArchiveReporter
	{
		private readonly LDictionary<Guid, object> _lossOfDataAlreadyReported;
		private int _nProjectHandle = -1;
		private Guid _objectGuid = Guid.Empty;

		public SaveArchiveReporter()
			: this(new LDictionary<Guid, object>())
		{
		}

		public SaveArchiveReporter(LDictionary<Guid, object> lossOfDataAlreadyReported)
		{
			if (null == lossOfDataAlreadyReported)
				throw new ArgumentNullException("lossOfDataAlreadyReported");
			_lossOfDataAlreadyReported = lossOfDataAlreadyReported;
			Messages = new LList<string>();
		}

		public bool Warning { get; private set; }

		public bool CancellationRequested { get; private set; }

		public LList<string> Messages { get; private set; }

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public void SetCurrentObject(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
		}

		public void Warn(string stMessage)
		{
			Messages.Add(stMessage);
			if (!_lossOfDataAlreadyReported.ContainsKey(_objectGuid))
				Warning = true;
		}

		public void RequestCancellation(string stMessage)
		{
			Messages.Add(stMessage);
			CancellationRequested = true;
		}

		public void ResetCancellationRequested()
		{
			CancellationRequested = false;
		}

		/// <summary>
		/// Unless bAskAgain (the operation is repeated or undone), the current object's loss of
		/// data is accepted and not reported again.
		/// </summary>
		public void ResetWarning(bool bAskAgain)
		{
			Warning = false;
			if (!bAskAgain)
				_lossOfDataAlreadyReported[_objectGuid] = null;
		}
	}
}
