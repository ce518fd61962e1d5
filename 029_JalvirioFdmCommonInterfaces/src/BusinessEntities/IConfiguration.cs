/*
 * Describes one device configuration: a tag and number, its channels, batch settings, limits and
 * report types, a time zone and a flag set, plus a second equality check named to leave out the
 * channels. ConfigurationTimeZone numbers its entries in two blocks, an implicit run from 0 to 39
 * and explicit values from 40 to 79.
 */
using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
	/// <summary>
	/// The implicit block counts up from None = 0: Null is 15, Plus1 is 16 and Plus14 is 39, which
	/// lies directly before the first explicit value, 40. Adding a member anywhere in the implicit
	/// block pushes Plus14 to 40, and C# accepts that duplicate value without error.
	/// </summary>
	public enum ConfigurationTimeZone
	{
        None = 0,
        Minus12,
        Minus11,
        Minus10,
        Minus9_50,
        Minus9,
        Minus8,
        Minus7,
        Minus6,
        Minus5,
        Minus4,
        Minus3_50,
        Minus3,
        Minus2,
        Minus1,
        Null,
        Plus1,
        Plus2,
        Plus3,
        Plus3_50,
        Plus4,
        Plus4_50,
        Plus5,
        Plus5_50,
        Plus5_75,
        Plus6,
        Plus6_50,
        Plus7,
        Plus8,
        Plus8_75,
        Plus9,
        Plus9_50,
        Plus10,
        Plus10_50,
        Plus11,
        Plus11_50,
        Plus12,
        Plus12_75,
        Plus13,
        Plus14,
        /// <summary>
        /// From here every value is set by hand, and the run is unbroken from 40 to 79, so a new
        /// entry would take 80.
        /// </summary>
        America_WestEquatorCenter_Zone0_UYST = 40,
        America_WestEquatorCenter_Zone1_GFT = 41,
        America_WestEquatorCenter_Zone2_NDT = 42,
        America_WestEquatorCenter_Zone3_ADT = 43,
        America_WestEquatorCenter_Zone4_AST = 44,
        America_WestEquatorCenter_Zone4_HAA = 45,
        America_WestEquatorCenter_Zone5_EST = 46,
        America_WestEquatorCenter_Zone6_CDT = 47,
        America_WestEquatorCenter_Zone6_CST = 48,
        America_WestEquatorCenter_Zone7_HAR_MST = 49,
        Australia_Zone0_SEAT1 = 50,
        Australia_Zone10_LORD_HOWEST = 51,
        Australia_Zone11_NFSAST = 52,
        Australia_Zone12_NFK_NFT = 53,
        Australia_Zone1_SEAT2 = 54,
        Australia_Zone2_WA_WAST = 55,
        Australia_Zone3_NT_NTST = 56,
        Australia_Zone4_SA_SAST = 57,
        Australia_Zone5_QL_QLST = 58,
        Australia_Zone6_NS_NSWST = 59,
        Australia_Zone7_VI_VIC = 60,
        Australia_Zone8_TM = 61,
        Australia_Zone9_ACT_ACST = 62,
        Europe_EastRussia_Zone5_YEKST = 63,
        Europe_MidRussia_Zone4_SCT = 64,
        Europe_WestRussia_Zone3_MSK = 65,
        Europe_Zone0_WET = 66,
        Europe_Zone1_USA_CET = 67,
        Europe_Zone2_UK_EET = 68,
        FarEastRussia_Zone10_VLAT = 69,
        FarEastRussia_Zone11_ESAYET = 70,
        FarEastRussia_Zone12_PETT = 71,
        FarEastRussia_Zone13_RUT = 72,
        FarEastRussia_Zone14_ANAT = 73,
        FarEastRussia_Zone15_SRE = 74,
        FarEastRussia_Zone16_KAM = 75,
        FarEastRussia_Zone6_NOVST = 76,
        FarEastRussia_Zone7_KRAT = 77,
        FarEastRussia_Zone8_IRKT = 78,
        FarEastRussia_Zone9_YAKT = 79
    }

	/// <summary>
	/// IsSummerNormalTimeChangeActiv and Off are separate bits, so setting both gives 3.
	/// </summary>
	[Flags]
	public enum ConfigurationFlags
	{
		None = 0,
		IsSummerNormalTimeChangeActiv = 0x01,
		Off = 2
	}

	public interface IConfiguration : IBusinessEntity, IEquatable<IConfiguration>
    {
        string Tag { get; set; }

        long Number { get; set; }

        /// <summary>
        /// The lists have getters only, so callers change a configuration by editing these lists
        /// rather than assigning new ones.
        /// </summary>
        IList<IChannel> Channels { get; }

		IList<IBatchSetting> BatchSettings { get; }

        IList<ILimit> Limits { get; }
		
		IList<IAnalysis> ReportTypes { get; }

		bool EqualsIgnoreChannels(IConfiguration configuration);
        
		ConfigurationTimeZone TimeZone { get; }
		
		ConfigurationFlags Flags { get; }
	}
}
