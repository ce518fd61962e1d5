using System;
using Jalvirio.DeviceAccess.Connection.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter {
  public static class WelnevanParamDefs {
    // we do use the ioModule of the datacapsule for the log export input and outputs
    public const UInt16 WELNEVAN_BLOCKID_FDMEXPORTSERVER                            =  1;

    // output used by the host in order to finish the handshake after receiving the local device time
    public const UInt16 WELNEVAN_PARID_DEVICELOCALTIME                              =  0;

    // output which is set to 1 when the user start the log export - it will remain at 1
    //  untill
    //  a) the user make an explicit removal of the DataCapsule
    //  b) the host abord the log export over WELNEVAN_PARID_ABORT_LB_EXPORT
    public const UInt16 WELNEVAN_PARID_START_LB_EXPORT                              =  1;

    // the map for the exported log book data bytes
    public const UInt16 WELNEVAN_PARID_LB_DATA                                      =  2;

    // the loogbook sequence count
    public const UInt16 WELNEVAN_PARID_LB_SEQ                                       =  3;

    // the total progress of the export in percent
    public const UInt16 WELNEVAN_PARID_LB_PROGRESS                                  =  4;

    // when the module output WELNEVAN_PARID_ABORT_LB_EXPORT gets set from the host,
    //  the module output WELNEVAN_PARID_START_LB_EXPORT gets immediatly cleared and
    //  the module input WELNEVAN_PARID_ABORT_LB_EXPORT gets set to 1
    public const UInt16 WELNEVAN_PARID_ABORT_LB_EXPORT                              =  5;

    // when the module ouput WELNEVAN_PARID_FINISH_LB_EXPORT gets set from the host,
    //  the module output WELNEVAN_PARID_START_LB_EXPORT gets immediatly cleared and
    //  the module input WELNEVAN_PARID_FINISH_LB_EXPORT gets set to 1
    public const UInt16 WELNEVAN_PARID_FINISH_LB_EXPORT                             =  6;
  }
}
