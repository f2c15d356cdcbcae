/*
 * Holds a software vendor's company name, firm code and activation mail address as readonly
 * fields; ToString shows company "A" with firm code 10 as "A (Firm Code=10)", leaving out the
 * mail.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal class SoftwareVendor
    {
        internal readonly string Company;
        internal readonly uint FirmCode;
        internal readonly string ActivationMail;

        internal SoftwareVendor(string stCompany, uint nFirmCode, string stActivationMail)
        {
            Company = stCompany;
            FirmCode = nFirmCode;
            ActivationMail = stActivationMail;
        }

        public override string ToString()
        {
            return string.Format("{0} (Firm Code={1})", Company, FirmCode);
        }
    }
}
