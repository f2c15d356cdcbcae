using System;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Selection of a drive parameter (IDN) of a Sercos-over-EtherCAT slave for a startup command or
	/// a PDO entry: the object selection of <see cref="EthercatSDOSelect"/> over the slave's
	/// description, with the number of drive channels the slave has.
	/// </summary>
	public class EthercatIDNSelect : EthercatSDOSelect
	{
		private int _nbrChannels = 1;

		internal int NbrChannels
		{
			get { return _nbrChannels; }
		}

		/// <summary>IDN commands have no complete access.</summary>
		public void SetFormData(SDOITEM sdoitem, int nbrChannels)
		{
			_nbrChannels = nbrChannels;
			SetFormData(sdoitem, false);
		}
	}
}
