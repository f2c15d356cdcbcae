/*
 * Carries the parameters of one license activation; equality and hashing use only firm code,
 * ticket, URL and CodeMeter act id, so LicenseIds and Context do not affect matching.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  internal class LicenseActivationContext
  {
    internal string Url { get; set; }
    internal string TicketId { get; set; }
    internal uint FirmCode { get; set; }
    internal string CodeMeterActId { get; set; }
    internal IList<int> LicenseIds { get; set; }
    internal string Context { get; set; }

    /// <summary>
    /// A null act id or ticket becomes an empty string; Url is stored as given.
    /// </summary>
    internal LicenseActivationContext(string stUrl, string stTicketId, uint nFirmCode, string stCodeMeterActId)
      : this()
    {
      FirmCode = nFirmCode;
      CodeMeterActId = stCodeMeterActId;
      if (CodeMeterActId == null)
      {
        CodeMeterActId = string.Empty;
      }
      TicketId = stTicketId ?? string.Empty;
      Url = stUrl;
    }

    internal LicenseActivationContext()
    {
    }

    public override bool Equals(object obj)
    {
      var other = obj as LicenseActivationContext;
      return other != null
        && FirmCode.Equals(other.FirmCode)
        && TicketId.Equals(other.TicketId)
        && Url.Equals(other.Url)
        && CodeMeterActId.Equals(other.CodeMeterActId);
    }

    public override int GetHashCode()
    {
      // Equal contexts build the same string and so the same hash; example: firm code 10, act id
      // "x", ticket "T", url "u" hash "10xTu".
      return string.Format("{0}{1}{2}{3}", FirmCode, CodeMeterActId, TicketId, Url).GetHashCode();
    }
  }
}
