using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
	/// <summary>
	/// ICalBlock is the interface for all calibration tag2-structure-parts. Memosens
	/// Calibration is always part2.
	/// Calibrierung wird aus unterschiedlichen Elementen zusammengestellt. Wesentliche
	/// informationen werden in der gesamten Liste, die die Struktur ICalBlock enthaelt
	/// stehen, da es sich teilweise um zyklische Datenstrukturen handelt (ISampler mit IAnalysator,
	/// IAnalysator mit Memosens. etc.). Es gibt die Moeglichkeit, die Hierarchie der Kalibrierungsstein
	/// zu verfolgen - die wird derzeit aber noch nicht implementiert. Fuer viele Char-Daten werden eigene
	/// Methoden/Properties instanziert, um es dem User zu erleichtern, die Daten gleich als String zu
	/// bekommen.
	/// </summary>
	public interface ICalBlock
	{
		ICalBaseBlock BaseBlock
		{
			get;
		}

		IList<ICalResultBlock> ResultBlocks
		{
			get;
		}

		IList<ICalReferenceBlock> ReferenceBlocks
		{
			get;
		}

		IList<ICalDataSetBlock> DataSetBlocks
		{
			get;
		}

		IList<ICalStandardAdditionBlock> StandardAdditionBlocks
		{
			get;
		}

		IList<ICalSampleBlock> CalibrationSampleBlock
		{
			get;
		}
	}
}
