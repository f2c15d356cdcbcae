/*
 * Wraps CodeMeterWeb calls against one license server: the constructor derives every endpoint URL
 * from a base address, and each operation sends ticket, firm codes, license ids and a remote
 * context to the matching endpoint. Replies that carry license updates are written to temporary
 * files named from the firm code and a counter, and their paths are handed back to the caller.
 * Failures are raised as exceptions, except in the ticket-only CreateContextUpdateFile overload,
 * which returns the error text instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  internal class CmCommunicationManager
  {
    private string _stUrlActivation;
    private string _stUrlReturnLicense;
    private string _stUrlTicketInformation;
    private string _stUrlConfirmLicenseUpdate;
    private string _stUrlGetLicenses;

    internal CmCommunicationManager(string stUrl)
    {
      SetUrls(stUrl);
    }

    /// <summary>
    /// Example: base "s" gives "s/gateways/getLicenses.php" for license activation requests.
    /// </summary>
    internal void SetUrls(string stUrlServer)
    {
      _stUrlActivation = stUrlServer + "/gateways/getFirstLicense.php";
      _stUrlReturnLicense = stUrlServer + "/gateways/returnLicenses.php";
      _stUrlTicketInformation = stUrlServer + "/gateways/getTicketInformation.php";
      _stUrlConfirmLicenseUpdate = stUrlServer + "/gateways/confirmLicenseUpdate.php";
      _stUrlGetLicenses = stUrlServer + "/gateways/getLicenses.php";
    }

    /// <summary>
    /// Tries every firm code; the counter grows only on success, so codes 10 and 20 both succeeding
    /// give 10_0 and 20_1, while a failed 10 leaves 20_0.
    /// </summary>
    internal void CreateContextUpdateFile(string stTicketId, HashSet<uint> firmCodes, IEnumerable<int> licenseIds, string remoteContext, out IList<string> filenames)
    {
      LList<string> aStFilename = new LList<string>();
      int i = 0;
      string stErrorMsg = null, stWebReply = null, stLastErrMsg = null;
      foreach (uint firmCode in firmCodes)
      {
        stLastErrMsg = string.Empty;
        if (CodeMeterWeb.PerformLicenseActivation(stTicketId, licenseIds, firmCode, remoteContext, _stUrlGetLicenses, out stWebReply, out stErrorMsg))
        {
          string stTempFilename = LicenseHelper.GetTemporaryAbsoluteFilename(
            firmCode + "_" + i + ".WibuCmRaU");

          AuthFile.WriteAllText(stTempFilename, stWebReply);
          aStFilename.Add(stTempFilename);
          i++;
        }
        else
        {
          stLastErrMsg = stErrorMsg;
        }
      }
      // stLastErrMsg is reset per firm code, so this throws only when nothing was written and the
      // last attempt failed with a message.
      if (!string.IsNullOrEmpty(stLastErrMsg) && !aStFilename.Any())
      {
        filenames = null;
        throw new Exception(stErrorMsg);
      }
      
      filenames = aStFilename.AsReadOnly();
    }

    /// <summary>
    /// Stops at the first firm code whose update succeeds and returns an empty string; a success
    /// after failures clears the stored exception. If none succeeds, the last exception's message
    /// is returned; an empty set returns an empty string and an empty list.
    /// </summary>
    internal string CreateContextUpdateFile(string stTicketId, HashSet<uint> firmCodes, string remoteContext, out IList<string> filenames)
    {
      LList<string> aStFilename = new LList<string>();
      Exception exception = null;
      int i = 0;
      foreach (uint firmCode in firmCodes)
      {
        exception = null;
        try
        {
          string reply = CodeMeterWeb.PerformUpdate(stTicketId, firmCode, remoteContext, _stUrlActivation, true);
          string stTempFilename = LicenseHelper.GetTemporaryAbsoluteFilename(
            firmCode + "_" + i + ".WibuCmRaU");

          AuthFile.WriteAllText(stTempFilename, reply);
          aStFilename.Add(stTempFilename);
          i++;
          break;
        }
        catch(Exception ex)
        {
          exception = ex;
        }
      }
      if (exception != null)
      {
        filenames = null;
        string stMessage = exception.Message;
        // For a WebException with a response, the server's response body replaces the generic
        // message.
        if (exception is WebException && ((WebException) exception).Response != null)
        {
          using (StreamReader streamReader = new StreamReader(((WebException)exception).Response.GetResponseStream()))
          {
            stMessage = streamReader.ReadToEnd();
          }
        }
        return stMessage;
      }
      
      filenames = aStFilename.AsReadOnly();
      return string.Empty;
    }

    /// <summary>
    /// The counter stays 0, so firm code 10 writes a file named 10_0.WibuCmRaU.
    /// </summary>
    internal void ReturnLicense(string stTicketId, uint nFirmCode, IList<int> licenseIds, string remoteContext, out string stUpdateContextFilename)
    {
      int i = 0;
      string stErrorMsg = null, stWebReply = null;
      stUpdateContextFilename = null;
      if (CodeMeterWeb.ReturnLicense(stTicketId, licenseIds, nFirmCode, remoteContext, _stUrlReturnLicense, out stWebReply, out stErrorMsg))
      {
        string stTempFilename = LicenseHelper.GetTemporaryAbsoluteFilename(
            nFirmCode + "_" + i + ".WibuCmRaU");

        AuthFile.WriteAllText(stTempFilename, stWebReply);
        stUpdateContextFilename = stTempFilename;
      }
      else
      {
        throw new Exception(stErrorMsg);
      }
    }

    internal ITicketInformation GetTicketInformation(string stTicketId)
    {
      string stErrorMsg;
      ITicketInformation info = CodeMeterWeb.GetTicketInformation(stTicketId, _stUrlTicketInformation, out stErrorMsg);
      if (info == null)
      {
        throw new Exception(stErrorMsg);
      }
      return info;
    }

    /// <summary>
    /// Returns true or throws with the server's error text; it never returns false.
    /// </summary>
    internal bool Confirm(string stTicketId, uint nFirmCode, IList<int> licenseIds, string remoteContext)
    {
      var result = true;

      string stErrorMsg;
      if (!CodeMeterWeb.ConfirmLicenseUpdate(stTicketId, licenseIds, nFirmCode, remoteContext, _stUrlConfirmLicenseUpdate, out stErrorMsg))
      {
        throw new Exception(stErrorMsg);
      }
      return result;
    }

    internal void Activate(LicenseActivationContext context)
    {

    }
  }
}
