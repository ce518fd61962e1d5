/*
 * Value type that links a source database id to a target id for an analog or non-analog channel;
 * equality compares all three properties.
 */
using System;

namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
	public struct ReferenceMapping : IEquatable<ReferenceMapping>
	{
		public bool IsAnalogChannel { get; set; }
		public long SourceDatabaseId { get; set; }
		public long TargetDatabaseId { get; set; }

		public override bool Equals(object obj)
		{
			if(!(obj is ReferenceMapping))
			{
				return false;
			}

			return Equals((ReferenceMapping)obj);
		}

		public static bool operator ==(ReferenceMapping ref1, ReferenceMapping ref2)
		{
			return ref1.Equals(ref2);
		}

		public static bool operator !=(ReferenceMapping ref1, ReferenceMapping ref2)
		{
			return ! ref1.Equals(ref2);
		}

		public bool Equals(ReferenceMapping other)
		{
			return SourceDatabaseId == other.SourceDatabaseId &&
			       TargetDatabaseId == other.TargetDatabaseId &&
			       IsAnalogChannel == other.IsAnalogChannel;
		}

		/// <summary>
		/// Every mapping returns the same hash code, which keeps equal mappings hashing equally but
		/// puts all of them in one bucket of a hash-based collection.
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}
	}
}
