using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.Interfaces
{
  //interface if import operation need to inform the manager
  //when all import operations have completed
  public interface IImportMessenger
  {
    bool DatabaseExceptionOccured { get; }
    bool FileExceptionOccured { get; }
   
    int TotalAmount { get; }
    int SuccessAmount { get; }
    int FailAmount { get; }
   
    IList<string> NonImportedReasonList { get; }
    IList<string> NonImportedRecordList { get; }
    
    void SuccessImport();
    void FailedImport(string errorReason, string errorRecord);
  }
}
