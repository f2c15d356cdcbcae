/*
 * Provides a command that opens the security screen, plus a certificate-based security back end.
 * X509User holds a user's thumbprints and enforcement flags. DefaultX509CertificateProvider finds,
 * validates and stores certificates in the current user's Windows certificate stores.
 * DefaultIX509UIService shows the dialogs for choosing certificates and managing users. Lookups
 * search a dedicated "Controller Certificates" store for some use cases, then a fixed list of
 * standard stores, and take the first match. Enforcement checks and warning handlers read the
 * flags of the SecurityManager singleton's current user, so they enforce nothing unless that user
 * is an X509User; Initialize must run first to attach the handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.SecurityManager.UI;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.SecurityManager
{
  /// <summary>Command that opens the security screen.</summary>
  [TypeGuid("{F3812737-3D28-455F-81E0-F85FCD212ABA}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cyber_screen.htm")]
  public class ShowSecurityScreenCommand : IStandardCommand
  {
    private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");

    /// <summary>
    /// Two-part batch command path under which this command can be invoked by script; BatchCommand
    /// returns this shared array, not a copy.
    /// </summary>
    private static readonly string[] BATCH_COMMAND = new string[2]
    {
      "security_manager",
      "show_security_screen"
    };

    public string[] BatchCommand => ShowSecurityScreenCommand.BATCH_COMMAND;

    public Guid Category => ShowSecurityScreenCommand.GUID_VIEWCOMMANDCATEGORY;

    public string Description => Resources.SecurityScreenDescription;

    public bool Enabled => true;

    public Icon LargeIcon => this.SmallIcon;

    public string Name => Resources.SecurityScreenName;

    public Icon SmallIcon => UIHelper.ICON_SECURITY_SCREEN;

    public string ToolTipText => this.Description;

    public void AddedToUI()
    {
    }

    /// <summary>
    /// The command takes no batch arguments, so this always returns an empty array and ExecuteBatch
    /// ignores what it receives.
    /// </summary>
    public string[] CreateBatchArguments() => new string[0];

    public void ExecuteBatch(string[] arguments)
    {
      // Without a frame there is no place to open a view, so the command then does nothing instead
      // of failing.
      if (!(APEnvironment.Engine.Frame != null))
        return;
      APEnvironment.Engine.Frame.OpenView(SecurityViewFactory.SECURITY_SCREEN_FACTORY, null);
    }

    /// <summary>
    /// Hidden in context menus, and hidden everywhere unless the singleton's certificate provider
    /// is the default provider defined in this file.
    /// </summary>
    public bool IsVisible(bool bContextMenu) => !bContextMenu && SecurityManager.Singleton.X509CertificateProvider is DefaultX509CertificateProvider;

    public void RemovedFromUI()
    {
    }
  }

  /// <summary>
  /// Certificate user whose thumbprints are stored as plain strings, with enforcement flags that
  /// the default provider reads to decide whether a use case is mandatory.
  /// </summary>
  [TypeGuid("{F9996308-BF87-4A69-BCC2-117F9FE3A025}")]
  public class X509User : IX509CurrentUser2, IX509CurrentUser
  {
    private string _stSignature = string.Empty;
    private string _stDecryption = string.Empty;
    private string _stCommunication = string.Empty;
    private string _stName = string.Empty;

    public X509User()
    {
    }

    /// <summary>
    /// The fourth argument backs UserAuthenticationThumbprint, so the communication and
    /// user-authentication thumbprints are the same value.
    /// </summary>
    public X509User(
      string stName,
      string stSignatureThumbprint,
      string stDecryptionThumbprint,
      string stCommunicationThumbprint)
    {
      this._stName = stName;
      this._stSignature = stSignatureThumbprint;
      this._stDecryption = stDecryptionThumbprint;
      this._stCommunication = stCommunicationThumbprint;
    }

    public string UserAuthenticationThumbprint
    {
      get => this._stCommunication;
      set => this._stCommunication = value;
    }

    public string SignatureThumbprint
    {
      get => this._stSignature;
      set => this._stSignature = value;
    }

    public string CryptoThumbprint
    {
      get => this._stDecryption;
      set => this._stDecryption = value;
    }

    /// <summary>
    /// This user type has no combined signing-and-encryption certificate: the getter always returns
    /// an empty string and the setter discards the value.
    /// </summary>
    public string SigningAndEncryptionThumbprint
    {
      get => string.Empty;
      set
      {
      }
    }

    public string Name
    {
      get => this._stName;
      set => this._stName = value;
    }

    public override string ToString() => this._stName;

    /// <summary>
    /// Enforcement flags are internal, so only code in this assembly can turn them on; new users
    /// start with every flag false.
    /// </summary>
    internal bool IsCommEncryptionEnforced { get; set; }

    internal bool IsProjectEncryptionEnforced { get; set; }

    internal bool IsProjectSignatureEnforced { get; set; }

    internal bool IsBootAppEncryptionEnforced { get; set; }

    internal bool IsBootAppSignatureEnforced { get; set; }
  }

  /// <summary>
  /// Default provider for X509 certificates, reading them from the Windows certificate store.
  /// </summary>
  public class DefaultX509CertificateProvider : IX509CertificateProvider2, IX509CertificateProvider
  {
    /// <summary>
    /// Native crypt32 call used only by DeleteCertStore to remove the "Controller Certificates"
    /// store.
    /// </summary>
    [DllImport("crypt32.dll", EntryPoint = "CertUnregisterSystemStore", CharSet = CharSet.Unicode)]
    public static extern bool CertUnregisterSystemStore(string systemStore, uint flags);

    /// <summary>
    /// Search order for the generic lookups: the first store holding a match wins, so a certificate
    /// in My hides a copy in Root.
    /// </summary>
    private StoreName[] _storeNames = new StoreName[7]
    {
      StoreName.My,
      StoreName.TrustedPeople,
      StoreName.AddressBook,
      StoreName.AuthRoot,
      StoreName.CertificateAuthority,
      StoreName.Root,
      StoreName.TrustedPublisher
    };

    public DefaultX509CertificateProvider()
    {
    }

    /// <summary>
    /// The securityManager argument is unused; handlers attach to the singleton, so warnings raised
    /// there reach this provider's prompts.
    /// </summary>
    public void Initialize(ISecurityManager securityManager)
    {
      SecurityManager.Singleton.X509CertificateWarning += new EventHandler<X509CertificateWarningEventArgs>(this.OnX509CertificateUsageError);
      SecurityManager.Singleton.X509InvalidSignatureWarning += new EventHandler<X509InvalidSignatureEventArgs>(this.OnX509InvalidSignatureWarning);
    }

    public IList<X509Certificate2> GetX509CircleOfTrust(
      X509UseCase useCase,
      object optionalData)
    {
      // This provider never supplies a circle of trust and always throws, telling the caller to
      // use the object manager call named in the message.
      throw new InvalidOperationException("Call IObjectManager17.GetCircleOfTrust() instead!");
    }

    /// <summary>
    /// Convenience overload that discards the name of the store in which the certificate was found.
    /// </summary>
    public X509Certificate2 GetCertForThumbprint(X509UseCase useCase, string stThumbprint) => this.GetCertForThumbprint(useCase, stThumbprint, out string _);

    /// <summary>
    /// Searches each store in _storeNames by subject name and returns the first certificate of the
    /// first store with any match. A null or empty name returns null without opening a store.
    /// </summary>
    public X509Certificate2 GetCertForUserName(X509UseCase useCase, string stUserName)
    {
      StoreLocation currentUser = StoreLocation.CurrentUser;
      X509Store x509Store = (X509Store) null;
      bool flag = false;
      if (string.IsNullOrEmpty(stUserName))
        return (X509Certificate2) null;
      for (int index = 0; index < this._storeNames.Length; ++index)
      {
        // Errors opening a store, for example one that does not exist under OpenExistingOnly, are
        // swallowed so the search moves on to the next store.
        try
        {
          x509Store = new X509Store(this._storeNames[index], currentUser);
          x509Store.Open(OpenFlags.OpenExistingOnly);
          flag = true;
          X509Certificate2Collection certificate2Collection = x509Store.Certificates.Find(X509FindType.FindBySubjectName, (object) stUserName, false);
          if (certificate2Collection != null)
          {
            if (certificate2Collection.Count > 0)
              return certificate2Collection[0];
          }
        }
        catch
        {
        }
        finally
        {
          // flag marks that Open succeeded, so Close runs only on a store that was opened; the
          // finally block also runs on the early return.
          if (x509Store != null & flag)
            x509Store.Close();
        }
      }
      return (X509Certificate2) null;
    }

    public bool IsUseCaseSupported(X509UseCase useCase) => true;

    /// <summary>
    /// Maps each use case to the matching enforcement flag of the current X509User. Signing and
    /// signature verification share one flag. Any other use case, or a user of another type, is
    /// never enforced.
    /// </summary>
    public bool IsUseCaseEnforced(X509UseCase useCase)
    {
      if (SecurityManager.Singleton.CurrentUser is X509User)
      {
        if (useCase == X509UseCase.X509UseCaseProjectEncryption)
          return ((X509User) SecurityManager.Singleton.CurrentUser).IsProjectEncryptionEnforced;
        if (useCase == X509UseCase.X509UseCaseProjectVerifySignature || useCase == X509UseCase.X509UseCaseProjectSign)
          return ((X509User) SecurityManager.Singleton.CurrentUser).IsProjectSignatureEnforced;
        if (useCase == X509UseCase.X509UseCaseBootProjectEncryption)
          return ((X509User) SecurityManager.Singleton.CurrentUser).IsBootAppEncryptionEnforced;
        if (useCase == X509UseCase.X509UseCaseBootProjectAuthentication)
          return ((X509User) SecurityManager.Singleton.CurrentUser).IsBootAppSignatureEnforced;
      }
      return false;
    }

    /// <summary>
    /// Throws X509UsageException when a certificate is outside its validity period at timeOfUse. A
    /// null or empty collection and any use case not listed below pass without checks.
    /// </summary>
    public void ValidateCertificates(
      X509UseCase useCase,
      X509Certificate2Collection certs,
      DateTime timeOfUse)
    {
      if (certs != null && certs.Count > 0)
      {
        switch (useCase)
        {
          case X509UseCase.X509UseCaseEncryptedMessageEncryption:
          case X509UseCase.X509UseCaseBootProjectEncryption:
          case X509UseCase.X509UseCaseProjectEncryption:
          case X509UseCase.X509UseCaseStoredMessageValidation:
          case X509UseCase.X509UseCaseStoredMessageSignatureVerification:
          case X509UseCase.X509UseCaseBootProjectAuthentication:
          case X509UseCase.X509UseCaseProjectVerifySignature:
          case X509UseCase.X509UseCaseCrlVerifySignature:
          case X509UseCase.X509UseCaseUserAuthentication:
            // For encryption and verification use cases every certificate must be valid: one
            // expired entry among three throws, and the message names that certificate's subject.
            foreach (X509Certificate2 current in certs)
            {
              if (!(timeOfUse < current.NotBefore | timeOfUse > current.NotAfter))
                continue;
              throw new X509UsageException(useCase, Resources.Error_CertificateExpired + " (" + current.SubjectName.Name + ")");
            }
            break;
          case X509UseCase.X509UseCaseStoredMessageSigning:
          case X509UseCase.X509UseCaseProjectSign:
          case X509UseCase.X509UseCaseBootProjectSigning:
          case X509UseCase.X509UseCaseCrlSigning:
            // For signing only one certificate is checked. With several, it is the first one whose
            // key-usage extension includes DigitalSignature; otherwise it is the first in the
            // collection.
            X509Certificate2 x509Certificate2 = (X509Certificate2) null;
            if (certs.Count > 1)
            {
              foreach (X509Certificate2 current in certs)
              {
                if (current.Extensions != null)
                {
                  foreach (X509Extension current1 in current.Extensions)
                  {
                    if (current1 is X509KeyUsageExtension && ((X509KeyUsageExtension) current1).KeyUsages.HasFlag(X509KeyUsageFlags.DigitalSignature))
                    {
                      x509Certificate2 = current;
                      break;
                    }
                  }
                }
                if (x509Certificate2 != null)
                  break;
              }
            }
            if (x509Certificate2 == null)
              x509Certificate2 = certs[0];
            // The validity bounds are inclusive: a timeOfUse equal to NotBefore or NotAfter
            // passes.
            if (timeOfUse >= x509Certificate2.NotBefore && !(timeOfUse > x509Certificate2.NotAfter))
              break;
            throw new X509UsageException(useCase, string.Format(Resources.Error_SignatureNotInValidityPeriod, (object) x509Certificate2.Subject));
        }
      }
    }

    /// <summary>
    /// Timestamps come from the local clock in UTC, whatever the use case.
    /// </summary>
    public DateTime GetUtcTimeStamp(X509UseCase useCase) => DateTime.UtcNow;

    public Oid DigestAlgorithm => Constants.OID_DIGEST_ALGORITHM_SHA256;

    public Oid EncryptionAlgorithm => Constants.OID_ENCRYPTION_ALGORITHM_AES256;

    /// <summary>
    /// Resolves each thumbprint through GetCertForThumbprint and skips any that are not found or
    /// throw. The result is null, not an empty collection, when the list is null or nothing
    /// resolves.
    /// </summary>
    public X509Certificate2Collection CollectCertificates(
      X509UseCase useCase,
      IList<string> thumbprints)
    {
      X509Certificate2Collection certificates = (X509Certificate2Collection) null;
      if (thumbprints != null)
      {
        foreach (string thumbprint in (IEnumerable<string>) thumbprints)
        {
          try
          {
            X509Certificate2 certForThumbprint = this.GetCertForThumbprint(useCase, thumbprint);
            if (certForThumbprint != null)
            {
              if (certificates == null)
                certificates = new X509Certificate2Collection();
              certificates.Add(certForThumbprint);
            }
          }
          catch
          {
          }
        }
      }
      return certificates;
    }

    /// <summary>
    /// Returns false if the certificate is unusable for the use case, with the out flags giving the
    /// reason. A null certificate returns true with both flags false.
    /// </summary>
    public bool VerifyCertificate(
      X509UseCase useCase,
      X509Certificate2 cert,
      DateTime timeOfUse,
      out bool bExpired,
      out bool bWrongKeyUsage)
    {
      bExpired = false;
      bWrongKeyUsage = false;
      bool flag = true;
      if (cert != null)
      {
        // Project decryption skips the validity-period check, so expired certificates can still
        // decrypt existing projects.
        if (useCase != X509UseCase.X509UseCaseProjectDecryption && (timeOfUse < cert.NotBefore || timeOfUse > cert.NotAfter))
        {
          flag = false;
          bExpired = true;
        }
        // Communication to a target starts as rejected and is accepted only if an
        // enhanced-key-usage extension contains the server-authentication usage.
        if (useCase == X509UseCase.X509UseCaseCommunicationToTarget)
        {
          flag = false;
          bWrongKeyUsage = true;
          if (cert.Extensions != null)
          {
            X509ExtensionEnumerator enumerator = cert.Extensions.GetEnumerator();
            while (enumerator.MoveNext())
            {
              X509Extension current = enumerator.Current;
              if (current is X509EnhancedKeyUsageExtension && ((X509EnhancedKeyUsageExtension) current).EnhancedKeyUsages[Constants.KEY_USAGE_SERVER_AUTHENTICATION] != null)
              {
                flag = true;
                bWrongKeyUsage = false;
              }
            }
          }
        }
        else
        {
          // For other use cases, a certificate with no key-usage extension is accepted unchanged,
          // since the list is then empty.
          List<X509KeyUsageExtension> list = cert.Extensions.OfType<X509KeyUsageExtension>().ToList<X509KeyUsageExtension>();
          if (list != null && list.Count > 0)
          {
            bWrongKeyUsage = true;
            X509KeyUsageFlags keyUsageFlags = X509KeyUsageFlags.None;
            // Chooses the key-usage bits that satisfy the use case. Any one bit is enough, because
            // the test below only asks whether the masks overlap. Use cases not listed return the
            // current result without a key-usage check.
            switch (useCase)
            {
              case X509UseCase.X509UseCaseEncryptedMessageEncryption:
              case X509UseCase.X509UseCaseProjectDecryption:
              case X509UseCase.X509UseCaseBootProjectEncryption:
              case X509UseCase.X509UseCaseProjectEncryption:
                keyUsageFlags = X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.DataEncipherment;
                break;
              case X509UseCase.X509UseCaseUserAuthentication:
                keyUsageFlags = X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.NonRepudiation | X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.KeyAgreement;
                break;
              case X509UseCase.X509UseCaseStoredMessageSignatureVerification:
              case X509UseCase.X509UseCaseStoredMessageSigning:
              case X509UseCase.X509UseCaseProjectVerifySignature:
              case X509UseCase.X509UseCaseProjectSign:
              case X509UseCase.X509UseCaseCrlVerifySignature:
              case X509UseCase.X509UseCaseCrlSigning:
              case X509UseCase.X509UseCaseBootProjectSigning:
              case X509UseCase.X509UseCaseBootProjectAuthentication:
                keyUsageFlags = X509KeyUsageFlags.DigitalSignature;
                break;
              default:
                return flag;
            }
            foreach (X509KeyUsageExtension keyUsageExtension in list)
            {
              // Example: for ProjectSign the mask is DigitalSignature. An extension with only
              // KeyEncipherment gives zero overlap, so bWrongKeyUsage stays true and flag becomes
              // false.
              if ((keyUsageExtension.KeyUsages & keyUsageFlags) > X509KeyUsageFlags.None)
              {
                bWrongKeyUsage = false;
                break;
              }
              if (bWrongKeyUsage)
                flag = false;
            }
          }
        }
      }
      return flag;
    }

    /// <summary>
    /// Looks up a certificate by thumbprint and reports the name of the store that held it. A null
    /// or empty thumbprint searches nothing and returns null with an empty store name.
    /// </summary>
    public X509Certificate2 GetCertForThumbprint(
      X509UseCase useCase,
      string stThumbprint,
      out string stStoreName)
    {
      StoreLocation currentUser = StoreLocation.CurrentUser;
      X509Store x509Store = (X509Store) null;
      stStoreName = string.Empty;
      bool flag = false;
      // Use cases tied to controllers look first in the "Controller Certificates" store. If that
      // fails or finds nothing, break falls through to the generic store search.
      switch (useCase)
      {
        case X509UseCase.X509UseCaseUserAuthenticationServer:
        case X509UseCase.X509UseCaseCommunicationToTarget:
        case X509UseCase.X509UseCaseBootProjectEncryption:
          try
          {
            x509Store = new X509Store("Controller Certificates", currentUser);
            x509Store.Open(OpenFlags.OpenExistingOnly);
            flag = true;
            X509Certificate2Collection certificate2Collection = (X509Certificate2Collection) null;
            if (!string.IsNullOrEmpty(stThumbprint))
              certificate2Collection = x509Store.Certificates.Find(X509FindType.FindByThumbprint, (object) stThumbprint, false);
            // Only an exact single match is accepted; zero or several matches count as not found
            // in that store.
            if (certificate2Collection != null && certificate2Collection.Count == 1)
            {
              stStoreName = "Controller Certificates";
              return certificate2Collection[0];
            }
            break;
          }
          catch
          {
            break;
          }
          finally
          {
            if (x509Store != null & flag)
              x509Store.Close();
          }
      }
      for (int index = 0; index < this._storeNames.Length; ++index)
      {
        // flag is reset for each store so that a failed Open is not followed by a Close from the
        // previous iteration.
        flag = false;
        try
        {
          x509Store = new X509Store(this._storeNames[index], currentUser);
          x509Store.Open(OpenFlags.OpenExistingOnly);
          flag = true;
          X509Certificate2Collection certificate2Collection = (X509Certificate2Collection) null;
          if (!string.IsNullOrEmpty(stThumbprint))
            certificate2Collection = x509Store.Certificates.Find(X509FindType.FindByThumbprint, (object) stThumbprint, false);
          if (certificate2Collection != null && certificate2Collection.Count == 1)
          {
            // For the standard stores the reported name is the StoreName enum value's name, such
            // as "My".
            stStoreName = this._storeNames[index].ToString();
            return certificate2Collection[0];
          }
        }
        catch
        {
        }
        finally
        {
          if (x509Store != null & flag)
            x509Store.Close();
        }
      }
      return (X509Certificate2) null;
    }

    /// <summary>
    /// Reacts to invalid-signature warnings by setting e.ThrowException, which tells the raiser
    /// whether to abort. It does nothing when the current user is not an X509User.
    /// </summary>
    private void OnX509InvalidSignatureWarning(object sender, X509InvalidSignatureEventArgs e)
    {
      if (!(SecurityManager.Singleton.CurrentUser is X509User currentUser))
        return;
      string message = e.Message;
      if (e.UseCase == X509UseCase.X509UseCaseProjectSign)
      {
        // When signatures are enforced, signing with an invalid signature shows the error and
        // aborts without asking.
        if (currentUser.IsProjectSignatureEnforced)
        {
          string strMessage = string.Format(Resources.Error_InvalidFileSignature, (object) e.FileName);
          APEnvironment.MessageService.Error(strMessage, "Error_InvalidFileSignature");
          e.ThrowException = true;
        }
        else
        {
          string str = message + Environment.NewLine + Environment.NewLine + Resources.Prompt_SignatureInvalid_OpenPrimaryProjectAnyway;
          // Otherwise the user chooses: the default answer No aborts, and Yes continues despite
          // the invalid signature.
          if (APEnvironment.MessageService.Prompt(str, PromptChoice.YesNo, PromptResult.No, "Prompt_Error_MissingSignature_PrimaryProject") == PromptResult.Yes)
          {
            e.ThrowException = false;
          }
          else
          {
            e.ThrowException = true;
            return;
          }
        }
      }
      else if (e.UseCase == X509UseCase.X509UseCaseProjectVerifySignature && currentUser.IsProjectSignatureEnforced)
      {
        APEnvironment.MessageService.Error(message, "Error_InvalidFileSignature");
        e.ThrowException = true;
      }
    }

    /// <summary>
    /// Prompts about missing certificates and cancels the running operation by throwing when the
    /// user answers No, the default answer.
    /// </summary>
    private void OnX509CertificateUsageError(
      object sender,
      X509CertificateWarningEventArgs e)
    {
      if (e.UseCase == X509UseCase.X509UseCaseProjectDecryption && e.MissingCertificates != null && e.MissingCertificates.Count > 0)
      {
        string stContent = string.Empty;
        // Each missing certificate name goes on its own line, so the prompt shows one entry per
        // line after the info text.
        foreach (string missingCertificate in e.MissingCertificates)
          stContent = stContent + Environment.NewLine + missingCertificate;
        string str = string.Format(Resources.Prompt_MissingCertificates_PrimaryProject, (object) e.Info, (object) stContent);
        if (APEnvironment.MessageService.Prompt(str, PromptChoice.YesNo, PromptResult.No, "Prompt_MissingCertificates_PrimaryProject") == PromptResult.No)
          throw new SilentOperationCancelledException((Exception) null);
      }
      else
      {
        // The save prompt applies only to project encryption warnings raised by the object
        // manager; all other warnings are ignored.
        if (e.UseCase != X509UseCase.X509UseCaseProjectEncryption || sender != (object) APEnvironment.ObjectMgr)
          return;
        string message = string.Format(Resources.Prompt_PrimaryProjectSave_NoCertificates, (object) e.Info);
        if (APEnvironment.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.No, "Prompt_Error_MissingCertificates_PrimaryProject") == PromptResult.No)
          throw new SilentOperationCancelledException((Exception) null);
      }
    }

    /// <summary>
    /// Returns the first user stored in the options XML, or null if there are none or reading
    /// fails, since any exception is swallowed.
    /// </summary>
    internal X509User LoadActiveUserFromOptions()
    {
      try
      {
        IList<X509User> x509UsersFromOptionXml = Options.ReadX509UsersFromOptionXml();
        if (x509UsersFromOptionXml != null)
        {
          if (x509UsersFromOptionXml.Count > 0)
            return x509UsersFromOptionXml[0];
        }
      }
      catch
      {
      }
      return (X509User) null;
    }

    /// <summary>
    /// Copies a certificate into the "Controller Certificates" store of the current user. A null
    /// certificate is ignored and all errors are swallowed.
    /// </summary>
    internal static void AddCertToStore(X509Certificate2 cert, X509UseCase useCase)
    {
      if (cert == null)
        return;
      bool flag = false;
      X509Store x509Store = (X509Store) null;
      try
      {
        // An empty friendly name is filled in on the passed certificate object itself, and only
        // for communication and boot-project encryption.
        if (string.IsNullOrEmpty(cert.FriendlyName))
        {
          if (useCase == X509UseCase.X509UseCaseCommunicationToTarget)
            cert.FriendlyName = Resources.FriendlyName_EncryptedCommunication;
          else if (useCase == X509UseCase.X509UseCaseBootProjectEncryption)
            cert.FriendlyName = Resources.FriendlyName_EncryptedDownload;
        }
        x509Store = new X509Store("Controller Certificates", StoreLocation.CurrentUser);
        // Opened read-write without OpenExistingOnly, so the store is created if it does not yet
        // exist.
        x509Store.Open(OpenFlags.ReadWrite);
        flag = true;
        X509Certificate2Collection certificate2Collection = x509Store.Certificates.Find(X509FindType.FindByThumbprint, (object) cert.Thumbprint, false);
        // Adding only when the thumbprint is absent keeps the store free of duplicates when the
        // same certificate is added repeatedly.
        if (certificate2Collection == null || certificate2Collection.Count == 0)
          x509Store.Add(cert);
      }
      catch
      {
      }
      finally
      {
        if (x509Store != null & flag)
          x509Store.Close();
      }
    }

    internal void DeleteCertStore()
    {
      int systemStoreLocationShift = 16;
      // The flags combine 16 with 1 shifted left by 16, giving 65552; the call's boolean result is
      // not checked.
      uint flags = (uint) (16 | 1 << systemStoreLocationShift);
      DefaultX509CertificateProvider.CertUnregisterSystemStore("Controller Certificates", flags);
    }
  }

  [TypeGuid("{91923381-2975-4DCB-96A8-C03F33467CEF}")]
  public class DefaultIX509UIService : IX509UIService3, IX509UIService2, IX509UIService
  {
    /// <summary>
    /// Returns the dialog's selection on OK and the unchanged existingCerts on cancel. The project
    /// handle, object GUID and tag are not used.
    /// </summary>
    public X509Certificate2Collection DisplayAndSelectCertificates(
      X509UseCase useCase,
      X509Certificate2Collection existingCerts,
      int nProjectHandle,
      Guid objectGuid,
      object tag)
    {
      CertSelectionDialog certSelectionDialog = new CertSelectionDialog(existingCerts, useCase);
      return certSelectionDialog.ShowDialog((IWin32Window) APEnvironment.FrameForm) == DialogResult.OK ? certSelectionDialog.SelectedCertificates : existingCerts;
    }

    public void DisplayCertificateDetails(X509Certificate2 certificate, IntPtr handle)
    {
      // Nothing is shown when there is no main frame form or no certificate; the given handle
      // becomes the details window's owner.
      if (APEnvironment.FrameForm == null || certificate == null)
        return;
      X509Certificate2UI.DisplayCertificate(certificate, handle);
    }

    public IX509ProjectEncryptionControl ServeProjectEncryptionControl() => (IX509ProjectEncryptionControl) new DefaultProjectEncryptionControl();

    /// <summary>
    /// Maps each bitmap usage to a shared UIHelper bitmap; any usage not listed returns null.
    /// </summary>
    public Bitmap GetStaticBitmap(SecurityBitmapUsage usage)
    {
      switch (usage)
      {
        case SecurityBitmapUsage.Add:
          return UIHelper.BITMAP_SECURITY_ADD;
        case SecurityBitmapUsage.App:
          return UIHelper.BITMAP_GENERIC_APP;
        case SecurityBitmapUsage.ArrowUp:
          return UIHelper.BITMAP_GENERIC_ARROW_UP;
        case SecurityBitmapUsage.Cert:
          return UIHelper.BITMAP_CERT;
        case SecurityBitmapUsage.CertStore:
          return UIHelper.BITMAP_CERT_STORE;
        case SecurityBitmapUsage.CertUntrusted:
          return UIHelper.BITMAP_CERT_UNTRUSTED;
        case SecurityBitmapUsage.CertWithPrivateKey:
          return UIHelper.BITMAP_CERT_PRIV_KEY;
        case SecurityBitmapUsage.Delete:
          return UIHelper.BITMAP_GENERIC_DELETE;
        case SecurityBitmapUsage.DeleteGrey:
          return UIHelper.BITMAP_GENERIC_DELETE_GREY;
        case SecurityBitmapUsage.Device:
          return UIHelper.BITMAP_GENERIC_DEVICE;
        case SecurityBitmapUsage.Empty:
          return UIHelper.BITMAP_EMPTY;
        case SecurityBitmapUsage.OpenCertStore:
          return UIHelper.BITMAP_CERT_STORE_OPEN;
        case SecurityBitmapUsage.Save:
          return UIHelper.BITMAP_GENERIC_SAVE;
        default:
          return (Bitmap) null;
      }
    }

    /// <summary>
    /// Returns the entered user name on OK and null on cancel. The ref flags change only on OK, and
    /// nDaysValid is always 0.
    /// </summary>
    public string ServeUserConfigurationDialog(
      string stExistingUserName,
      string[] stGroups,
      string stCaption,
      bool bIsAddingNewUser,
      bool bUserCanChangeFlags,
      ref bool bUserCanChangePwd,
      ref bool bUserMustChangePwd,
      out string stPassword,
      out string stSelectedGroup,
      out int nDaysValid)
    {
      stPassword = (string) null;
      stSelectedGroup = (string) null;
      string str = (string) null;
      nDaysValid = 0;
      UserConfigurationDialog configurationDialog = new UserConfigurationDialog();
      configurationDialog.Initialize(stCaption, stExistingUserName, stGroups, bIsAddingNewUser, bUserCanChangeFlags, bUserCanChangePwd, bUserMustChangePwd);
      if (DialogResult.OK == configurationDialog.ShowDialog((IWin32Window) APEnvironment.FrameForm))
      {
        str = configurationDialog.UserName;
        stPassword = configurationDialog.Password;
        stSelectedGroup = configurationDialog.SelectedGroup;
        bUserCanChangePwd = configurationDialog.UserCanChangePwd;
        bUserMustChangePwd = configurationDialog.UserMustChangePwd;
      }
      return str;
    }

    public string ServeUserRemovalDialog(
      string stCaption,
      string[] stUserNames,
      bool bEnablePassword,
      out string stPassword)
    {
      // Rejects an empty caption or an empty user list before any out value is assigned.
      if (string.IsNullOrEmpty(stCaption) || stUserNames == null || stUserNames.Length == 0)
        throw new ArgumentException();
      stPassword = (string) null;
      string str = (string) null;
      UserRemovalDialog userRemovalDialog = new UserRemovalDialog();
      userRemovalDialog.Initialize(stCaption, stUserNames, bEnablePassword);
      // The name and password are set only on OK; on cancel both stay null.
      if (DialogResult.OK == userRemovalDialog.ShowDialog((IWin32Window) APEnvironment.FrameForm))
      {
        str = userRemovalDialog.UserName;
        stPassword = userRemovalDialog.Password;
      }
      return str;
    }
  }
}
