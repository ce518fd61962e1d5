using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    /// <summary>
    /// Vorerst wird es nur 1 ChannelConfigurationBlock geben, der alle Konfigurationsdaten eines 
    /// Analysator-Channels beinhaltet. Relevant sind Daten ab REV_ANA_DATA_CHANNEL_1_3
    /// </summary>
    public interface IAnalysatorDataChannelConfigurationBlock : ICloneable
    {
        /// <summary>
        /// Null-terminierte Parameterbezeichnung
        /// </summary>
        string Parameter { get; }
        
        /// <summary>
        /// Null-terminierte Kanalbezeichnung
        /// </summary>
        string Channel { get; }
        
        /// <summary>
        /// Null-terminierte Prozesswertbezeichnung - ein Channel kann mehrere
        /// Werte liefern
        /// </summary>
        string ProcessValue { get; }
        
        /// <summary>
        /// Anzahl der Dezimalen (bei 0 wird die Vorkommastelle nur ohne Exponential-Darstellung, evt. mit Mille-Umrechnung dargestellt)
        /// </summary>
        float Precision { get; }
        
        /// <summary>
        /// Standardmässige bzw. gespeicherte Basiseinheit
        /// </summary>
        AutoRanging.UnitId StandardUnit { get; }
        
        /// <summary>
        /// Einheit auf der Geraeteanzeige
        /// </summary>
        AutoRanging.UnitId GuiUnit { get; }
        
        /// <summary>
        /// Messdaten-Base-Format
        /// </summary>
        AutoRanging.FormatId ValueFormat { get; }
        
        /// <summary>
        /// Geraeteanzeigeformat 
        /// </summary>
        AutoRanging.FormatId GuiFormat { get; }
    }
}
