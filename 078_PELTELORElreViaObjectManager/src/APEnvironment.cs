using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Static access point to the platform services this plug-in uses. Each member resolves through
	/// the dependency bag, which gets its dependencies injected on first access.
	/// </summary>
	static class APEnvironment
	{
		/// <summary>
		/// Same guid as the injection attribute of BinaryArchiveWriterProvider; the two must be
		/// kept equal by hand.
		/// </summary>
		public static readonly Guid BinaryArchiveWriterTypeGuid = new Guid("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}");
		/// <summary>
		/// Same guid as the injection attribute of BinaryArchiveReaderProvider; the two must be
		/// kept equal by hand.
		/// </summary>
		public static readonly Guid BinaryArchiveReaderTypeGuid = new Guid("{fc219efa-ad09-425e-9f61-dd7d291245d0}");

		/// <summary>The object manager of this plug-in (the system instance of IObjectManager).</summary>
		public static ObjectManager ObjectMgr
		{
			// Cast to the concrete class, so a system IObjectManager of any other class would
			// throw InvalidCastException here.
			get { return (ObjectManager)s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static IEngine10 Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IMessageService2 MessageService
		{
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		/// <summary>The security manager; when no plug-in serves one, nothing is supported and nothing is enforced.</summary>
		public static ISecurityManager3 SecurityMgr
		{
			// The fallback is one shared instance, so callers never get null from this property.
			get { return s_bag.Value.SecurityMgrProvider.Value ?? NoSecurityManager.Instance; }
		}

		public static string ProfileName
		{
			get { return s_bag.Value.ProfileInformation.ProfileName; }
		}

		public static Profile Profile
		{
			get { return s_bag.Value.ProfileInformation.Profile; }
		}

		public static IEnumerable<IObjectNameConflictChecker> ObjectNameConflictCheckers
		{
			get { return s_bag.Value.ObjectNameConflictCheckersProvider.Value; }
		}

		public static IEnumerable<IProjectConverterFactory> CreateProjectConverterFactories()
		{
			// The provider's Create is called on every call; the factories are not cached here.
			return s_bag.Value.ProjectConverterFactoriesProvider.Create();
		}

		/// <summary>Throws when no loaded plug-in has a type of that guid.</summary>
		public static TypeInformation GetTypeInformation(Guid typeGuid)
		{
			TypeInformation typeInformation = s_bag.Value.AnyTypeInfo.GetTypeInformation(typeGuid);
			if (null == typeInformation)
				throw new ArgumentException("No type of guid " + typeGuid.ToString("B") + " is loaded.", "typeGuid");
			return typeInformation;
		}

		public static IArchiveReader CreateBinaryArchiveReader()
		{
			return s_bag.Value.BinaryArchiveReaderProvider.Create();
		}

		public static IArchiveReader CreateNewBinaryArchiveReader()
		{
			return s_bag.Value.NewBinaryArchiveReaderProvider.Create();
		}

		public static IArchiveWriter2 CreateBinaryArchiveWriter()
		{
			return s_bag.Value.BinaryArchiveWriterProvider.Create();
		}

		public static IArchiveWriter2 CreateNewBinaryArchiveWriter()
		{
			return s_bag.Value.NewBinaryArchiveWriterProvider.Create();
		}

		/// <summary>
		/// The writer implementation is chosen by its type guid, through the provider.
		/// </summary>
		public static IArchiveWriter CreateArchiveWriter(Guid archiveWriterTypeGuid)
		{
			return s_bag.Value.ArchiveWriterProvider.Create(archiveWriterTypeGuid);
		}

		public static IArchiveReader CreateArchiveReader(Guid archiveReaderTypeGuid)
		{
			return s_bag.Value.ArchiveReaderProvider.Create(archiveReaderTypeGuid);
		}

		/// <summary>
		/// Lazy in its default mode builds the bag only once, even when several threads touch
		/// APEnvironment first. An exception thrown by the constructor is cached and rethrown on
		/// every later access.
		/// </summary>
		static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>
	/// Holds the injected providers; the component model fills them in the constructor.
	/// </summary>
	class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs inside the constructor, so every provider property is set before the
			// Lazy hands the bag out.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageService2> MessageServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ISecurityManager3> SecurityMgrProvider { get; private set; }

		[InjectActiveProfile]
		public IProfileInformation ProfileInformation { get; private set; }

		[InjectAnyTypeInformation]
		public IAnyTypeInformation AnyTypeInfo { get; private set; }

		[InjectMultipleInstances(Shared = true)]
		public ISharedMultipleInstancesProvider<IObjectNameConflictChecker> ObjectNameConflictCheckersProvider { get; private set; }

		[InjectMultipleInstances]
		public IMultipleInstancesProvider<IProjectConverterFactory> ProjectConverterFactoriesProvider { get; private set; }

		[InjectSpecificInstance("{fc219efa-ad09-425e-9f61-dd7d291245d0}")]
		public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

		[InjectSpecificInstance("{786C81E3-E4AF-43b8-A8E3-C458229C1E85}")]
		public ISingleInstanceProvider<IArchiveReader> NewBinaryArchiveReaderProvider { get; private set; }

		[InjectSpecificInstance("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}")]
		public ISingleInstanceProvider<IArchiveWriter2> BinaryArchiveWriterProvider { get; private set; }

		[InjectSpecificInstance("{0ac4fa61-b0f0-45ad-ac61-149faa314427}")]
		public ISingleInstanceProvider<IArchiveWriter2> NewBinaryArchiveWriterProvider { get; private set; }

		[InjectAnyInstance]
		public IAnyInstanceProvider<IArchiveWriter> ArchiveWriterProvider { get; private set; }

		[InjectAnyInstance]
		public IAnyInstanceProvider<IArchiveReader> ArchiveReaderProvider { get; private set; }

		/// <summary>
		/// Nothing is left to do after injection, because the bag only holds the providers.
		/// </summary>
		public void InjectionComplete()
		{
		}
	}

	/// <summary>
	/// Stands for the security manager when no plug-in serving one (040) is loaded: no certificate use case is
	/// supported or enforced and no user is logged in, so projects are neither signed nor
	/// certificate-encrypted.
	/// </summary>
	class NoSecurityManager : ISecurityManager3, IX509CertificateProvider
	{
		/// <summary>
		/// One stateless instance serves every caller.
		/// </summary>
		public static readonly NoSecurityManager Instance = new NoSecurityManager();

		public IX509CertificateProvider X509CertificateProvider
		{
			// The class is its own certificate provider, so both interfaces answer from this
			// object.
			get { return this; }
		}

		public IX509UIProvider X509UIProvider
		{
			get { return null; }
		}

		public IX509CurrentUser CurrentUser
		{
			get { return null; }
			// Reading gives null because no user is logged in; setting a user is refused.
			set { throw new NotSupportedException("No security manager is loaded."); }
		}

		public ITlsCommunicationValidator GetTlsCommunicationValidator(string stNodeName, PELTELOR.ElreVia.Core.Device.IDeviceIdentification ident, Guid objectGuid)
		{
			return null;
		}

		public Stream LoadEncryptedStream(X509Certificate2 certWithPrivateKey, Stream inputStream, string stStreamName, out IList<X509Certificate2> x509CircleOfTrust, out IList<string> missingCertificates)
		{
			// Without a security manager, encrypted projects can be neither opened nor saved. Both
			// methods report the EncryptProject use case.
			throw new X509UsageException(X509UseCase.EncryptProject, "No security manager is loaded.");
		}

		public void SaveEncryptedStream(Stream streamToEncrypt, IList<X509Certificate2> circleOfTrust, Stream outputStream)
		{
			throw new X509UsageException(X509UseCase.EncryptProject, "No security manager is loaded.");
		}

		/// <summary>
		/// Every signing and encrypting method fails with the use case it was called for.
		/// </summary>
		public byte[] SignBytesPkcs7(X509UseCase useCase, X509Certificate2 certWithPrivateKey, byte[] bytesToSign, string stSource, out DateTime timestamp)
		{
			throw new X509UsageException(useCase, "No security manager is loaded.");
		}

		public byte[] SignAndEncryptBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, X509Certificate2Collection certsForEncryption, byte[] bytesToSignAndEncrypt, string stSource, out byte[] signature)
		{
			throw new X509UsageException(useCase, "No security manager is loaded.");
		}

		public byte[] EncryptBytesAES(X509UseCase useCase, byte[] key, byte[] input, string stSource, out byte[] IV, out byte[] HMAC)
		{
			throw new X509UsageException(useCase, "No security manager is loaded.");
		}

		public byte[] SignBytesCms(X509UseCase useCase, X509Certificate2 certForSigning, byte[] bytesToSign, string stSource)
		{
			throw new X509UsageException(useCase, "No security manager is loaded.");
		}

		/// <summary>Nobody hears the warning, so an enforced use case cannot be satisfied.</summary>
		public void RaiseX509CertificateWarning(object sender, X509CertificateWarningEventArgs e)
		{
			throw new X509UsageException(X509UseCase.EncryptProject, "No security manager is loaded.");
		}

		#region IX509CertificateProvider

		public System.Security.Cryptography.Oid DigestAlgorithm
		{
			get { return null; }
		}

		public System.Security.Cryptography.Oid EncryptionAlgorithm
		{
			get { return null; }
		}

		/// <summary>No certificate is trusted.</summary>
		public IList<X509Certificate2> GetX509CircleOfTrust(X509UseCase useCase, object arg1)
		{
			// A new empty list on each call, so a caller that adds to it changes nothing for later
			// callers.
			return new List<X509Certificate2>();
		}

		public X509Certificate2 GetCertForThumbprint(X509UseCase useCase, string stThumbprint)
		{
			return null;
		}

		public bool IsUseCaseEnforced(X509UseCase useCase)
		{
			// Both checks answer false for every use case.
			return false;
		}

		public bool IsUseCaseSupported(X509UseCase useCase)
		{
			return false;
		}

		public void ValidateCertificates(X509UseCase useCase, X509Certificate2Collection certificates, DateTime signingTime)
		{
			throw new X509UsageException(useCase, "No security manager is loaded.");
		}

		public DateTime GetUtcTimeStamp(X509UseCase useCase)
		{
			// Returns the local clock's current UTC time.
			return DateTime.UtcNow;
		}

		public void Initialize(ISecurityManager securityManager)
		{
		}

		#endregion
	}
}
