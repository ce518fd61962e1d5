/*
 * An ArrayList whose indexer casts each element to SMTimeZone on read.
 */
using System;
using System.Collections;

namespace Jalvirio.TimeZoneManager.TimeZoneHelper.IxmeRel
{
	[Serializable]
	internal class SMTimeZoneList : ArrayList
	{
		public SMTimeZoneList(int capacity) : base(capacity)
		{}

		public new SMTimeZone this[int index]
		{
			get
			{
				return (SMTimeZone)base[index];
			}
		}
	}
}
