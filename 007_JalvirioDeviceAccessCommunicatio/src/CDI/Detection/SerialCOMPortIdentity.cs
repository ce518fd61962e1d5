/*
 * Holds a serial port's number and description, both fixed once by the constructor.
 */
namespace Jalvirio.DeviceAccess.Communication.CDI.Detection
{
    public class SerialCOMPortIdentity
    {
        public SerialCOMPortIdentity(int number, string desc)
        {
            Number = number;
            Description = desc;
        }

        public int Number { get; private set; }

        public string Description { get; private set; }
    }
}
