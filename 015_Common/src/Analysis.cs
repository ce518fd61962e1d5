/*
 * Describes how an analysis is configured: a type enum plus a bitmask of options, persisted
 * through ISerializable and through a version-prefixed binary format whose version byte is written
 * as 0 and ignored when read. The boolean properties are views over AnalysisFlag: reading tests
 * bits, and writing sets or clears them in place, so several properties affect one another.
 * DatabaseId is carried alongside but takes part in neither equality nor either persistence path.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.Enums;

    [Serializable]
    public class Analysis : IAnalysis, IEquatable<IAnalysis>, IBinaryDataAccess, ISerializable
    {
        #region Constants and Fields

        /// <summary>
        /// Written by both writers but only skipped by the readers, so no field depends on the
        /// version yet.
        /// </summary>
        private const byte FdmVersionNumber = 0;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Defaults to an event list with no option bits set, which IsStandard reports as true.
        /// </summary>
        public Analysis()
        {
            this.AnalysisType = AnalysisType.EventList;
            this.AnalysisFlag = 0;
        }

        public Analysis(AnalysisType analysisType, int analysisFlag)
        {
            this.AnalysisType = analysisType;
            this.AnalysisFlag = analysisFlag;
        }

        /// <summary>
        /// Formatter constructor. If reading throws InvalidCastException, the object falls back to
        /// the same defaults as the parameterless constructor instead of failing.
        /// </summary>
        public Analysis(SerializationInfo info, StreamingContext context)
        {
            const int OffsetAnalysisReanalysZero = 0;

            try
            {
                // The version byte is read only to consume the entry; its value is not used.
                info.GetByte("FdmVersionNumber");

                this.AnalysisType = (AnalysisType)info.GetValue("FullAnalysisType", typeof(AnalysisType));

                this.AnalysisFlag = info.GetInt32("AnalysisFlag");
            }
            catch (InvalidCastException)
            {
                this.AnalysisType = AnalysisType.EventList;
                this.AnalysisFlag = OffsetAnalysisReanalysZero;
            }
        }

        #endregion

        #region Public Properties

        public long DatabaseId { get; set; }

        public AnalysisType AnalysisType { get; set; }

        public int AnalysisFlag { get; set; }

        public bool IsStandard
        {
            get
            {
                // Standard means neither of the two low bits is set.
                int analysisFlagTest = this.AnalysisFlag & 0x3;

                return analysisFlagTest == 0;
            }

            // Setting true clears both low bits, which also turns off IsBatch,
            // IsBatchWithUserAdmin and IsDataManagerIntermediateCounterAvailable; setting false
            // changes nothing.
            set
            {
                if (value)
                {
                    this.AnalysisFlag = this.AnalysisFlag & ~0x3;
                }
            }
        }

        public bool IsBatch
        {
            get
            {
                return (this.AnalysisFlag & 0x01) == 0x01;
            }

            set
            {
                if (value)
                {
                    this.AnalysisFlag = this.AnalysisFlag | 0x01;
                }
                else
                {
                    this.AnalysisFlag = this.AnalysisFlag & ~0x01;
                }
            }
        }

        /// <summary>
        /// Requires both bits 0x1 and 0x2. Clearing it clears both, so IsBatch becomes false too.
        /// With AnalysisFlag 0x15, IsBatch is true but this is false, since 0x15 &amp; 0x3 is 1.
        /// </summary>
        public bool IsBatchWithUserAdmin
        {
            get
            {
                return (this.AnalysisFlag & 0x03) == 0x03;
            }

            set
            {
                if (value)
                {
                    this.AnalysisFlag = this.AnalysisFlag | 0x03;
                }
                else
                {
                    this.AnalysisFlag = this.AnalysisFlag & ~0x03;
                }
            }
        }

        /// <summary>
        /// Example: AnalysisFlag 0x15 has bits 0x04 and 0x10 set, so this property and
        /// IsHighLowValueSavingActiv are true while IsExternalWaterDataActiv is false.
        /// </summary>
        public bool IsAlarmStatisticActiv
        {
            get
            {
                return (this.AnalysisFlag & 0x04) == 0x04;
            }

            set
            {
                if (value)
                {
                    this.AnalysisFlag = this.AnalysisFlag | 0x04;
                }
                else
                {
                    this.AnalysisFlag = this.AnalysisFlag & ~0x04;
                }
            }
        }

        public bool IsExternalWaterDataActiv
        {
            get
            {
                return (this.AnalysisFlag & 0x08) == 0x08;
            }

            set
            {
                if (value)
                {
                    this.AnalysisFlag = this.AnalysisFlag | 0x08;
                }
                else
                {
                    this.AnalysisFlag = this.AnalysisFlag & ~0x08;
                }
            }
        }

        public bool IsHighLowValueSavingActiv
        {
            get
            {
                return (this.AnalysisFlag & 0x10) == 0x10;
            }

            set
            {
                if (value)
                {
                    this.AnalysisFlag = this.AnalysisFlag | 0x10;
                }
                else
                {
                    this.AnalysisFlag = this.AnalysisFlag & ~0x10;
                }
            }
        }

        /// <summary>
        /// Uses the same 0x1 bit as IsBatch, so setting either one changes the other.
        /// </summary>
        public bool IsDataManagerIntermediateCounterAvailable
        {
            get
            {
                return (this.AnalysisFlag & 0x1) == 0x1;
            }

            set
            {
                if (value)
                {
                    this.AnalysisFlag = this.AnalysisFlag | 0x1;
                }
                else
                {
                    this.AnalysisFlag = this.AnalysisFlag & ~0x1;
                }
            }
        }
        /// <summary>
        /// Only another Analysis instance can be equal; any other IAnalysis implementation returns
        /// false. Compares the type and the whole flag word, not DatabaseId.
        /// </summary>
        public bool Equals(IAnalysis other)
        {
            if (other == null)
            {
                return false;
            }

            Analysis otherAnalysis = other as Analysis;

            if (otherAnalysis == null)
            {
                return false;
            }

            return this.AnalysisType == otherAnalysis.AnalysisType && this.AnalysisFlag == otherAnalysis.AnalysisFlag;
        }


        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("FdmVersionNumber", FdmVersionNumber);

            // Keys must match those read by the serialization constructor.
            info.AddValue("FullAnalysisType", this.AnalysisType);
            info.AddValue("AnalysisFlag", this.AnalysisFlag);
        }

        public void WriteBinaryData(BinaryWriter writer)
        {
            if (writer == null)
            {
                return;
            }
            writer.Write(FdmVersionNumber);
            // The enum is stored as its int value and cast back without a range check, so unknown
            // numbers survive a round trip.
            writer.Write((int)this.AnalysisType);
            writer.Write(this.AnalysisFlag);
        }

        public void ReadBinaryData(BinaryReader reader)
        {
            if (reader == null)
            {
                return;
            }

            // Consumes the version byte so that the following reads line up with the writer's
            // order.
            reader.ReadByte();

            this.AnalysisType = (AnalysisType)reader.ReadInt32();
            this.AnalysisFlag = reader.ReadInt32();
        }
        #endregion
    }
}
