/*
 * Integration tests for the security manager, which the engine's component manager serves as a
 * system instance. The constructor initializes the engine, takes the manager and remembers its
 * current user. Dispose restores that user, closes any project a test opened and deletes the
 * temporary folder, so tests that change the user or create projects leave nothing behind. The
 * tests cover how the manager is wired into the object manager and the command system, PKCS#7
 * signing with and without an enforcing profile, project encryption for a circle of trust, AES
 * counter mode with an HMAC, user profiles in the options, and the project encryption control.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.SecurityManager;
using PELTELOR.ElreVia.SecurityManager.UI;
using Tests.P078;
using Xunit;

namespace Tests.P040
{
    /// <summary>The security manager (040) as the host creates it and the object manager uses it.</summary>
    [Collection("Projects of the engine")]
    public class SecurityManagerTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "040-" + Guid.NewGuid().ToString("N"));
        readonly SecurityManager _sm;
        readonly IX509CurrentUser _previousUser;
        IProject _project;

        public SecurityManagerTests()
        {
            SystemInstances.Engine.Initialize();
            _sm = (SecurityManager)ComponentManager.Singleton.GetSystemInstance<ISecurityManager3>();
            // Saved so Dispose can put it back after a test sets an enforcing profile.
            _previousUser = _sm.CurrentUser;
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            _sm.CurrentUser = _previousUser;
            if (_project != null)
                _project.Close();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void TheSecurityManagerIsTheSystemInstanceTheObjectManagerUses()
        {
            // The singleton, the object manager's reference and the system instance must be one
            // object, so a setting made through any of them applies to all.
            Assert.Same(_sm, SecurityManager.Singleton);
            Assert.Same(_sm, PELTELOR.ElreVia.ObjectManager.APEnvironment.SecurityMgr);
            Assert.IsType<DefaultX509CertificateProvider>(_sm.X509CertificateProvider);
            Assert.IsType<DefaultX509UIProvider>(_sm.X509UIProvider);
            // For these arguments the default validator singleton comes back.
            Assert.Same(DefaultTlsCommunicationValidator.Singleton, _sm.GetTlsCommunicationValidator("node", null, Guid.Empty));
            // Each other class with a type guid is created by it; the security manager itself is the system instance.
            foreach (Type type in typeof(SecurityManager).Assembly.GetTypes().Where(t => TypeGuidAttribute.FromType(t) != null && !t.IsDefined(typeof(SystemInterfaceAttribute), false)))
                Assert.IsType(type, ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(type).Guid));
        }

        [Fact]
        public void TheCommandOpensTheSecurityScreenInTheFrame()
        {
            string[] arguments;
            // FindBatchCommand resolves the two words to the command and fills arguments, which
            // are then passed to ExecuteBatch.
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(new[] { "security_manager", "show_security_screen" }, out arguments);
            Assert.IsType<ShowSecurityScreenCommand>(command);
            Assert.True(command.IsVisible(false));
            Assert.False(command.IsVisible(true));
            var engine = (Engine)SystemInstances.Engine;
            // A fresh frame gives the command somewhere to open its view. The finally block
            // disposes the frame and clears it, so other tests see no frame.
            engine.Frame = new Frame();
            try
            {
                command.ExecuteBatch(arguments);
                // Exactly one view from the security screen factory must be open, and its user tab
                // must be built.
                var screen = Assert.IsType<SecurityScreen>(Assert.Single(engine.Frame.GetViews(SecurityViewFactory.SECURITY_SCREEN_FACTORY)));
                Assert.NotNull(screen.UserTab);
            }
            finally
            {
                ((IDisposable)engine.Frame).Dispose();
                engine.Frame = null;
            }
        }

        [Fact]
        public void SignedBytesVerifyAndAChangedByteIsRefusedWhereSignaturesAreEnforced()
        {
            byte[] data = { 1, 2, 3, 4 };
            DateTime timestamp;
            // Signing returns the timestamp it wrote. Verification must report that time within a
            // second, A's subject as the signer, and A as the only certificate.
            byte[] signature = _sm.SignBytesPkcs7(X509UseCase.X509UseCaseProjectSign, Certificates.A, data, "P", out timestamp);
            string stSigner;
            X509Certificate2Collection certs;
            DateTime signed;
            _sm.VerifySignedBytesPkcs7(X509UseCase.X509UseCaseProjectSign, "P", data, signature, out stSigner, out certs, out signed);
            Assert.Equal("Security Test A", stSigner);
            Assert.Equal(Certificates.A.Thumbprint, Assert.Single(certs.Cast<X509Certificate2>()).Thumbprint);
            Assert.Equal(timestamp, signed, TimeSpan.FromSeconds(1));

            // Without a profile that enforces signatures a wrong signature is only reported.
            var warnings = new List<X509InvalidSignatureEventArgs>();
            EventHandler<X509InvalidSignatureEventArgs> handler = (sender, e) => warnings.Add(e);
            _sm.X509InvalidSignatureWarning += handler;
            try
            {
                byte[] changed = { 1, 2, 3, 5 };
                // With one byte changed, verification does not throw. It returns null certificates
                // and raises exactly one warning, which names the file P.
                _sm.VerifySignedBytesPkcs7(X509UseCase.X509UseCaseProjectSign, "P", changed, signature, out stSigner, out certs, out signed);
                Assert.Null(certs);
                Assert.Equal("P", Assert.Single(warnings).FileName);

                // A profile that enforces project signatures turns that same failure, and a
                // missing signature, into X509UsageException.
                _sm.CurrentUser = new X509User("Signer", "", "", "") { IsProjectSignatureEnforced = true };
                Assert.Throws<X509UsageException>(() => _sm.VerifySignedBytesPkcs7(X509UseCase.X509UseCaseProjectSign, "P", changed, signature, out stSigner, out certs, out signed));
                Assert.Throws<X509UsageException>(() => _sm.VerifySignedBytesPkcs7(X509UseCase.X509UseCaseProjectSign, "P", data, null, out stSigner, out certs, out signed));
            }
            finally
            {
                // The handler is removed in finally so that later tests on the shared manager add
                // nothing to this list.
                _sm.X509InvalidSignatureWarning -= handler;
            }
        }

        [Fact]
        public void AProjectEncryptedForACircleOfTrustOpensOnlyForItsMembers()
        {
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Secret.project", new Guid[0]);
            Guid obj = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), new TestObject { Value = 5 }, "Obj", -1);
            // Encryption is enabled for certificate A only, so A is the whole circle of trust.
            SystemInstances.ObjectMgr.EnableX509ProjectEncryption(_project.Handle, new List<X509Certificate2> { Certificates.A });
            Assert.True(_project.Save());
            string path = _project.Path;
            _project.Close();
            _project = null;

            IList<X509Certificate2> circle;
            IList<string> missing;
            // Decrypting with A gives a plain stream that opens as a zip archive holding an entry
            // named after the object guid plus .object.
            using (Stream plain = _sm.LoadEncryptedStream(Certificates.A, File.OpenRead(path), "Secret", out circle, out missing))
                Assert.NotNull(new PELTELOR.ElreVia.Compression.Zip.ZipFile(plain).GetEntry(obj + ".object"));
            // The certificate is in no store of this machine, so the circle lists it as missing.
            Assert.Contains(Certificates.A.Thumbprint, Assert.Single(missing));

            // B is not in the circle, so loading fails and the message names B's subject.
            var error = Assert.Throws<X509UsageException>(() => _sm.LoadEncryptedStream(Certificates.B, File.OpenRead(path), "Secret", out circle, out missing));
            Assert.Contains("Security Test B", error.Message);
            // Opening needs the user's decryption certificate from a store.
            Assert.Throws<X509UsageException>(() => SystemInstances.Engine.Projects.OpenProject(path));
        }

        [Fact]
        public void TheCounterModeEncryptionXorsTheKeyStreamAndMacsTheResult()
        {
            byte[] key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
            // A fixed 32-byte key and 37 input bytes mean three 16-byte blocks, the last holding
            // only 5 bytes, so the partial tail is checked too.
            byte[] input = Enumerable.Range(0, 37).Select(i => (byte)(i * 7)).ToArray();
            byte[] iv, hmac;
            byte[] output = _sm.EncryptBytesAES(X509UseCase.L7MessageProtection, key, input, "App", out iv, out hmac);

            // ECB without padding, applied to one block, is the bare AES block function. It builds
            // the key stream: each counter block is encrypted and XORed with up to 16 input bytes.
            using (var aes = new AesManaged { Mode = CipherMode.ECB, Padding = PaddingMode.None, Key = key })
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] counter = (byte[])iv.Clone();
                for (int offset = 0; offset < input.Length; offset += 16)
                {
                    // Encrypts a copy of the current counter value; the counter itself is only
                    // changed by the loop below.
                    byte[] stream = encryptor.TransformFinalBlock(counter, 0, 16);
                    for (int i = offset; i < Math.Min(offset + 16, input.Length); i++)
                        Assert.Equal((byte)(input[i] ^ stream[i - offset]), output[i]);
                    // Increments the counter as a big-endian number. The last byte goes up, and a
                    // wrap to zero carries into the byte before, so 00 FF at the end becomes 01
                    // 00.
                    for (int i = 15; i >= 0 && ++counter[i] == 0; i--)
                    {
                    }
                }
            }
            // The MAC is HMAC-SHA256 over the ciphertext, not the input, using the same key.
            Assert.Equal(new HMACSHA256(key).ComputeHash(output), hmac);
        }

        [Fact]
        public void UserProfilesAreStoredInTheOptionsAndReadBack()
        {
            // The root key is taken first so that finally can delete what the test writes below
            // it.
            IOptionKey root = SystemInstances.OptionStorage.GetRootKey(OptionRoot.User);
            try
            {
                // With no stored profiles, the list holds a single profile named after the current
                // user.
                Assert.Equal(Environment.UserName, Assert.Single(Options.ReadX509UsersFromOptionXml()).Name);

                // A name containing <, & and > checks that writing and reading the XML keep it
                // intact.
                var user = new X509User("A <&> B", "S1", "C1", "U1") { IsProjectEncryptionEnforced = true, IsBootAppSignatureEnforced = true };
                Options.WriteX509ToOptionXml(new[] { user, new X509User("Second", "", "", "") });
                IList<X509User> read = Options.ReadX509UsersFromOptionXml();
                Assert.Equal(new[] { "A <&> B", "Second" }, read.Select(u => u.Name));
                Assert.Equal(new[] { "S1", "C1", "U1" }, new[] { read[0].SignatureThumbprint, read[0].CryptoThumbprint, read[0].UserAuthenticationThumbprint });
                Assert.True(read[0].IsProjectEncryptionEnforced);
                // A signed boot application needs boot application encryption.
                Assert.False(read[0].IsBootAppSignatureEnforced);

                // The first stored profile is the one the security manager takes at start.
                Assert.Equal("A <&> B", new DefaultX509CertificateProvider().LoadActiveUserFromOptions().Name);

                // A profile that lacks one of its certificates makes the whole list unreadable.
                Options.UserProfiles = "<SecurityUserProfiles><UserProfile><Name>X</Name><CertDigitalSignature/></UserProfile></SecurityUserProfiles>";
                // After the malformed list, reading falls back to the single default profile.
                Assert.Equal(Environment.UserName, Assert.Single(Options.ReadX509UsersFromOptionXml()).Name);
            }
            finally
            {
                // Removes the user options subkey under this guid so the written profiles do not
                // stay around for other tests.
                root.DeleteSubKey("{6B58B95A-BCC3-40A4-8C3A-BE8DAA60FFF1}");
            }
        }

        [Fact]
        public void TheProjectEncryptionControlEncryptsTheProjectForItsCertificates()
        {
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Control.project", new Guid[0]);
            // The control comes from the UI provider and reads the project's settings in
            // Initialize. It is initialized again after encryption is enabled so that it picks up
            // the new circle.
            IX509ProjectEncryptionControl control = _sm.X509UIProvider.ServeProjectEncryptionControl();
            control.Initialize(_project.Handle);
            string stMessage = null;
            System.Windows.Forms.Control failed = null;
            // For a project without encryption, Save fails and fills in a message.
            Assert.False(control.Save(ref stMessage, ref failed));
            Assert.NotNull(stMessage);

            SystemInstances.ObjectMgr.EnableX509ProjectEncryption(_project.Handle, new List<X509Certificate2> { Certificates.A, Certificates.B });
            control.Initialize(_project.Handle);
            ((DefaultProjectEncryptionControl)control).Certificates.RemoveAt(1);
            Assert.True(control.Save(ref stMessage, ref failed));
            Assert.Equal(new[] { Certificates.A.Thumbprint }, SystemInstances.ObjectMgr.GetX509CircleOfTrust(_project.Handle).Select(c => c.Thumbprint));
        }
    }
}
