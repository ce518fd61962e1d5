/*
 * Writes a device record file into a temporary card folder, browses it through the mass storage
 * browser, and in the second test reads two such cards offline into a test database. Frame wraps
 * each record with its length at both ends, a CRC-16 and the control character again. Block wraps
 * a configuration block, and the text helpers write length-prefixed ASCII and fixed-width UTF-16.
 * The folder name is unique for each test instance, and Dispose, which xUnit calls after each
 * test, removes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Shared.CRC;
using Xunit;

namespace Fdm.Tests.DeviceAccessServiceTests
{
  // Browsing an SD card for the offline read: the test writes a Memograph M RSG45 record file.
  public sealed class MassStorageBrowseTests : IDisposable
  {
    /// <summary>
    /// Record times are counted in days and milliseconds from this epoch, as Time writes them.
    /// </summary>
    private static readonly DateTime Epoch = new DateTime(1984, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    private static readonly DateTime First = new DateTime(2026, 3, 1, 8, 0, 0, DateTimeKind.Utc);
    /// <summary>
    /// A fresh folder for each instance means no file left from another test is browsed.
    /// </summary>
    private readonly string _root = Path.Combine(Path.GetTempPath(), "fdm-browse-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
      // The recursive delete also removes the card subfolders written by the second test.
      if (Directory.Exists(_root))
        Directory.Delete(_root, true);
    }

    /// <summary>
    /// Runs the callback against a memory stream and returns what it wrote. Flush makes sure every
    /// byte has reached the stream before ToArray.
    /// </summary>
    private static byte[] Bytes(Action<BinaryWriter> content)
    {
      var stream = new MemoryStream();
      var writer = new BinaryWriter(stream);
      content(writer);
      writer.Flush();
      return stream.ToArray();
    }

    /// <summary>
    /// Writes the length, then the control character and content, the CRC-16 over those, the
    /// control character again and the length again. The length is the body plus three, so a body
    /// of 10 bytes, for example, writes 13 at both ends.
    /// </summary>
    private static void Frame(BinaryWriter file, byte controlChar, Action<BinaryWriter> content)
    {
      byte[] bytes = Bytes(w => { w.Write(controlChar); content(w); });
      var length = (ushort)(bytes.Length + 3);
      file.Write(length);
      file.Write(bytes);
      // The CRC starts from all bits set and covers the control character and the content but not
      // the lengths.
      file.Write(new CRC16Helper(CRC16Helper.InitialCrcValue.AllBits).ComputeChecksum(bytes));
      file.Write(controlChar);
      file.Write(length);
    }

    /// <summary>
    /// The block length counts one control byte, two length bytes and the content, so the empty
    /// 0xFF block gets 3.
    /// </summary>
    private static void Block(BinaryWriter w, byte controlChar, Action<BinaryWriter> content)
    {
      byte[] bytes = Bytes(content);
      w.Write(controlChar);
      w.Write((ushort)(bytes.Length + 3));
      w.Write(bytes);
    }

    /// <summary>
    /// One length byte, then the ASCII bytes, so the text must stay below 256 characters.
    /// </summary>
    private static void Text(BinaryWriter w, string text)
    {
      w.Write((byte)text.Length);
      w.Write(Encoding.ASCII.GetBytes(text));
    }

    /// <summary>
    /// Pads with NUL to a fixed count of UTF-16 characters, two bytes each. PadRight never
    /// shortens, so longer text would shift every field after it.
    /// </summary>
    private static void Wide(BinaryWriter w, string text, int chars)
    {
      w.Write(Encoding.Unicode.GetBytes(text.PadRight(chars, '\0')));
    }

    /// <summary>
    /// Writes whole days as 16 bits, the rest of the day in milliseconds as 32 bits, and then a
    /// zero byte. For 08:00 the millisecond part is 28,800,000.
    /// </summary>
    private static void Time(BinaryWriter w, DateTime time)
    {
      TimeSpan since = time - Epoch;
      w.Write((ushort)since.Days);
      w.Write((uint)(since - TimeSpan.FromDays(since.Days)).TotalMilliseconds);
      w.Write((byte)0);
    }

    // Rec_Data/M0000001.Dat: the configuration (device "Tank", one analog channel) and a value a minute.
    private static void WriteRecordFile(string root, string serialNumber = "Q1234567", int values = 1)
    {
      // The file goes into Rec_Data under the root that the browser is then pointed at.
      string dir = Path.Combine(root, "Rec_Data");
      Directory.CreateDirectory(dir);
      using (var w = new BinaryWriter(File.Create(Path.Combine(dir, "M0000001.Dat"))))
      {
        // The first frame holds header values, the start time First and the configuration blocks,
        // which an empty 0xFF block closes.
        Frame(w, 0x20, c =>
        {
          c.Write(12345u);
          c.Write(7u);
          c.Write(1u);
          Time(c, First);
          Block(c, 0x10, b =>
          {
            b.Write((byte)6);
            Text(b, "RSG45");
            // This serial number must come back from the browse, and it tells the two cards of the
            // second test apart.
            Text(b, serialNumber);
            Text(b, "V2.01.00");
            Text(b, "01.00");
            Text(b, "RSG45");
            b.Write((byte)4);
            // Device name and tag, each written as a character count followed by four fixed UTF-16
            // characters.
            Wide(b, "Tank", 4);
            b.Write((byte)4);
            Wide(b, "TK01", 4);
            b.Write((ushort)17);
            b.Write((ushort)47);
            b.Write(new byte[] { 1, 0, 0, 0, 1, 1, 0, 8, 8, 4, 8, 4, 0, 0, 0, 0 });
          });
          // Describes the one analog channel, with the tag Level that the database query looks for
          // later and the unit m.
          Block(c, 0x11, b =>
          {
            b.Write((ushort)0);
            b.Write(new byte[] { 2, 0, 0 });
            Wide(b, "Level", 8);
            Wide(b, "m", 4);
            b.Write((byte)2);
            b.Write(0f);
            b.Write(10f);
            b.Write((byte)0);
            Wide(b, string.Empty, 4);
          });
          Block(c, 0x14, b =>
          {
            b.Write((ushort)1);
            Wide(b, "Group 1", 8);
            b.Write((short)1);
            b.Write((byte)0);
            b.Write((short)1);
          });
          Block(c, 0xFF, b => { });
        });
        // One 0x41 frame per value, each a minute after the one before it starting at First, with
        // the values 3.25, 4.25 and so on.
        for (int i = 0; i < values; i++)
        {
          Frame(w, 0x41, v =>
          {
            v.Write(7u);
            v.Write(0u);
            v.Write(0u);
            Time(v, First.AddMinutes(i));
            v.Write((byte)0);
            v.Write(0x10000000u);
            v.Write((ushort)0);
            v.Write(3.25f + i);
          });
        }
      }
    }

    /// <summary>
    /// Browses with a service whose database returns the given devices and whose licensing is the
    /// simple licensing. The tests pass an empty list for a new device and one stored device for a
    /// duplicate.
    /// </summary>
    private static IMassStorageEntry Browse(string root, IList<IDevice> storedDevices)
    {
      var layer = new InterfaceFake<IStructuralDatabaseLayer>()
        .Returns("GetDevices", new DatabaseResultList<IDevice>(storedDevices, true));
      var database = new InterfaceFake<IDatabaseService>()
        .Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_StructuralDatabaseLayer", layer.Object);
      var accessControl = new InterfaceFake<IAccessControlService>()
        .Returns("get_Licensing", LicensingFactory.CreateSimpleLicensing(null));
      return Browse(new Jalvirio.Fdm.Common.DeviceAccessService.DeviceAccessService(database.Object, accessControl.Object, null).MassStorageBrowser, root);
    }

    /// <summary>
    /// Subscribes before BeginBrowse so the event cannot be missed, waits up to 20 seconds, and
    /// expects exactly one record.
    /// </summary>
    private static IMassStorageEntry Browse(IMassStorageBrowser browser, string root)
    {
      DeviceRecordInfoEventArgs browsed = null;
      var done = new ManualResetEvent(false);
      browser.DeviceRecordInfoBrowsed += (sender, e) => { browsed = e; done.Set(); };
      // The root must be accepted before browsing starts.
      Assert.True(browser.CanBrowse(root));
      browser.BeginBrowse(root);
      Assert.True(done.WaitOne(20000));
      return Assert.Single(browsed.DeviceRecords);
    }

    [Fact]
    public void RecordOnTheCardIsOfferedAsNewOrAsDuplicateOfAStoredDevice()
    {
      WriteRecordFile(_root);

      IMassStorageEntry entry = Browse(_root, new List<IDevice>());
      Assert.Equal(MassStorageStatus.NewDevice, entry.Status);
      Assert.Equal(DeviceType.MemographMRsg45, entry.DeviceType);
      Assert.Equal("Q1234567", entry.SerialNumber);
      // The start time equals First, the time written in the first frame.
      Assert.Equal(First, entry.StartTime);

      // One stored device in the list is enough for the entry to be marked as existing.
      IDevice stored = new InterfaceFake<IDevice>().Returns("get_DatabaseId", 3L).Object;
      Assert.Equal(MassStorageStatus.ExistingDevice, Browse(_root, new List<IDevice> { stored }).Status);
    }

    // Behind the licence check (a licence for every device type) the offline read-out stores the record of each card,
    // its device, channel and values, and ends as completed.
    [Fact]
    public void RecordsOfTwoCardsAreReadIntoTheDatabaseAndTheReadOutCompletes()
    {
      // TestDatabase is queried with SQL at the end and disposed when the test ends.
      using (var database = new TestDatabase())
      {
        var service = new Jalvirio.Fdm.Common.DeviceAccessService.DeviceAccessService(
          database.Service, new LicensedAccessControl(database.Service, LicenseType.FamilyPack), null);
        var entries = new List<IMassStorageEntry>();
        // Each card gets its own folder with its own serial number and two values, and is browsed
        // on its own to give one entry.
        foreach (string serialNumber in new[] { "Q0000001", "Q0000002" })
        {
          string card = Path.Combine(_root, serialNumber);
          WriteRecordFile(card, serialNumber, 2);
          entries.Add(Browse(service.MassStorageBrowser, card));
        }

        // The wizard types are created by reflection from the plugin assembly, where passing true
        // lets Activator use a non-public constructor.
        Assembly plugin = typeof(Jalvirio.Fdm.Application.Plugin.ReadDataOffline.ReadDataOfflinePlugin).Assembly;
        object state = Activator.CreateInstance(plugin.GetType("Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Wizard.ReadDataWizardState"), true);
        state.GetType().GetMethod("SetSelectedMassStorageEntries").Invoke(state, new object[] { entries });
        state.GetType().GetProperty("SelectedPeriod").SetValue(state, new Period(entries[0].StartTime, entries[0].StopTime)); // the records' whole period, as the device page hands it on
        // The activity receives the wizard state, the service, and empty fakes for the topology
        // and template services.
        var activity = (IActivity)Activator.CreateInstance(plugin.GetType("Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Wizard.ReadDataOfflineActivity"),
          state, service, new InterfaceFake<Jalvirio.Fdm.Common.Interfaces.ITopologyService>().Object, new InterfaceFake<ITemplateService>().Object);
        ActivityResultInfo end = null;
        var done = new ManualResetEvent(false);
        activity.Completed += info => { end = info; done.Set(); };
        // Completed is subscribed before Begin, and the wait allows 60 seconds for both cards.
        activity.Begin();

        Assert.True(done.WaitOne(60000));
        Assert.Equal(ActivityResultState.Success, end.ResultState);
        // Expects one device row per serial number and one Level channel per card, and valueCount
        // must sum to four for two values on each of two cards.
        Assert.Equal(2L, database.Scalar("SELECT count(*) FROM \"Device\" WHERE \"serialNumber\" IN ('Q0000001', 'Q0000002');"));
        Assert.Equal(2L, database.Scalar("SELECT count(*) FROM \"AnalogChannel\" WHERE \"tag\" = 'Level';"));
        Assert.Equal(4L, database.Scalar("SELECT sum(\"valueCount\") FROM \"AnalogValue\";"));
      }
    }
  }
}
