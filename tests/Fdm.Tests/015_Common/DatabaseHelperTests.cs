/*
 * Checks that the DatabaseHelper conversions between entity values and column values give back the
 * original value, and that connection-string encryption can only be reversed with the same key.
 * Each assertion pairs a to-column call with its from-column call, so a change to one side of a
 * pair must be matched on the other.
 */
using System;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Xunit;

namespace Fdm.Tests.BusinessEntities
{
  [Collection("BusinessEntities")] // one at a time: the first EventLogger.Instance of Jalvirio.Shared is not thread-safe
  public class DatabaseHelperTests
  {
    [Fact]
    public void ColumnValuesConvertBackToTheEntityValues()
    {
      // Floating-point values are stored in integer columns, and Assert.Equal demands the exact
      // value back, with no rounding tolerance.
      Assert.Equal(-12.375f, DatabaseHelper.IntToFloat(DatabaseHelper.FloatToInt(-12.375f)));
      Assert.Equal(1e300, DatabaseHelper.LongToDouble(DatabaseHelper.DoubleToLong(1e300)));
      var time = new DateTime(2024, 10, 27, 2, 30, 0, 123);
      // The millisecond part must survive the round trip.
      Assert.Equal(time, DatabaseHelper.LongToDateTime(DatabaseHelper.DateTimeToLong(time)));
      // The encoded longs must keep the order of times only one millisecond apart.
      Assert.True(DatabaseHelper.DateTimeToLong(time) < DatabaseHelper.DateTimeToLong(time.AddMilliseconds(1)));
      Assert.True(DatabaseHelper.IsAdditionalHour(DatabaseHelper.ReportFlagsToByte(true)));
      Assert.False(DatabaseHelper.IsAdditionalHour(DatabaseHelper.ReportFlagsToByte(false)));
      Assert.True(DatabaseHelper.ByteToBool(DatabaseHelper.BoolToByte(true)));
      Assert.True(DatabaseHelper.IsAnalogChannel(DatabaseHelper.GetChannelType(new AnalogChannel())));
      Assert.False(DatabaseHelper.IsAnalogChannel(DatabaseHelper.GetChannelType(new DigitalChannel())));
    }

    [Fact]
    public void ConnectionStringIsEncryptedWithTheKey()
    {
      string encrypted = DatabaseHelper.Encrypt("key", "Server=127.0.0.1;Port=5432");
      Assert.NotEqual("Server=127.0.0.1;Port=5432", encrypted);
      Assert.Equal("Server=127.0.0.1;Port=5432", DatabaseHelper.Decrypt("key", encrypted));
      // Decrypting with a different key must throw a cryptographic exception rather than return
      // wrong text.
      Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => DatabaseHelper.Decrypt("other", encrypted));

      // A missing patch maps to NoError, so it does not fail the connection check.
      Assert.Equal(CheckConnectionSettingsErrorCode.NoError, DatabaseHelper.Convert(ConnectionSettingsErrorCode.MissingPatch));
      Assert.Equal(CheckConnectionSettingsErrorCode.UnsupportedDatabaseVersion, DatabaseHelper.Convert(ConnectionSettingsErrorCode.WrongVersion));
      Assert.Equal(CheckConnectionSettingsErrorCode.NoConnection, DatabaseHelper.Convert(ConnectionSettingsErrorCode.InvalidSettings));
    }
  }
}
