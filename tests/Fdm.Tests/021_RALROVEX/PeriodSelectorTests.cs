/*
 * Checks PeriodSelector against data bounds of day 0 to day 10. A one-day range should keep its
 * length when the start is moved in the embedded date picker. A start beyond the data's last value
 * should make both the selector and the RangeChanged arguments invalid.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces.PeriodSelector;
using Xunit;
using DateTimePicker = RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker;

namespace Fdm.Tests.SharedUserInterfaces
{
  public class PeriodSelectorTests
  {
    [Fact]
    public void AFixedRangeMovesTheStopWithTheStartAndAPeriodOutsideTheDataIsRejected()
    {
      var first = new DateTime(2024, 3, 1);
      using (var form = new Form())
      {
        var selector = new PeriodSelector { MinStartTime = first, MaxStopTime = first.AddDays(10) };
        form.Controls.Add(selector);
        RangeChangedEventArgs changed = null;
        // Keeps the latest event arguments, so each check below sees what the last picker change
        // raised.
        selector.RangeChanged += (sender, e) => changed = e;

        selector.Period = new Period(first.AddDays(2), first.AddDays(3)) { Range = PeriodRange.Range1Day };
        Assert.True(selector.IsValid);

        // The user moves the start: a one-day range keeps its length.
        ((DateTimePicker)selector.Controls.Find("m_FromDate", true)[0]).Value = first.AddDays(5);
        Assert.True(changed.IsValid);
        Assert.Equal(first.AddDays(5), changed.Range.StartTime);
        // A start of day 5 plus the one-day range gives a stop of day 6, within the day-10 limit.
        Assert.Equal(first.AddDays(6), changed.Range.StopTime);
        Assert.Equal(PeriodRange.Range1Day, selector.Period.Range);

        // Past the data's last value: marked, and handed on as invalid.
        ((DateTimePicker)selector.Controls.Find("m_FromDate", true)[0]).Value = first.AddDays(20);
        Assert.False(selector.IsValid);
        Assert.False(changed.IsValid);
        // An invalid change hands on no range at all, only the flag.
        Assert.Null(changed.Range);
      }
    }
  }
}
