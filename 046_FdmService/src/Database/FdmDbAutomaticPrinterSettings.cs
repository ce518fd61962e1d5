using System;
using System.Xml.Serialization;
using Jalvirio.Fdm.Common.Interfaces.PrintService;

namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
  public class FdmDbAutomaticPrinterSettings : IComparable<FdmDbAutomaticPrinterSettings>
  {
    #region Constructor

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="FdmDbAutomaticPrinterSettings"/> Klasse.
    /// </summary>
    public FdmDbAutomaticPrinterSettings()
    {
    }

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="FdmDbAutomaticPrinterSettings"/> Klasse.
    /// </summary>
    /// <param name="printerSettings">The printer settings.</param>
    public FdmDbAutomaticPrinterSettings(IPrinterSettings printerSettings)
    {
      Id = printerSettings.Id;
    }

    #endregion

    #region Prop

    /// <summary>
    /// Die fortlaufende Identifikation (Datenbank Layer).
    /// </summary>
    [XmlElement("Id")]
    public long Id { get; set; }

    #endregion
    #region IComparable Member

    /// <summary>
    /// Vergleicht die aktuelle Instanz mit einer anderen Druckereinstellungen.
    /// </summary>
    /// <param name="other">Eine weitere Druckereinstellungen, mit der verglichen werden soll.</param>
    /// <returns></returns>
    public int CompareTo(FdmDbAutomaticPrinterSettings other)
    {
      if (other == null)
      {
        return -1;
      }

      return (other.Id != Id) ? -1 : 0;
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Gibt eine <see cref="System.String"/>, der diese Instanz repräsentiert, zurück.
    /// </summary>
    /// <returns>
    ///  Eine <see cref="System.String"/>, der diese Instanz repräsentiert.
    /// </returns>
    public override string ToString()
    {
      return string.Format("Id: {0}",Id);
    }

    #endregion
  }
}
