/*
 * Activates ticket licenses onto a dongle reached through an online device. ActivateLicense checks
 * its inputs, takes the first dongle that GetDongleInformation returns, filters the ticket's
 * activatable licenses by the requested names, and passes their ids with that dongle's firm codes
 * to ActiveRegularTicket. That method moves context files between the device side
 * (RTSCommunicationManager) and the server side (CmCommunicationManager): read the dongle context,
 * request update files, apply them, then read a fresh context to confirm each firm code. Temporary
 * files written along the way are deleted in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  [TypeGuid("{7F313A53-17A3-4F7F-A62A-E1F756523F38}")]
  class AutomaticRuntimeLicenseActivationPerformer : ILicenseActivationPerformer
  {
    #region ILicenseActivationPerformer Members
    public void ActivateLicense(IOnlineDevice5 onlineDevice, string stTicket, string stUrl, params string[] licenseNames)
    {
      if (onlineDevice == null)
      {
        throw new ArgumentException("onlineDevice");
      }
      if (string.IsNullOrEmpty(stTicket))
      {
        throw new ArgumentException("stTicket");
      }
      if (string.IsNullOrEmpty(stUrl))
      {
        // A null or empty URL falls back to the LicenseHelper server constant.
        stUrl = LicenseHelper.LICENSE_SERVER_3S;
      }

      RTSCommunicationManager rtsCm = new RTSCommunicationManager(onlineDevice);
      CmCommunicationManager cm = new CmCommunicationManager(stUrl);
      IDictionary<DongleItem, HashSet<uint>> dongleToFirmCodes = null;
      // Every dongle GetDongleInformation returns has an entry in dongleToFirmCodes, which the
      // lookup passed to ActiveRegularTicket relies on.
      DongleItem dongle = GetDongleInformation(rtsCm, out dongleToFirmCodes).FirstOrDefault();
      if(dongle == null)
      {
        throw new Exception("No dongle found.");
      }

      IDictionary<string, int> licenses = new LDictionary<string, int>();
      // Only licenses flagged CanBeActivated count; GetTicketInformation throws when the ticket
      // lookup fails.
      var allTicketLicenses = cm.GetTicketInformation(stTicket).TicketLicenses.Where(p => p.CanBeActivated);
      if(!allTicketLicenses.Any())
      {
        throw new Exception("No open license found.");
      }
      foreach (var ticketLicense in allTicketLicenses)
      {
        // With no names given every open license is taken; otherwise names match
        // case-insensitively. Keys are license names, so a repeated name keeps the last id.
        // Example: names {"a"} with ticket licenses A(5) and B(7) give {A:5}.
        if (licenseNames == null || !licenseNames.Any())
        {
          licenses[ticketLicense.Name] = ticketLicense.TicketLicenseId;
        }
        else if (licenseNames.Any(s => s.Equals(ticketLicense.Name, StringComparison.InvariantCultureIgnoreCase)))
        {
          licenses[ticketLicense.Name] = ticketLicense.TicketLicenseId;
        }
      }
      if(!licenses.Any())
      {
        throw new Exception("No license found for activation.");
      }
      ActiveRegularTicket(dongle, stTicket, licenses.Values, dongleToFirmCodes[dongle], rtsCm, cm);
    }
    #endregion

    /// <summary>
    /// The order matters: update files are built from the dongle's current context and applied
    /// before a new context is read for confirmation. Confirmation errors are swallowed, while
    /// earlier errors propagate after cleanup.
    /// </summary>
    internal static void ActiveRegularTicket(DongleItem dongle, string stTicketId, IEnumerable<int> licenseIds, HashSet<uint> firmCodes, RTSCommunicationManager rtsCm, CmCommunicationManager cm)
    {
      string stContextFile = null;
      IList<string> aStContextUpdate = null;
      try
      {
        bool cont;

        // get context file
        stContextFile = rtsCm.CreateContextFile(dongle, firmCodes, out cont);
        if (!string.IsNullOrEmpty(stContextFile))
        {
          string remoteContext = AuthFile.ReadAllText(stContextFile, Encoding.ASCII);

          // create context update files
          cm.CreateContextUpdateFile(stTicketId, firmCodes, licenseIds, remoteContext, out aStContextUpdate);
          if (aStContextUpdate != null)
          {
            // activate downloaded update files
            foreach (string information in aStContextUpdate)
            {
              rtsCm.ActivateUpdatedContextFile(information, dongle, out cont);
            }

            try
            {
              foreach (var firmCode in firmCodes)
              {
                // confirm update and transaction
                stContextFile = rtsCm.CreateContextFile(dongle, firmCodes, out cont);
                if (!string.IsNullOrEmpty(stContextFile))
                {
                  remoteContext = AuthFile.ReadAllText(stContextFile, Encoding.ASCII);
                  cm.Confirm(stTicketId, firmCode, licenseIds.ToList(), remoteContext);
                }
              }
            }
            catch
            {
              // do not thrown an Exception because license activation was successful
            }
          }
        }
      }
      finally
      {
        // Cleanup errors are ignored so they cannot replace the outcome of the activation.
        try
        {
          // Delete downloaded context update files
          if (aStContextUpdate != null)
          {
            foreach (var update in aStContextUpdate)
            {
              if (AuthFile.Exists(update))
              {
                AuthFile.Delete(update);
              }
            }
          }
          if (!string.IsNullOrEmpty(stContextFile) && AuthFile.Exists(stContextFile))
          {
            AuthFile.Delete(stContextFile);
          }
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Lists the device's dongles, leaving out any that holds the patch-protection product under
    /// the soft-license firm code, and records each dongle's distinct firm codes. Returns an empty
    /// list when the dongle read says not to continue or finds none.
    /// </summary>
    internal static IList<DongleItem> GetDongleInformation(RTSCommunicationManager rtsCommunicationManager, out IDictionary<DongleItem, HashSet<uint>> dongleToFirmCodes)
    {
      bool doContinue;
      IList<DongleItem> dongles = rtsCommunicationManager.ReadListOfDongles(out doContinue);
      IList<DongleItem> dongleItems = new LList<DongleItem>();
      dongleToFirmCodes = new LDictionary<DongleItem, HashSet<uint>>();
      if (doContinue && dongles != null && dongles.Any())
      {
        foreach (var dongleItem in dongles)
        {
          var hasPatchProtection = false;
          IList<LicenseItem> licenses = rtsCommunicationManager.ReadLicensePerDongle(dongleItem, out doContinue);
          if (licenses != null && licenses.Count > 0)
          {
            foreach (var licenseItem in licenses)
            {
              // Finding patch protection stops the scan, so later firm codes are not recorded, and
              // the dongle is left out of the result.
              if (licenseItem.ProductCode == LicenseHelper.PATCHPROTECTION_PRODUCTCODE
                && licenseItem.FirmCode == LicenseHelper.FIRMCODE_3S_SOFTLICENSE)
              {
                hasPatchProtection = true;
                break;
              }

              // The HashSet drops repeats: firm codes 10, 10, 20 give {10, 20}.
              HashSet<uint> valueSet;
              if(dongleToFirmCodes.TryGetValue(dongleItem, out valueSet))
              {
                valueSet.Add(licenseItem.FirmCode);
              }
              else
              {
                valueSet = new HashSet<uint>();
                valueSet.Add(licenseItem.FirmCode);
                dongleToFirmCodes[dongleItem] = valueSet;
              }
            }
          }
          else
          {
            // A dongle without licenses still gets an empty set so lookups by dongle succeed.
            dongleToFirmCodes[dongleItem] = new HashSet<uint>();
          }
          if(!hasPatchProtection)
          {
            dongleItems.Add(dongleItem);
          }
        }
      }
      return dongleItems;
    }
  }
}
