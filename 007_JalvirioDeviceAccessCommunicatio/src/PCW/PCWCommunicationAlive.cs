/*
 * Event arguments that carry no data beyond those of EventArgs.
 */
using System;

namespace Jalvirio.DeviceAccess.Communication.PCW
{
    public class PCWCommunicationAliveArgs : EventArgs
    {
        public PCWCommunicationAliveArgs()
        {
        }
    }

}
