/*
 * Checks the InfoServe web access service against a small SOAP server on the loopback interface.
 * StartServer records every request body, answers pings, and answers uploads with a result set by
 * a flag. The tests cover the availability ping and which value and report types the data filter
 * lets into an upload. They also check how a refused upload and an unreachable server are reported
 * and that logging captures the exchange.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.WebAccessService;
using Jalvirio.Fdm.Common.WebAccessService;
using Xunit;

namespace Fdm.Tests.WebAccessServiceTests
{
  public class InfoServeWebAccessServiceTests
  {
    private static int FreePort()
    {
      // Port 0 makes the system pick a free port, which is read and then released for the HTTP
      // listener to use.
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      int port = ((IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();
      return port;
    }

    // A SOAP endpoint on this machine: records each request and answers Ping and UploadData.
    private static HttpListener StartServer(string url, List<string> requests, bool accept)
    {
      var server = new HttpListener();
      server.Prefixes.Add(url);
      server.Start();
      // The loop runs on a background thread so it cannot keep the test process alive. Closing the
      // listener makes GetContext throw, which ends the loop.
      new Thread(() =>
      {
        while (server.IsListening)
        {
          HttpListenerContext context;
          try { context = server.GetContext(); } catch (Exception) { return; }
          string body = new StreamReader(context.Request.InputStream).ReadToEnd();
          // Bodies are added under a lock because the test thread reads the same list.
          lock (requests) requests.Add(body);
          // Any body mentioning PingRequest gets a ping answer. Every other body is treated as an
          // upload and answered with Success set from the accept flag and MessageId M1.
          string answer = body.Contains("PingRequest")
            ? "<PingResponse xmlns=\"http://www.landezo.com/fdm\">pong</PingResponse>"
            : "<UploadDataResponse xmlns=\"http://www.landezo.com/fdm\"><Success>" + (accept ? "true" : "false") + "</Success><Message>checked</Message><MessageId>M1</MessageId></UploadDataResponse>";
          byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + answer + "</soap:Body></soap:Envelope>");
          context.Response.ContentType = "text/xml; charset=utf-8";
          context.Response.OutputStream.Write(bytes, 0, bytes.Length);
          context.Response.Close();
        }
      }) { IsBackground = true }.Start();
      return server;
    }

    private static WebAccessFdmDataRequest CreateRequest()
    {
      var channel = new AnalogChannel(1, "Temperature", "degC", 1, AnalogChannelValueType.ANA_INST, false, DataIntegrityType.OriginalData, string.Empty);
      // One device with one analog channel, one instantaneous value and one daily report holding
      // min, max and average.
      var request = new WebAccessFdmDataRequest(new Device { DatabaseId = 4, SerialNumber = "SN-1", DeviceType = DeviceType.Ecograph }, "Boiler", new Configuration { DatabaseId = 9 });
      request.Values.Add(channel, new List<IMeasurement> { new AnalogMeasurement { Timestamp = new DateTime(2024, 3, 1, 12, 0, 0), Value = 21.5f } });
      request.Reports.Add(new AnalogChannelReport { Channel = channel, StartTime = new DateTime(2024, 3, 1), AnalysisKind = AnalysisType.Daily, Min = 18, Max = 25, Average = 21 });
      return request;
    }

    [Fact]
    public void DeviceDataIsUploadedWithTheFilteredValues()
    {
      string url = "http://localhost:" + FreePort() + "/";
      var requests = new List<string>();
      HttpListener server = StartServer(url, requests, accept: true);
      try
      {
        var service = new InfoServeWebAccessService(url, 10, "user", "secret") { IsLogging = true };
        // This ping is the first recorded request, so the upload is at index 1.
        Assert.True(service.IsServiceAvailable());

        // The upload below shows what this filter passes: instantaneous values and the Max and
        // Average reports, but no Min and no counter types.
        service.DataFilter = new WebAccessDataFilter(false, true, true, false, false, true);
        List<IWebAccessResponse> responses = service.BeginUploadDeviceData(CreateRequest());

        IWebAccessResponse response = Assert.Single(responses);
        Assert.True(response.IsSucceeded);
        // An answer with Success true gives IsSucceeded, key Ok and the MessageId the server sent.
        Assert.Equal(ResponseKey.Ok, response.Key);
        Assert.Equal("M1", response.MessageId);
        string upload = requests[1];
        Assert.Contains("<SerialNumber>SN-1</SerialNumber>", upload);
        Assert.Contains("<DeviceType>Ecograph</DeviceType>", upload); // not an added name joined to it
        Assert.Contains("<Tag>Temperature</Tag>", upload);
        Assert.Contains("<Type>Instantaneous</Type>", upload);
        Assert.Contains("<Type>Max</Type>", upload);
        Assert.Contains("<Type>Average</Type>", upload);
        Assert.DoesNotContain("<Type>Min</Type>", upload);
        Assert.DoesNotContain("Counter</Type>", upload);
        Assert.Contains("UploadData", service.LogBuffer.ToString());
      }
      finally
      {
        server.Close();
      }
    }

    [Fact]
    public void RefusedUploadIsAnErrorAndAnUnreachableServerFailsAfterTheRetries()
    {
      string url = "http://localhost:" + FreePort() + "/";
      var requests = new List<string>();
      HttpListener server = StartServer(url, requests, accept: false);
      try
      {
        // UploadDeviceData sends exactly one request here. An answer with Success false maps to
        // key Error after that single call.
        IWebAccessResponse refused = new InfoServeWebAccessService(url, 10, "user", "secret").UploadDeviceData(CreateRequest())[0];
        Assert.False(refused.IsSucceeded);
        Assert.Equal(ResponseKey.Error, refused.Key);
        Assert.Single(requests);
      }
      finally
      {
        server.Close();
      }

      // After Close nothing listens on the port, so the ping fails and the upload ends with key
      // RetryFails.
      var unreachable = new InfoServeWebAccessService(url, 10, "user", "secret");
      Assert.False(unreachable.IsServiceAvailable());
      IWebAccessResponse failed = unreachable.UploadDeviceData(CreateRequest())[0];
      Assert.False(failed.IsSucceeded);
      Assert.Equal(ResponseKey.RetryFails, failed.Key);
    }
  }
}
