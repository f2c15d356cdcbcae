/*
 * Checks that the licence key constructor refuses bad keys, that the licence without a key is a
 * Lite product that is not valid, and how version numbers are turned into stage names.
 */
using System;
using Key;
using Xunit;

namespace Tests.P049
{
    /// <summary>The licence key's checks: every key here is refused (no valid key is made).</summary>
    public class KeyTests
    {
        [Fact]
        public void KeysOfWrongFieldsAreRefused()
        {
            // Each bad field gives its own message: an empty first field, a serial with a hyphen,
            // and a key of four groups instead of five.
            Assert.Equal("License Key Information Not Found", Assert.Throws<VeltebexInvalidLicenseKeyException>(() => new LicenseKey("", "ABC", "0000-0000-0000-0000-0000")).Message);
            Assert.Equal("License Key Invalid Serial Number", Assert.Throws<VeltebexInvalidLicenseKeyException>(() => new LicenseKey("Firm", "AB-C", "0000-0000-0000-0000-0000")).Message);
            Assert.Equal("License Key Invalid Format Key", Assert.Throws<VeltebexInvalidLicenseKeyException>(() => new LicenseKey("Firm", "ABC", "0000-0000-0000-0000")).Message);
            // A well-formed key whose serial part does not match the serial number.
            Assert.Equal("License Key Invalid Serial Number", Assert.Throws<VeltebexInvalidLicenseKeyException>(() => new LicenseKey("Firm", "ABC", "0000 0000 0000 0000 0000")).Message);
        }

        [Fact]
        public void WithoutAKeyTheLicenceIsTheHostsLiteProduct()
        {
            // The engine is initialized before the licence information is read.
            PELTELOR.ElreVia.Core.SystemInstances.Engine.Initialize();
            LicenseKey license = SoftwareInformation.Instance.License;
            Assert.Equal("Lite", license.ProductCode.OperationMode);
            Assert.False(license.IsValid);
        }

        [Fact]
        public void VersionsAreNamedWithTheirStage()
        {
            // Worked values: build 107 reads as beta 7, "3.5.202" as RC 2, and build 300 as a
            // plain release with no stage.
            Assert.Equal("3.05 beta 7", SoftwareInformation.ToLongVersionString(new Version(3, 5, 107)));
            Assert.Equal("3.05 RC 2", SoftwareInformation.ToLongVersionString("3.5.202"));
            Assert.Equal("3.05", SoftwareInformation.ToLongVersionString(new Version(3, 5, 300)));
            // A stage value that has no name gives null instead of a string.
            Assert.Null(DevelopmentStageToString.ToString(9));
            // The id made from "12.34" leads back to version 12.34.
            Assert.Equal(new Version(12, 34), SoftwareVersion.FindById(VeltebexKeyIdMaker.GetId("12.34")).Version);
        }
    }
}
