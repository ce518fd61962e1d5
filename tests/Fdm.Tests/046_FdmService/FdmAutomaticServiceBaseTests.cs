/*
 * Checks that the service base starts its worker on a separate thread in OnStart and that OnStop
 * ends it. A subclass sets events around base.Run, so the test sees the worker begin, stay blocked
 * until the stop, then return.
 */
using System.Threading;
using Jalvirio.Fdm.Automatic.WindowsService;
using Xunit;

namespace Fdm.Tests.FdmService
{
  public class FdmAutomaticServiceBaseTests
  {
    // A service whose worker only records that it ran, then waits in the base class for the stop request.
    private sealed class RecordingService : FdmAutomaticServiceBase
    {
      public readonly ManualResetEvent WorkerStarted = new ManualResetEvent(false);
      public readonly ManualResetEvent WorkerEnded = new ManualResetEvent(false);

      protected override void Run()
      {
        WorkerStarted.Set();
        // Blocks until the stop request, so WorkerEnded is set only after OnStop.
        base.Run();
        WorkerEnded.Set();
      }

      public void Start() { OnStart(new string[0]); }

      public void Stop() { OnStop(); }
    }

    [Fact]
    public void StartRunsTheWorkerOnItsOwnThreadAndStopEndsIt()
    {
      using (var service = new RecordingService())
      {
        service.Start();
        Assert.True(service.WorkerStarted.WaitOne(5000), "OnStart did not start the worker");
        // A 200 ms timeout here shows the worker is still waiting.
        Assert.False(service.WorkerEnded.WaitOne(200), "the worker must wait for the stop request");

        service.Stop();
        Assert.True(service.WorkerEnded.WaitOne(5000), "OnStop did not end the worker");
      }
    }
  }
}
