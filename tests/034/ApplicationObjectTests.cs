/*
 * Unit tests for the application object and its helpers. Almost every object is built through the
 * component manager from a type guid, and only the encryption test uses new. SaveAndReadBack is
 * the shared round trip: it writes an object to an in-memory stream with an archive writer,
 * rewinds the stream and loads it with an archive reader, so a test can compare each property
 * before and after. The tests cover the factory's defaults and stored settings, the kind of hidden
 * applications, how the encryption flags follow the firm code and the thumbprints, the info
 * property's key list, and the property page factories.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using Xunit;

namespace Tests.P034
{
    public class ApplicationObjectTests
    {
        internal static T Create<T>(string stTypeGuid)
        {
            // Whatever the component manager returns for the guid is cast to T, so a guid of the
            // wrong kind surfaces as an InvalidCastException in the calling test.
            return (T)ComponentManager.Singleton.CreateInstance(new Guid(stTypeGuid));
        }

        /// <summary>Saves the object with the archive writer the parts use and reads it back.</summary>
        internal static T SaveAndReadBack<T>(T obj) where T : IArchivable
        {
            var stream = new MemoryStream();
            var writer = Create<IArchiveWriter>("{0ac4fa61-b0f0-45ad-ac61-149faa314427}");
            writer.Initialize(stream, null);
            writer.Save(obj);
            // The writer leaves the position at the end of what it wrote, so without rewinding the
            // reader would start past the data.
            stream.Position = 0;
            var reader = Create<IArchiveReader>("{786C81E3-E4AF-43b8-A8E3-C458229C1E85}");
            reader.Initialize(stream);
            // Load returns a plain object; the cast gives the test back the type it saved.
            return (T)reader.Load();
        }

        [Fact]
        public void TheFactoryMakesAnApplicationWhoseSettingsAreSavedAndReadBack()
        {
            var factory = Create<IObjectFactory>("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}");
            var app = (ApplicationObject)factory.Create();
            // Each factory call gives its application a fresh, non-empty NetVarGVLGuid, so two
            // calls never share one.
            Assert.NotEqual(Guid.Empty, app.NetVarGVLGuid);
            Assert.NotEqual(app.NetVarGVLGuid, ((ApplicationObject)factory.Create()).NetVarGVLGuid);
            // A new application reports -1 here before anything is set.
            Assert.Equal(-1, app.SizeForDynamicMemory);
            app.SizeForDynamicMemory = 4096;
            app.TargetMemorySize = 100000;
            app.OverrideTargetMemorySizes = true;
            app.ProductCode = 7;
            app.SetEncryptedDownloadX509Thumbprints(new[] { "AB12" });
            app.BootApplicationSettings.CreateBootApplicationOnDownload = true;

            // Everything set above must survive the round trip, including the thumbprint list and
            // the one boot flag that was switched on.
            var read = SaveAndReadBack(app);

            Assert.Equal(app.NetVarGVLGuid, read.NetVarGVLGuid);
            Assert.Equal(4096, read.SizeForDynamicMemory);
            Assert.Equal(100000, read.TargetMemorySize);
            Assert.True(read.OverrideTargetMemorySizes);
            Assert.Equal(7u, read.ProductCode);
            Assert.Equal(new[] { "AB12" }, read.EncryptedDownloadX509Thumbprints);
            Assert.True(read.BootApplicationSettings.CreateBootApplicationOnDownload);
            // The second boot flag was never set, so it must come back false even though its
            // sibling came back true.
            Assert.False(read.BootApplicationSettings.CreateBootApplicationOnOnlineChange);
        }

        [Theory]
        [InlineData("{6C18428F-9489-4435-BFC1-E25CB7497787}", true)]
        [InlineData("{B6BB8495-F8DE-43C6-B51E-F5AE5811EAE0}", false)]
        public void HiddenApplicationsKeepTheirKindWhenReadBack(string stTypeGuid, bool bTransient)
        {
            // Each guid creates a hidden application directly, without a factory. Only the first
            // kind is expected to be transient, and that difference has to come through the
            // archive.
            var read = SaveAndReadBack(Create<ApplicationObject>(stTypeGuid));
            Assert.IsAssignableFrom<IHiddenObject>(read);
            Assert.Equal(bTransient, read is ITransientObject);
        }

        [Fact]
        public void TheEncryptionFollowsTheFirmCodeAndTheCertificates()
        {
            // With no firm code and no thumbprints, none of the three encryption modes is on.
            var app = new ApplicationObject();
            Assert.False(app.SimpleEncryption || app.EncryptedDownload || app.EncryptedDownloadWithX509Certificates);
            // Setting the firm code to the class's own constant turns on simple encryption only.
            // Another code, such as 101234, switches to encrypted download and turns simple
            // encryption off.
            app.FirmCode = ApplicationObject.ELREVIA_FIRMCODE;
            Assert.True(app.SimpleEncryption);
            Assert.False(app.EncryptedDownload);
            app.FirmCode = 101234;
            Assert.True(app.EncryptedDownload);
            Assert.False(app.SimpleEncryption);
            app.FirmCode = 0;
            // With the firm code back at zero, a single thumbprint turns the X509 mode on, and
            // passing null turns it off again.
            app.SetEncryptedDownloadX509Thumbprints(new[] { "0" });
            Assert.True(app.EncryptedDownloadWithX509Certificates);
            app.SetEncryptedDownloadX509Thumbprints(null);
            Assert.False(app.EncryptedDownloadWithX509Certificates);
        }

        [Fact]
        public void AnInfoPropertyListsItsKeysAfterEachChangeAndIsReadBack()
        {
            var property = Create<ApplicationInfoObjectProperty>("{86B3EDF4-9DCC-4f07-85B0-CCB2D559C8B0}");
            property.PutValue("a", 1);
            // Keys reflects the set as it is after each change. After adding a and b and removing
            // a, only b remains, and GetValue for the removed key gives null.
            Assert.Equal(new[] { "a" }, property.Keys);
            property.PutValue("b", "x");
            property.RemoveValue("a");
            Assert.Equal(new[] { "b" }, property.Keys);
            Assert.Null(property.GetValue("a"));

            var read = SaveAndReadBack(property);
            // The value stored under b must come back as the string x after the round trip.
            Assert.True(read.ContainsValue("b"));
            Assert.Equal("x", read.GetValue("b"));
        }

        [Theory]
        [InlineData("{C2B19761-48BA-4e42-B0D8-897B24E11255}")]
        [InlineData("{468DDFBC-F2BA-4BAD-A046-05C5B875329B}")]
        [InlineData("{72CCC0FB-F32E-4084-A483-E79123B29F26}")]
        [InlineData("{7B1D1E59-6F7C-4D27-A4E5-2E1B0B6E3A11}")]
        public void ThePropertyPagesAreOfferedForApplicationsAndBuildTheirControls(string stTypeGuid)
        {
            // Each guid names a property page factory. Every one must accept the application type
            // and refuse both an unrelated type and a null type.
            var factory = Create<IPropertiesEditorViewFactory>(stTypeGuid);
            Assert.True(factory.AcceptsObjectType(typeof(ApplicationObject), null));
            Assert.False(factory.AcceptsObjectType(typeof(BootApplicationSettings), null));
            Assert.False(factory.AcceptsObjectType(null, null));
            // The control the factory builds must be a Windows Forms UserControl, and the using
            // block disposes it once checked.
            using (var control = factory.Create(null).Control)
                Assert.IsAssignableFrom<UserControl>(control);
        }
    }
}
