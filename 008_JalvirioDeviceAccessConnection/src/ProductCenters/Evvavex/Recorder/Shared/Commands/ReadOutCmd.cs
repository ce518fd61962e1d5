/*
 * Types for a recorder read-out: ReadOutData picks which kind of data to read, IReadOutCmd holds a
 * request's kind, client id and buffer size, and IReadOutCmdValue holds the returned bytes with
 * ExistMore and PCIdAlreadyInUse flags.
 */
using System;
using Jalvirio.DeviceAccess.Connection.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands {
  public enum ReadOutData {
    None                     = -1,
    Mixed                    =  0,
    Event                    =  1,
    Analysis1                =  2,
    Analysis2                =  3,
    Analysis3                =  4,
    Analysis4                =  5,
	FileData                 =  6
  }

  /// <summary>
  /// Declared without an access modifier, so this interface is internal to its assembly.
  /// </summary>
  interface IReadOutCmd {
    ReadOutData           Typ                     { get; set; }
    DeviceClientIds       ClientId                { get; set; }
		/// <summary>
		/// UInt16 limits the buffer size to 65535.
		/// </summary>
		UInt16                BufferSize              { get; set; }
  }

  public interface IReadOutCmdValue {
    bool ExistMore { get; set; }
    bool PCIdAlreadyInUse { get; set; }
    Byte[] Data { get; set; }

  }
}
