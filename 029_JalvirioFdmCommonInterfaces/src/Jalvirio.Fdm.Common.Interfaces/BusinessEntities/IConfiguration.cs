using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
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
        Plus14
    }

	[Flags]
	public enum ConfigurationFlags
	{
		None = 0,
		IsSummerNormalTimeChangeActiv = 0x01
	}

	public interface IConfiguration : IBusinessEntity, IEquatable<IConfiguration>
    {
        string Tag { get; set; }

        long Number { get; set; }

        IList<IChannel> Channels { get; }

		IList<IBatchSetting> BatchSettings { get; }

        IList<ILimit> Limits { get; }
		
		IList<IAnalysis> ReportTypes { get; }

		bool EqualsIgnoreChannels(IConfiguration configuration);
        
		ConfigurationTimeZone TimeZone { get; }
		
		ConfigurationFlags Flags { get; }
	}
}
