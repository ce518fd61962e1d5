using System;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using System.Xml.Serialization;

namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
  public class FdmDbAutomaticVisualizationTemplate : IComparable<FdmDbAutomaticVisualizationTemplate>
  {
    #region Constructor

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="FdmDbAutomaticVisualizationTemplate"/> Klasse.
    /// </summary>
    public FdmDbAutomaticVisualizationTemplate()
    {
    }

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="FdmDbAutomaticVisualizationTemplate"/> Klasse.
    /// </summary>
    /// <param name="template">The template.</param>
    public FdmDbAutomaticVisualizationTemplate(IVisualizationTemplate template)
    {
      Id = template.Id;
      Name = template.Name;
    }

    #endregion

    #region Prop

    /// <summary>
    /// Die fortlaufende Identifikation (Datenbank Layer).
    /// </summary>
    [XmlElement("Identifier")]
    public long Id { get; set; }

    /// <summary>
    /// Der Name der Vorlage.
    /// </summary>
    [XmlIgnore]
    public string Name { get; set; }

    #endregion
    #region IComparable Member

    /// <summary>
    /// Vergleicht die aktuelle Instanz mit der Visualisierungsvorlage.
    /// </summary>
    /// <param name="other">Eine weitere Visualisierungsvorlage, mit der verglichen werden soll.</param>
    /// <returns></returns>
    public int CompareTo(FdmDbAutomaticVisualizationTemplate other)
    {
      return ((other.Id != Id) ||
              !(other.Name != null ? other.Name.Equals(Name) : Name == null)) ? -1 : 0;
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
