/*
 * Holds one measurement batch: its time window with timezone offsets, descriptive texts, the start
 * and stop users, an analysis kind and report period, and a byte of error flags exposed as four
 * booleans. The string properties never return null, because their getters replace null with an
 * empty string. A batch is persisted two ways, through .NET serialization (GetObjectData and the
 * SerializationInfo constructor) or through a raw BinaryWriter/BinaryReader stream. Both write a
 * version byte first, so readers skip fields that older writers did not produce. DatabaseId and
 * Channel are neither persisted nor compared by Equals.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// Messcharge (Messwert-Zeitblock)
    /// </summary>
    [Serializable()]
    public class Batch : IBatch, IReportBase, IBusinessEntity, IEquatable<IBatch>, IBinaryDataAccess, ISerializable
    {
        /// <summary>
        /// Version-Nummer des FDM
        /// </summary>
        private const Byte FdmVersionNumber = 2;

        /// <summary>
        /// Bit für Grenzwertüberschreitung
        /// </summary>
        private const Byte FLAG_DEV_LIMIT_ERROR = 1;

        /// <summary>
        /// Bit für Spannungsausfall
        /// </summary>
        private const Byte FLAG_DEV_POWER_ERROR = 2;

        /// <summary>
        /// Bit für Gerätefehler
        /// </summary>
        private const Byte FLAG_DEV_ERROR = 4;

        /// <summary>
        /// Bit für ungültiges Eingangssignal
        /// </summary>
        private const Byte FLAG_INPUT_SIGNAL_INVALID = 8;

        /// <summary>
        /// These are the backing fields for the string properties. They may hold null, but each
        /// getter swaps null for String.Empty and stores it, so any read through a property sees a
        /// non-null string.
        /// </summary>
        private string m_description;
        private string m_name;
        private string m_batchNumber;
        private string m_startUserId;
        private string m_startUserName;
        private string m_stopUserId;
        private string m_stopUserName;

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public Batch()
        {
        }

        /// <summary>
        /// Eindeutiger Datenbankschlüssel
        /// </summary>
        public long DatabaseId { get; set; }

        /// <summary>
        /// Dateninteg./Dateistatus.
        /// </summary>
        public DataIntegrityType DataIntegrity { get; set; }
        
        /// <summary>
        /// Chargenstart
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Timezone offset
        /// </summary>
        public TimeSpan StartTimeOffset { get; set; }

        /// <summary>
        /// Chargenende
        /// </summary>
        public DateTime StopTime { get; set; }

        /// <summary>
        /// Timezone offset
        /// </summary>
        public TimeSpan StopTimeOffset { get; set; }

        /// <summary>
        /// Analyseart (Auswertung & Report)
        /// </summary>
        public AnalysisType AnalysisKind { get; set; }

        /// <summary>
        /// Gibt die Zeitspanne an, mit welcher der Report ausgeführt wurde
        /// </summary>
        public TimeSpan TimePeriod { get; set; }

        /// <summary>
        /// Gibt an ob bei Schaltzeitjobs die maxbis Option verwendet wird
        /// </summary>
        public Boolean IsAdditionalHour { get; set; }

        /// <summary>
        /// Kanalzuordnung
        /// </summary>
        public IChannel Channel
        {
            // No channel is kept: every read returns null and any assigned value is dropped.
            get
            {
                return null;
            }
            set { }
        }

        /// <summary>
        /// Messperiodenbezeichnung.
        /// </summary>
        public string Description {
            get
            {
                // ?? with assignment caches the empty string on the first read of a null field.
                // Setting null later is allowed and turns back into empty on the next read.
                // WriteBinaryData relies on this, because BinaryWriter.Write(string) rejects null.
                return this.m_description ?? (this.m_description = String.Empty);
            }
            set { this.m_description = value; }
        }

        /// <summary>
        /// Messperioden - Nr/Komment.
        /// </summary>
        public string Name
        {
            get
            {
                return this.m_name ?? (this.m_name = String.Empty);
            }
            set { this.m_name = value; }
        }

        /// <summary>
        /// Chargen-Nr
        /// </summary>
        public string BatchNumber
        {
            get
            {
                return this.m_batchNumber ?? (this.m_batchNumber = String.Empty);
            }
            set { this.m_batchNumber = value; }
        }

        /// <summary>
        /// Benutzer-ID. Ansonsten kein Bezug auf Benutzer-Tabelle (Referenz-Integrität).
        /// </summary>
        public string StartUserId
        {
            get
            {
                return this.m_startUserId ?? (this.m_startUserId = String.Empty);
            }
            set { this.m_startUserId = value; }
        }

        /// <summary>
        /// Benutzername beim Chargenstart. Ansonsten kein Bezug auf Benutzer-Tabelle (Referenz-Integrität).
        /// </summary>
        public string StartUserName
        {
            get
            {
                return this.m_startUserName ?? (this.m_startUserName = String.Empty);
            }
            set { this.m_startUserName = value; }
        }

       /// <summary>
       /// Benutzer-ID. Ansonsten kein Bezug auf Benutzer-Tabelle (Referenz-Integrität).
       /// </summary>
        public string StopUserId
        {
            get
            {
                return this.m_stopUserId ?? (this.m_stopUserId = String.Empty);
            }
            set { this.m_stopUserId = value; }
        }

        /// <summary>
        /// Benutzername beim Chargenende. Ansonsten kein Bezug auf Benutzer-Tabelle (Referenz-Integrität).
        /// </summary>
        public string StopUserName
        {
            get
            {
                return this.m_stopUserName ?? (this.m_stopUserName = String.Empty);
            }
            set { this.m_stopUserName = value; }
        }

        /// <summary>
        /// Markierung einer Messcharge (Bitfeld der Fehlerzustände)
        /// </summary>
        public byte Flag { get; set; }

        /// <summary>
        /// Grenzwertüberschreitung
        /// </summary>	
        public Boolean IsLimitFailure {
            get
            {
                // Each error state is one bit of Flag. With Flag = 5 (binary 101), bits 1 and 4
                // are set, so IsLimitFailure and IsDeviceError are true and IsPowerFailure is
                // false.
                return (Int32)( this.Flag & FLAG_DEV_LIMIT_ERROR ) == FLAG_DEV_LIMIT_ERROR;
            }
            set
            {
                // Setting true ORs the bit in, and setting false ANDs with its complement. The
                // cast back to byte is needed because ~ yields an int. With Flag = 5, clearing
                // this bit gives 5 & ~1 = 4. All other bits stay as they are, including those
                // above 8 that have no property.
                if (value)
                    this.Flag |= FLAG_DEV_LIMIT_ERROR;
                else
                    this.Flag = (byte)(this.Flag & ~FLAG_DEV_LIMIT_ERROR);
            }
        }
        /// <summary>
        /// Spannungsausfall
        /// </summary>	
        public Boolean IsPowerFailure
        {
            get
            {
                // This is the same bit test as IsLimitFailure, applied to bit 2.
                return (Int32)( this.Flag & FLAG_DEV_POWER_ERROR ) == FLAG_DEV_POWER_ERROR;
            }
            set
            {
                // This uses the same set/clear pattern as IsLimitFailure, on bit 2.
                if (value)
                    this.Flag |= FLAG_DEV_POWER_ERROR;
                else
                    this.Flag = (byte)( this.Flag & ~FLAG_DEV_POWER_ERROR );
            }
        }
        /// <summary>
        /// Gerätefehler.
        /// </summary>	
        public Boolean IsDeviceError
        {
            get
            {
                // This is the same bit test, applied to bit 4.
                return (Int32)( this.Flag & FLAG_DEV_ERROR ) == FLAG_DEV_ERROR;
            }
            set
            {
                if ( value )
                    this.Flag |= FLAG_DEV_ERROR;
                else
                    this.Flag = (byte)( this.Flag & ~FLAG_DEV_ERROR );
            }
        }

        /// <summary>
        /// Eingangssignal ungültig.
        /// </summary>	
        public Boolean IsInputSignalInvalid
        {
            get
            {
                // This is the same bit test, applied to bit 8.
                return (Int32)(this.Flag & FLAG_INPUT_SIGNAL_INVALID) == FLAG_INPUT_SIGNAL_INVALID;
            }
            set
            {
                if (value)
                    this.Flag |= FLAG_INPUT_SIGNAL_INVALID;
                else
                    this.Flag = (byte)(this.Flag & ~FLAG_INPUT_SIGNAL_INVALID);
            }
        }
        /// <summary>
        /// Desirialisationskonstruktor;
        /// </summary>
        /// <param name="info">serialzation info object</param>
        /// <param name="context">streaming context object</param>
        public Batch(SerializationInfo info, StreamingContext context)
        {
            // The stored version picks which keys are read. Version 0 has only the basic fields,
            // version 1 adds Timespan and IsAdditionalHour, and version 2 adds both offsets. Keys
            // an older stream lacks are never read, so those properties stay TimeSpan.Zero or
            // false.
            var fdmVersion = info.GetByte("FdmVersionNumber");

            this.DataIntegrity = (DataIntegrityType)info.GetValue("DataIntegrity", typeof( DataIntegrityType ));
            // The strings are assigned through the properties, so any later read returns empty
            // rather than null.
            this.Description = info.GetString("Description");
            this.Name = info.GetString("Name");
            this.BatchNumber = info.GetString("BatchNumber");
            this.Flag = info.GetByte("Flag");
            this.StartUserId = info.GetString("StartUserId");
            this.StartUserName = info.GetString("StartUserName");
            this.StopUserId = info.GetString("StopUserId");
            this.StopUserName = info.GetString("StopUserName");

            this.StartTime = info.GetDateTime("StartTime");
            this.StopTime = info.GetDateTime("StopTime");

            this.AnalysisKind = (AnalysisType)info.GetValue("AnalysisKind", typeof( AnalysisType ));

            if (fdmVersion > 0)
            {
                // TimeSpans are stored as tick counts and rebuilt with new TimeSpan(ticks). For
                // example, one hour is 36,000,000,000 ticks.
                long timespan = info.GetInt64("Timespan");
                this.TimePeriod = new TimeSpan(timespan);
                this.IsAdditionalHour = info.GetBoolean("IsAdditionalHour");
            }

            if (fdmVersion > 1)
            {
                this.StartTimeOffset = new TimeSpan(info.GetInt64("StartTimeOffset"));
                this.StopTimeOffset = new TimeSpan(info.GetInt64("StopTimeOffset"));
            }
        }

        /// <summary>
        /// Serialisiert das BatchBusinessEntity-Objekt in den SerializationInfo
        /// </summary>
        /// <param name="info">serialzation info object</param>
        /// <param name="context">streaming context object</param>
        [SecurityPermission(System.Security.Permissions.SecurityAction.Demand,
            SerializationFormatter=true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info throws here, whereas WriteBinaryData simply returns on a null writer.
            if (info == null)
                throw new ArgumentNullException("info");
            
            // This writes version 2 and every key the deserialization constructor can read, so a
            // reader of this output takes both version branches.
            info.AddValue("FdmVersionNumber", FdmVersionNumber);

            // Each key name here must match the one the deserialization constructor asks for.
            info.AddValue("DataIntegrity", this.DataIntegrity);
            info.AddValue("Description", this.Description);
            info.AddValue("Name", this.Name);
            info.AddValue("BatchNumber", this.BatchNumber);
            info.AddValue("Flag", this.Flag);
            info.AddValue("StartUserId", this.StartUserId);
            info.AddValue("StartUserName", this.StartUserName);
            info.AddValue("StopUserId", this.StopUserId);
            info.AddValue("StopUserName", this.StopUserName);
            info.AddValue("StartTime", this.StartTime);
            info.AddValue("StopTime", this.StopTime);

            info.AddValue("AnalysisKind", this.AnalysisKind);
            // TimePeriod and the two offsets go out as Int64 ticks.
            info.AddValue("Timespan", TimePeriod.Ticks);
            info.AddValue("IsAdditionalHour", IsAdditionalHour);
            
            info.AddValue( "StartTimeOffset", StartTimeOffset.Ticks );
            info.AddValue( "StopTimeOffset", StopTimeOffset.Ticks);
        }

        /// <summary>
        /// Prüft die Gleichheit zwischen zwei Batch-Objekten (ohne Kanalzuordnung und Echtzeitbatch-Ende). 
        /// </summary>
        /// <param name="other">
        /// Das mit dieser Instanz zu vergleichende Messchargenobjekt ( IBatch-Typ ).
        /// </param>
        /// <returns>
        /// true, wenn das angegebene Objekt gleich dieser Instanz ist; andernfalls false, wenn andere NULL (Null-Zeiger) bzw. ungleich ist.
        /// </returns>
        public Boolean Equals(IBatch other )
        {
            // A null other is unequal. The stored properties are compared, except Channel and
            // DatabaseId. Strings compare by value and ordinally through ==, and the four flag
            // booleans are derived from Flag.
            if (other == null)
                return false;

            var retVal = true;

            // Hinw. : Kanalzuordnung und Echtzeitbatch-Ende wird nicht verglichen.
            retVal &= ( ( DataIntegrity == other.DataIntegrity ) &&
                        ( StartTime == other.StartTime ) &&
                        ( StartTimeOffset == other.StartTimeOffset ) &&
                        ( StopTime == other.StopTime ) &&
                        ( StopTimeOffset == other.StopTimeOffset ) &&
                        ( AnalysisKind == other.AnalysisKind ) &&
                        ( Description == other.Description ) &&
                        ( Name == other.Name ) &&
                        ( BatchNumber == other.BatchNumber ) &&
                        ( StartUserId == other.StartUserId ) &&
                        ( StartUserName == other.StartUserName ) &&
                        ( StopUserId == other.StopUserId ) &&
                        ( StopUserName == other.StopUserName ) &&
                        ( Flag == other.Flag ) &&
                        ( IsLimitFailure == other.IsLimitFailure ) &&
                        ( IsPowerFailure == other.IsPowerFailure ) &&
                        ( IsDeviceError == other.IsDeviceError ) &&
                        ( IsInputSignalInvalid == other.IsInputSignalInvalid ) &&
                        ( TimePeriod == other.TimePeriod ) &&
                        ( IsAdditionalHour == other.IsAdditionalHour ));

            if (!retVal)
                return false;

            return retVal;
        }
                
        /// <summary>
        /// Writes all data to a BinaryWriter
        /// </summary>
        /// <param name="writer">the BinaryWriter to use</param>
        public void WriteBinaryData(BinaryWriter writer)
        {
            // A null writer writes nothing and raises no error. After the version byte, the fields
            // go out in a fixed order, and ReadBinaryData must read them in exactly that order.
            if (writer == null)
                return;

            writer.Write(FdmVersionNumber);

            // Enums are narrowed to one byte, so DataIntegrity and AnalysisKind values must lie
            // between 0 and 255 to survive the round trip.
            writer.Write((byte) this.DataIntegrity);
            // BinaryWriter prefixes each string with its length, and the getters ensure none of
            // these strings is null.
            writer.Write(this.Description);
            writer.Write(this.Name);
            writer.Write(this.BatchNumber);
            writer.Write(this.Flag);
            writer.Write(this.StartUserId);
            writer.Write(this.StartUserName);
            writer.Write(this.StopUserId);
            writer.Write(this.StopUserName);
            // ToBinary packs the ticks and the DateTimeKind into one Int64, which FromBinary
            // unpacks on the read side.
            writer.Write(this.StartTime.ToBinary());
            writer.Write(this.StopTime.ToBinary());
            
            writer.Write((byte) this.AnalysisKind);
            // These fields are written unconditionally, because this writer always emits version
            // 2.
            writer.Write(TimePeriod.Ticks);
            writer.Write(IsAdditionalHour);

            writer.Write(StartTimeOffset.Ticks);
            writer.Write(StopTimeOffset.Ticks);
        }

        /// <summary>
        /// Reads all data from a BinaryReader
        /// </summary>
        /// <param name="reader">the BinaryReader to use</param>
        public void ReadBinaryData(BinaryReader reader)
        {
            // A null reader leaves the object unchanged.
            if (reader == null)
                return;

            // Version gating here matches the deserialization constructor, but this method fills
            // an existing instance. Fields the stream lacks keep whatever values the object
            // already had rather than being reset. For example, a version 1 stream ends after
            // IsAdditionalHour, so the offsets stay as they were.
            var fdmVersion = reader.ReadByte();
            
            // The reads mirror WriteBinaryData field for field, so reordering either side breaks
            // every stored stream.
            this.DataIntegrity = (DataIntegrityType) reader.ReadByte();
            this.Description = reader.ReadString();
            this.Name = reader.ReadString();
            this.BatchNumber = reader.ReadString();
            this.Flag = reader.ReadByte();
            this.StartUserId = reader.ReadString();
            this.StartUserName = reader.ReadString();
            this.StopUserId = reader.ReadString();
            this.StopUserName = reader.ReadString();
            // Each DateTime is unpacked from the single Int64 that ToBinary produced.
            this.StartTime = DateTime.FromBinary(reader.ReadInt64());
            this.StopTime = DateTime.FromBinary(reader.ReadInt64());

            this.AnalysisKind = (AnalysisType)reader.ReadByte();

            if (fdmVersion > 0)
            {
                // This reads the period as ticks, in the same order it was written.
                this.TimePeriod = new TimeSpan(reader.ReadInt64());
                this.IsAdditionalHour = reader.ReadBoolean();
            }

            if (fdmVersion > 1)
            {
                // Offsets exist only in version 2 streams.
                this.StartTimeOffset = new TimeSpan(reader.ReadInt64());
                this.StopTimeOffset = new TimeSpan(reader.ReadInt64());
            }
        }
    }
}
