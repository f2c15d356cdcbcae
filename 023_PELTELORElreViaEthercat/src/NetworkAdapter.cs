/*
 * Holds one network adapter's name, description and MAC address; its text form is the MAC address
 * alone.
 */
namespace PELTELOR.ElreVia.Ethercat
{
	public class NetworkAdapter
	{
		public string stName;
		public string stDescription;
		public string stMacAddress;

        public override string ToString()
        {
            return stMacAddress;
        }
	}
}
