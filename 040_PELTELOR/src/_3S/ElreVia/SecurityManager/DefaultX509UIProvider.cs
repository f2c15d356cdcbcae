/*
 * Supplies the X.509 certificate and user-management dialogs by forwarding each call to one
 * DefaultIX509UIService, which the UIService property creates on first use and keeps in _service.
 * Two members do not forward: ServeCurrentUserSelectionUI returns null and
 * ServeCertificateSelectionUI throws. Dialog methods with out parameters set them first, then pass
 * them on, so the service's values reach the caller.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Security;
using System.Drawing;

namespace PELTELOR.ElreVia.SecurityManager
{
    public class DefaultX509UIProvider :   IX509UIProvider, IX509UIService3
    {
        private DefaultIX509UIService _service;

        public DefaultX509UIProvider()
        {
        }

        public IX509CurrentUser ServeCurrentUserSelectionUI()
        {
            // No current-user selection UI is offered, so callers receive null.
            return null;
        }


        public X509Certificate2 ServeCertificateSelectionUI( X509UseCase useCase, int nProjectHandle, Guid objectGuid, object tag)
        {
            // Always throws InvalidOperationException, so no certificate is ever returned from
            // here.
            throw new InvalidOperationException("Obsolete!");
        }


        public X509Certificate2Collection DisplayAndSelectCertificates( X509UseCase useCase, X509Certificate2Collection existingCerts, int nProjectHandle, Guid objectGuid, object tag)
        {
            return UIService.DisplayAndSelectCertificates(useCase, existingCerts, nProjectHandle, objectGuid, tag);
        }


        public void DisplayCertificateDetails(X509Certificate2 certificate, IntPtr handle)
        {
            UIService.DisplayCertificateDetails(certificate, handle);
        }


        public IX509ProjectEncryptionControl ServeProjectEncryptionControl()
        {
            return UIService.ServeProjectEncryptionControl();
        }

        public Bitmap GetStaticBitmap(SecurityBitmapUsage usage)
        {
            return UIService.GetStaticBitmap(usage);
        }


        public string ServeUserConfigurationDialog(string stExistingUserName, string[] stGroups, string stCaption, bool bIsAddingNewUser, bool bUserCanChangeFlags, ref bool bUserCanChangePwd,
                                                          ref bool bUserMustChangePwd, out string stPassword, out string stSelectedGroup, out int nDaysValid)
        {
            // These are defaults for the out parameters. The forwarded call below must assign each
            // of them again, so on a normal return these values never reach the caller.
            stPassword = null;
            stSelectedGroup = null;
            nDaysValid = 0;

            return UIService.ServeUserConfigurationDialog(stExistingUserName, stGroups, stCaption, bIsAddingNewUser, bUserCanChangeFlags, ref bUserCanChangePwd, ref bUserMustChangePwd, out stPassword, out stSelectedGroup, out nDaysValid);
        }


        public string ServeUserRemovalDialog(string stCaption, string[] stUserNames, bool bEnablePassword, out string stPassword)
        {
            stPassword = null;

            return UIService.ServeUserRemovalDialog(stCaption, stUserNames, bEnablePassword, out stPassword);
        }


        /// <summary>
        /// Created on first access and then reused, so every forwarding method in this provider
        /// works on the same service instance.
        /// </summary>
        private DefaultIX509UIService UIService
        {
            get
            {
                if( _service == null )
                {
                    _service = new DefaultIX509UIService();
                }

                return _service;
            }
        }


    }
}
