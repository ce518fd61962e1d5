using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
	public interface ICalBaseBlock : IBlockBase
	{
		/// <summary>
		/// allgemeine Tag2- bzw. Tag3-Block-Logdaten (zeitliches Event - siehe Blocktype Logbook_tag2_header bzw. Logbook_tag3_header)
		/// </summary>
		UnitVersionHeader LogbookHeader
		{
			get;
		    set;
		}

		/// <summary>
		/// Kalibrierungstype characterisiert aus welcher Datenart sich ein Kalibrier-Block zusammensetzt
		/// Part Block wird nur bei multi-version eingesetzt - im Falle von Welnevan is das derzeit nicht der Fall
		/// </summary>
		CalibrationDataSetType CalibrationDataSetType
		{
			get;
		    set;
		}

		/// <summary>
		/// GMT- Zeitpunkt der Speicherung im Datenlogger
		/// </summary>
		DateTime CalibrationDate
		{
			get;
		}

		/// <summary>
		/// Null-terminierter String mit der Sensor Serialnummer
		/// </summary>
		string SensorSerialNumber
		{
			get;
		}

		ushort UserId
		{
			get;
		}

		string UserName
		{
			get;
		}

		byte CalibrationMode
		{
			get;
		}

		string MeasuredParameter
		{
			get;
		}

		string MeasuredChannel
		{
			get;
		}

		string CalibrationMethod
		{
			get;
		}

		string CalibrationType
		{
			get;
		}
	}
}
