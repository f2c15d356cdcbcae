using System.Threading;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>
	/// The progress of a search running in the background: the steps it announced and the steps
	/// done. Raises Updated whenever either changes.
	/// </summary>
	internal class Progress
	{
		private int _nTotal;
		private int _nDone;
		private int _nRunning;

		public event ProgressUpdated Updated;

		public int Total
		{
			get { return _nTotal; }
		}

		public int Done
		{
			get { return _nDone; }
		}

		public bool IsRunning
		{
			get { return _nRunning != 0; }
		}

		/// <summary>The share done, 0 to 100.</summary>
		public int Percent
		{
			get { return _nTotal <= 0 ? 0 : (int)(100L * System.Math.Min(_nDone, _nTotal) / _nTotal); }
		}

		/// <summary>Starts counting anew with that many steps.</summary>
		public void Start(int nSteps)
		{
			_nDone = 0;
			_nTotal = nSteps;
			_nRunning = 1;
			RaiseUpdated();
		}

		/// <summary>Announces more steps.</summary>
		public void Add(int nSteps)
		{
			Interlocked.Add(ref _nTotal, nSteps);
			_nRunning = 1;
			RaiseUpdated();
		}

		public void Increment()
		{
			Interlocked.Increment(ref _nDone);
			RaiseUpdated();
		}

		public void Stop()
		{
			_nRunning = 0;
			RaiseUpdated();
		}

		private void RaiseUpdated()
		{
			ProgressUpdated handler = Updated;
			if (handler != null)
				handler();
		}
	}
}
