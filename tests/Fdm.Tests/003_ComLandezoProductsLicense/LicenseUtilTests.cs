/*
 * Exercises the licence library along three paths: licence queries and actions on a machine
 * without a licence container, parsing of extended protected data into a License, and a Container
 * choosing among licences of one product. Each fact builds its own objects, so the facts share no
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Com.Landezo.License;
using Com.Landezo.License.Dao;
using Xunit;

namespace Fdm.Tests.ComLandezoProductsLicense
{
    public class LicenseUtilTests
    {
        private const long FirmCode = 5000348;
        private const long ProductCode = 1000;

        [Fact]
        public void LicenceCheckRefusesWithoutCodeMeterContainer()
        {
            var util = new LicenseUtil();

            Assert.Null(util.GetLicense(ProductCode));
            Assert.Null(util.GetLicenses(ProductCode));
            Assert.False(util.ExistsContainer(LicenseUtil.ContainerActID.PRODUCTIVE));
            Assert.False(util.ActivateByPhoneId("1234-5678"));
            Assert.Equal(string.Empty, util.GetPhoneId());
            // Actions that have no empty answer are expected to throw SlmException, and each
            // carries its own error code.
            Assert.Equal("SLM-A4", Assert.Throws<SlmException>(() => util.StartTimeBasedLicense((uint)ProductCode)).Code);
            Assert.Equal("SLM-A0", Assert.Throws<SlmException>(() => util.UpdateLicense(new byte[] { 1, 2, 3 })).Code);
            Assert.Equal("SLM-A8", Assert.Throws<SlmException>(() => new EHFileHandler(new AccessMethod()).CreateWibuCmRac(Path.GetTempPath())).Code);
        }

        [Fact]
        public void ExtendedProtectedDataIsSplitIntoKeyAndValueAndTranslated()
        {
            var license = new License(FirmCode, ProductCode);
            // The dictionary keys are the data's numbers. The test expects 1024 to set the licence
            // name, a recognised entry to become a named key with its value, and an unrecognised
            // entry to be kept whole under its number as text.
            new EPDHandler().ParseExtendedProtectedData(license, new Dictionary<long, string>
            {
                { 1024L, "FDM Professional" },
                { 2L, "EHOP12Usage Rights0012" },
                { 3L, "EHOP99broken" },
            });

            Assert.Equal("FDM Professional", license.LicenseName);
            Assert.Equal("2", license.GetExtendedProtectedData("Usage Rights"));
            Assert.Equal("EHOP99broken", license.GetExtendedProtectedData("3"));
            var extendedData = new LicenseExtendedData(license.ExtendedProtectedData);
            Assert.Same(EPDUsageRights.PRODUCTIVE, extendedData.UsageRights);
            Assert.Equal("Productive", extendedData.UsageRights.Translation);
        }

        [Fact]
        public void ContainerKeepsTheLicenceThatExpiresLast()
        {
            var container = new Container("1-2", 1, 2, 0);
            var expiring = new License(FirmCode, ProductCode) { ExpirationTime = DateTime.Today.AddDays(10) };
            var later = new License(FirmCode, ProductCode) { ExpirationTime = DateTime.Today.AddDays(20) };
            var perpetual = new License(FirmCode, ProductCode);

            // The licences are added out of order. The later expiry must win over the earlier one,
            // and a licence with no expiration time is expected to beat both.
            container.AddLicense(ProductCode, later);
            container.AddLicense(ProductCode, expiring);
            Assert.Same(later, container.GetProductCodeLicense(ProductCode));
            container.AddLicense(ProductCode, perpetual);
            Assert.Same(perpetual, container.GetProductCodeLicense(ProductCode));
        }
    }
}
