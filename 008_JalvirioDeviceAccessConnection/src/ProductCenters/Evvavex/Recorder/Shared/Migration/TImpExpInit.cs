/*
 * A plain container for a header, the main data, the index entries and three settings lists; the
 * empty constructor leaves every property null until a caller assigns it.
 */
using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    internal class TImpExpInit
    {
        public TImpExpDataHeader Header { get; set; }

        public TImpExpData Data { get; set; }

        public TImpExpDataIdx[] DataIdx { get; set; }

        public List<TGroupSettg> GroupSettg { get; set; }

        public List<TIValueDisplSettg> DisplSettg { get; set; }

        public List<TUnitDisplSettg> UnitDisplSettg { get; set; }

        public TImpExpInit()
        {
        }
    }
}
