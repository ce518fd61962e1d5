/*
 * Serial line speeds, each value equal to its bits per second, so casting to int gives the rate
 * directly.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public enum BaudRates
    {
        /// <summary>
        /// None is -1, outside every real rate.
        /// </summary>
        None = -1,
        BR110 = 110,
        BR300 = 300,
        BR600 = 600,
        BR1200 = 1200,
        BR2400 = 2400,
        BR4800 = 4800,
        BR9600 = 9600,
        BR14400 = 14400,
        BR19200 = 19200,
        BR28800 = 28800,
        BR38400 = 38400,
        BR56000 = 56000,
        BR57600 = 57600,
        BR115200 = 115200,
        BR128000 = 128000,
        BR256000 = 256000
    }
}
