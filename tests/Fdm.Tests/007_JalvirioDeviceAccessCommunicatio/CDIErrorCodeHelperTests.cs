/*
 * Checks that CDIErrorCodeHelper turns each of two COM-port start errors into a message from
 * Strings and a DeviceAccessCodes return code. ToStr takes the error code cast to uint, while
 * ToRtnCode takes the CDIErrorCodes value itself.
 */
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.DeviceAccess.Resources;
using Xunit;

namespace Fdm.Tests.DeviceAccessCommunication
{
    public class CDIErrorCodeHelperTests
    {
        [Fact]
        public void StartErrorsNameTheStateOfTheComPort()
        {
            Assert.Equal(Strings.COMPortDoesNotExistsError, CDIErrorCodeHelper.ToStr(CDIErrorCategory.Start, (uint)CDIErrorCodes.START_ERROR_COM_PORT_DOES_NOT_EXIST));
            // The two errors map to different return codes: a port that does not exist gives
            // ERROR_COM_PORT_NOT_FOUND, and a port already in use gives
            // ERROR_OPEN_COM_PORT_FAILED.
            Assert.Equal(DeviceAccessCodes.ERROR_COM_PORT_NOT_FOUND, CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.Start, CDIErrorCodes.START_ERROR_COM_PORT_DOES_NOT_EXIST));
            Assert.Equal(Strings.COMPortAlreadyInUseError, CDIErrorCodeHelper.ToStr(CDIErrorCategory.Start, (uint)CDIErrorCodes.START_ERROR_COM_PORT_IN_USE));
            Assert.Equal(DeviceAccessCodes.ERROR_OPEN_COM_PORT_FAILED, CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.Start, CDIErrorCodes.START_ERROR_COM_PORT_IN_USE));
        }
    }
}
