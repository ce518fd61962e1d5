using System;
using System.Xml.Serialization;
using Jalvirio.Fdm.Automatic.WindowsService.Schedule;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
  /// <summary>
  /// <see cref="IAutomaticJobTrigger"/> mapping to db tables.
  /// </summary>
  public sealed class FdmDbDeviceTrigger : IComparable<FdmDbDeviceTrigger>
  {
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="FdmDbDeviceTrigger"/> class.
    /// </summary>
    public FdmDbDeviceTrigger()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FdmDbDeviceTrigger"/> class.
    /// </summary>
    /// <param name="trigger">The trigger.</param>
    public FdmDbDeviceTrigger(IAutomaticJobTrigger trigger)
    {
      Id = trigger.Id;
      Interval = trigger.Interval;
      Month = trigger.Month;
      Day = trigger.Day;
      Hour = trigger.Hour;
      Min = trigger.Min;
      Sec = trigger.Sec;
      EventPeriod = (EventPeriod)Enum.Parse(typeof(EventPeriod), trigger.EventPeriod.ToString());
    }

    #endregion

    #region Propery

    /// <summary>
    /// Gets or sets the id.
    /// </summary>
    /// <value>
    /// The id.
    /// </value>
    [XmlElement("Id")]
    public long Id { get; set; }

    /// <summary>
    /// Gets or sets the event period.
    /// </summary>
    /// <value>
    /// The event period.
    /// </value>
    [XmlElement("EventPeriod")]
    public EventPeriod EventPeriod { get; set; }

    /// <summary>
    /// Gets or sets the interval.
    /// </summary>
    /// <value>
    /// The interval.
    /// </value>
    [XmlElement("Interval")]
    public short Interval { get; set; }

    /// <summary>
    /// Gets or sets the prior.
    /// </summary>
    /// <value>
    /// The prior.
    /// </value>
    [XmlElement("Prior")]
    public int Prior { get; set; }

    /// <summary>
    /// Gets or sets the month.
    /// </summary>
    /// <value>
    /// The month.
    /// </value>
    [XmlElement("Month")]
    public short Month { get; set; }

    /// <summary>
    /// Gets or sets the day.
    /// </summary>
    /// <value>
    /// The day.
    /// </value>
    [XmlElement("Day")]
    public short Day { get; set; }

    /// <summary>
    /// Gets or sets the hour.
    /// </summary>
    /// <value>
    /// The hour.
    /// </value>
    [XmlElement("Hour")]
    public short Hour { get; set; }

    /// <summary>
    /// Gets or sets the min.
    /// </summary>
    /// <value>
    /// The min.
    /// </value>
    [XmlElement("Min")]
    public short Min { get; set; }

    /// <summary>
    /// Gets or sets the sec.
    /// </summary>
    /// <value>
    /// The sec.
    /// </value>
    [XmlElement("Sec")]
    public short Sec { get; set; }

    /// <summary>
    /// Gets or sets the extern info.
    /// </summary>
    /// <value>
    /// The extern info.
    /// </value>
    [XmlIgnore]
    public ExternalInfo ExternInfo { get; set; }

    #endregion

    #region IComparable<FdmDbDeviceTrigger> Members

    /// <summary>
    /// Compares to.
    /// </summary>
    /// <param name="other">The other.</param>
    /// <returns></returns>
    public int CompareTo(FdmDbDeviceTrigger other)
    {
      // Compare event time setup incl. the period
      if (other == null || EventPeriod != other.EventPeriod ||
          Prior != other.Prior)
      {
        return -1;
      }

      switch (EventPeriod)
      {
        case EventPeriod.Minutely:
          if (Interval != other.Interval)
          {
            return -1;
          }
          break;
        case EventPeriod.Hourly:
          if (Interval != other.Interval ||
              Min != other.Min ||
              Sec != other.Sec ||
              Hour != other.Hour)
          {
            return -1;
          }
          break;
        case EventPeriod.Daily:
          if (Min != other.Min ||
              Hour != other.Hour ||
              Sec != other.Sec)
          {
            return -1;
          }
          break;
        case EventPeriod.Weekly:
        case EventPeriod.Monthly:
        case EventPeriod.Quarterly:
          if (Min != other.Min ||
              Hour != other.Hour ||
              Day != other.Day ||
              Sec != other.Sec)
          {
            return -1;
          }
          break;
        case EventPeriod.Extern:
          if (other.EventPeriod != EventPeriod.Extern)
          {
            return -1;
          }
          break;
        case EventPeriod.Yearly:
          if (Month != other.Month ||
              Hour != other.Hour ||
              Min != other.Min ||
              Sec != other.Sec)
          {
            return -1;
          }
          break;
        default:
          return -1;
      }

      return 0;
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String"/> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      return string.Format("Id: {0}, EventPeriod: {1}, Interval: {2}, Prior: {3}, Day: {4}, Hour: {5}, Min: {6}, Sec: {7}",
                           Id, EventPeriod, Interval, Prior, Day, Hour, Min, Sec);
    }

    #endregion
  }
}
