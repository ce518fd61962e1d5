/*
 * Mutable holder for four values with no checks: ParamId and BlockId are 16-bit unsigned, Instance
 * and ArrayId are bytes.
 */
using System;

namespace Jalvirio.DeviceAccess.Communication.CDI.Shared
{
    public class CDIParameterInfo
    {
        public UInt16 ParamId { get; set; }

        public UInt16 BlockId { get; set; }

        public Byte Instance { get; set; }

        public Byte ArrayId { get; set; }
    }
}
