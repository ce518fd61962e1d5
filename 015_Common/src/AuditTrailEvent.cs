/*
 * Represents one audit trail entry: when it happened, its category and Int16 event code, free
 * text, user identity, flags and a device or configuration id. It also turns the entry into
 * display text and into two persisted forms. CategoryText and FullEventText map the category and
 * the event code to localized resource strings, and FullEventText inserts Text into the event's
 * format string. Both the ISerializable path (GetObjectData and the SerializationInfo constructor)
 * and the BinaryWriter/BinaryReader path (WriteBinaryData and ReadBinaryData) start with a version
 * byte, currently 1. The readers branch on that byte, so version 0 data, which stored a single
 * user-administration boolean instead of flags, still loads. In the binary path the write order
 * and the read order must match field for field.
 */
#region Using Directives

using System;
using System.Globalization;
using System.IO;
using System.Security.Permissions;
using System.Runtime.Serialization;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.AuditTrail;

#endregion

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    using Resources = Jalvirio.Fdm.Common.Resources.AuditTrail.Resources;
    /// <summary>
    /// This class shows one audit trail event.
    /// </summary>
    [Serializable]
    public class AuditTrailEvent : IAuditTrailEvent, IBusinessEntity, IEquatable<IAuditTrailEvent>, IBinaryDataAccess, ISerializable
    {
        #region Constants

        /// <summary>
        /// Version byte written first by both WriteBinaryData and GetObjectData. Readers treat 0 as
        /// the old layout with one boolean and any value above 0 as the layout with Flags and
        /// DeviceOrConfigurationId. Raising this number alone therefore changes no reader
        /// behaviour. A new layout needs a new branch in both the SerializationInfo constructor and
        /// ReadBinaryData.
        /// </summary>
        private const byte AUDIT_TRAIL_VERSION_NUMBER = 1;

        #endregion

        #region Attributes

        /// <summary>
        /// Backing fields for the string properties. They may hold null, but each property getter
        /// replaces null with String.Empty on first read. As a result, the serializers and Equals
        /// never receive null from the properties.
        /// </summary>
        private String _text;
        private String _userId;
        private String _userName;

        #endregion

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="AuditTrailEvent"/> class.</summary>
        public AuditTrailEvent()
        {
            // New events default to original data. The serialization constructor and
            // ReadBinaryData overwrite this with the stored value.
            DataIntegrity = DataIntegrityType.OriginalData;
        }

        /// <summary>Initializes a new instance of the <see cref="AuditTrailEvent"/> class in the context of serialization.</summary>
        public AuditTrailEvent(SerializationInfo info, StreamingContext context)
        {
            // Get Fdm version number
            var versionNumber = info.GetByte("FdmVersionNumber");
            // The version byte is read first and kept until the end, where it decides how the
            // flags are restored. GetObjectData stores DataIntegrity as the enum itself, so it
            // comes back through GetValue with the enum type rather than as a byte.
            DataIntegrity = (DataIntegrityType)info.GetValue("DataIntegrity", typeof(DataIntegrityType));

            // TimeStamp, Category, EventId and the three strings are present in every version, so
            // they are read unconditionally and in any order by key.
            TimeStamp = info.GetDateTime("TimeStamp");
            // Category is stored as a byte, so it is read with GetByte and converted back. A byte
            // that matches no defined category still produces an enum value, and CategoryText then
            // returns an empty string for it.
            Category = (AuditTrailCategoryType)Enum.ToObject(typeof(AuditTrailCategoryType), info.GetByte("Category"));
            EventId = info.GetInt16("EventId");
            // The strings are assigned through the properties. A null from the info is kept in the
            // field, but later reads of the property return an empty string.
            Text = info.GetString("Text");
            UserId = info.GetString("UserId");
            UserName = info.GetString("UserName");

            // flags; depend on version number
            if (versionNumber == 0)
            {
                // version 0
                var userAdministrationIsEnabled = info.GetBoolean("UserAdministrationEnabled");
                // Version 0 stored only a boolean: true becomes the single
                // UserAdministrationEnabled flag and false becomes None. DeviceOrConfigurationId
                // is not part of that layout and keeps its default of 0.
                Flags = userAdministrationIsEnabled ? AuditTrailEventFlags.UserAdministrationEnabled : AuditTrailEventFlags.None;
            }
            // A byte is never negative, so exactly one of the two branches runs. Every version
            // above 1 is read with the version 1 layout. Reading the "Flags" key for version 0
            // data would fail because that key was never stored; this is why the branch exists.
            if (versionNumber > 0)
            {
                // version 1 and above
                Flags = (AuditTrailEventFlags)info.GetValue("Flags", typeof (AuditTrailEventFlags));
                DeviceOrConfigurationId = info.GetInt64("DeviceOrConfigurationId");
            }
        }

        #endregion

        #region Implementation of IBussinessEntity

        /// <summary>
        /// Gets or sets the record database id.
        /// </summary>
        /// <value>The record database id.</value>
        public Int64 DatabaseId { get; set; }

        /// <summary>
        /// Gets or sets the record data integrity.
        /// </summary>
        /// <value>The data integrity.</value>
        public DataIntegrityType DataIntegrity { get; set; }

        #endregion

        #region Implementation of IAuditTrailEvent

        /// <summary>
        /// Gets or sets the record time stamp.
        /// </summary>
        /// <value>The time stamp.</value>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the audit trail category.
        /// </summary>
        /// <value>The category.</value>
        public AuditTrailCategoryType Category { get; set; }

        /// <summary>
        /// Gets the audit trail category as a description.
        /// </summary>
        /// <value>The category text.</value>
        public string CategoryText
        {
            // The category is looked up on every read, not cached. Categories without a case here
            // fall to the default and give an empty string, not an exception.
            get
            {
                switch (Category)
                {
                    case AuditTrailCategoryType.Application:
                        return Resources.Category_Application;
                    case AuditTrailCategoryType.Topology:
                        return Resources.Category_Topology;
                    case AuditTrailCategoryType.Archiving:
                        return Resources.Category_Archiving;
                    case AuditTrailCategoryType.Template:
                        return Resources.Category_Template;
                    case AuditTrailCategoryType.Login:
                        return Resources.Category_Login;
                    case AuditTrailCategoryType.UserAdministration:
                        return Resources.Category_UserAdministration;
                    case AuditTrailCategoryType.Automatic:
                        return Resources.Category_Automatic;
                    case AuditTrailCategoryType.ReadoutData:
                        return Resources.Category_ReadoutData;
                    default:
                        return String.Empty;
                }
            }
        }

        /// <summary>
        /// Gets or sets the audit trail event identifier.
        /// </summary>
        /// <value>The event identifier.</value>
        public Int16 EventId { get; set; }

        /// <summary>
        /// Gets or sets an additional text of the event.
        /// </summary>
        /// <value>The text.</value>
        public String Text
        {
            // The first get turns a null field into String.Empty and stores it. This keeps
            // BinaryWriter.Write(string), which rejects null, working in WriteBinaryData. It also
            // gives FullEventText a value it can test for emptiness.
            get { return _text ?? (_text = String.Empty); }
            set { _text = value; }
        }

        /// <summary>
        /// Gets the full event text, by combining the text from the <see cref="EventId"/> property and the <see cref="Text"/> property.
        /// </summary>
        /// <value>The full event text.</value>
        public String FullEventText
        {
            get
            {
                // With no Text, the resource string is returned unformatted. Any placeholder such
                // as {0} in it therefore stays visible in the result.
                if (String.IsNullOrEmpty(Text))
                {
                    return FullEventTextForId;
                }
                // Otherwise Text fills placeholder {0} of the event's format string, using
                // invariant culture. Example: format "Node {0} deleted" with Text "Pump 1" gives
                // "Node Pump 1 deleted". A format without {0} drops Text. A format containing {1}
                // or higher throws FormatException, because only one argument is supplied. Braces
                // inside Text are not interpreted, since Text is an argument.
                return String.Format(CultureInfo.InvariantCulture, FullEventTextForId, Text);
            }
        }

        /// <summary>
        /// Gets or sets the user identification.
        /// </summary>
        /// <value>The user id.</value>
        public String UserId
        {
            // Same rule as Text: a null field reads as an empty string and is stored as such on
            // first read.
            get { return _userId ?? (_userId = String.Empty); }
            set { _userId = value; }
        }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        /// <value>The user name.</value>
        public String UserName
        {
            // Same rule as Text and UserId, so the binary writer and Equals never receive a null
            // user name from this instance.
            get { return _userName ?? (_userName = String.Empty); }
            set { _userName = value; }
        }

        /// <summary>
        /// Gets a value indicating whether user administration is enabled in this event.
        /// </summary>
        /// <value>True if user administration is enabled; otherwise, false.</value>
        public bool IsUserAdministrationEnabled
        {
            // True only when the UserAdministrationEnabled bit is set in Flags. Other bits set
            // alongside it do not change the result.
            get { return ((Flags & AuditTrailEventFlags.UserAdministrationEnabled) == AuditTrailEventFlags.UserAdministrationEnabled); }
        }

        /// <summary>
        /// Gets or sets everything that we need to take decisons which affect the creation of the audit trail event.
        /// </summary>
        public AuditTrailEventFlags Flags { get; set; }

        /// <summary>
        /// Gets or sets the device or configuration identifier.
        /// </summary>
        public Int64 DeviceOrConfigurationId { get; set; }

        #endregion

        #region Implementation of ISerializable

        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo to populate with data.</param>
        /// <param name="context">The destination (see System.Runtime.Serialization.StreamingContext) for this serialization.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected with an exception. The binary writer behaves differently: it
            // silently ignores a null writer.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Add Fdm version number
            info.AddValue("FdmVersionNumber", AUDIT_TRAIL_VERSION_NUMBER);
            // DataIntegrity and Flags are stored here as enum values, while the binary path
            // narrows them to single bytes. The constructor reads these two back with GetValue and
            // the enum type to match.
            info.AddValue("DataIntegrity", DataIntegrity);

            // Data only from version 0
            info.AddValue("TimeStamp", TimeStamp);
            // Category is stored as a byte in both persisted forms, which is why the constructor
            // reads it with GetByte.
            info.AddValue("Category", (byte)Category);
            info.AddValue("EventId", EventId);
            // The string properties never return null, so empty strings are stored in place of
            // null fields.
            info.AddValue("Text", Text);
            info.AddValue("UserId", UserId);
            info.AddValue("UserName", UserName);

            // Data only from version 1 and above
            info.AddValue("Flags", Flags);
            // These are the version 1 fields. They are always written, but the constructor reads
            // them only when the stored version byte is above 0.
            info.AddValue("DeviceOrConfigurationId", DeviceOrConfigurationId);
        }

        #endregion

        #region Implementation of IEquatable<IAuditTrailEvent>

        /// <summary>
        /// Determines whether the specified instance is equal to another specified instance.
        /// </summary>
        /// <param name="other">Another instance to compare to.</param>
        /// <returns>true if the value parameter equals the value of this instance; otherwise, false.</returns>
        public bool Equals(IAuditTrailEvent other)
        {
            // Quick check for null instances to avoid NullPointExceptions
            if (ReferenceEquals(other, null))
            {
                // A null other is never equal. This check also guards the property reads on other
                // below.
                return false;
            }

            // Every persisted field is compared except DatabaseId, so two events from different
            // database rows with the same content are equal. Strings are compared with ==, which
            // is ordinal and case sensitive. This instance's strings are never null, so an other
            // whose string property returns null is unequal to one holding an empty string.
            // DateTime == compares ticks only, so UTC and local values with the same ticks count
            // as equal.
            var result =
            (
                DataIntegrity == other.DataIntegrity &&
                TimeStamp == other.TimeStamp &&
                Category == other.Category &&
                EventId == other.EventId &&
                Text == other.Text &&
                UserId == other.UserId &&
                UserName == other.UserName &&
                Flags == other.Flags &&
                DeviceOrConfigurationId == other.DeviceOrConfigurationId
            );

            // Each comparison is reached only if all earlier ones held, because && stops at the
            // first false.
            return result;
        }

        #endregion

        #region Implementation of IBinaryDataAccess

        /// <summary>
        /// Writes the data of an <see cref="IAuditTrailEvent"/> to a data buffer by using the provided <see cref="BinaryWriter"/>.
        /// </summary>
        /// <param name="writer">The <see cref="BinaryWriter"/> instance.</param>
        public void WriteBinaryData(BinaryWriter writer)
        {
            // A null writer is ignored: nothing is written, no error is raised and the buffer
            // stays unchanged.
            if (writer == null)
            {
                return;
            }

            // The order of the writes below is the binary layout. ReadBinaryData reads the fields
            // in exactly this order, so any change here must be mirrored there. The version byte
            // comes first so the reader can choose the layout of the tail.
            writer.Write(AUDIT_TRAIL_VERSION_NUMBER);
            // DataIntegrity, Category and Flags are each narrowed to one byte. ReadBinaryData
            // reads each back with ReadByte.
            writer.Write((byte)DataIntegrity);
            // ToBinary packs the ticks and the DateTimeKind into one Int64, which
            // DateTime.FromBinary restores. Local-kind values are adjusted to the reading
            // machine's time zone.
            writer.Write(TimeStamp.ToBinary());
            writer.Write((byte)Category);
            writer.Write(EventId);
            // Each string is written with a length prefix. The properties supply empty strings for
            // null fields, because BinaryWriter.Write(string) rejects null.
            writer.Write(Text);
            writer.Write(UserId);
            writer.Write(UserName);
            // The flags are cast to a byte, so only their low eight bits reach the stream.
            // ReadBinaryData reads exactly one byte for them.
            writer.Write((byte)Flags);
            // Flags and DeviceOrConfigurationId form the tail that ReadBinaryData reads only when
            // the version byte is above 0.
            writer.Write(DeviceOrConfigurationId);
        }

        /// <summary>
        /// Reads the data of an <see cref="IAuditTrailEvent"/> from a data buffer by using the provided <see cref="BinaryReader"/>.
        /// </summary>
        /// <param name="reader">The <see cref="BinaryReader"/> instance.</param>
        public void ReadBinaryData(BinaryReader reader)
        {
            // A null reader leaves the instance unchanged and returns without error.
            if (reader == null)
            {
                return;
            }

            // Get Fdm version number
            var versionNumber = reader.ReadByte();
            // The byte is cast straight back to the enum, so a value that matches no named member
            // is kept as a number.
            DataIntegrity = (DataIntegrityType)reader.ReadByte();
            TimeStamp = DateTime.FromBinary(reader.ReadInt64());
            // Same conversion as in the serialization constructor. An undefined byte yields an
            // enum value for which CategoryText returns an empty string.
            Category = (AuditTrailCategoryType)Enum.ToObject(typeof(AuditTrailCategoryType), reader.ReadByte());
            EventId = reader.ReadInt16();
            // ReadString expects the length-prefixed form written by WriteBinaryData. If the
            // stream ends early, EndOfStreamException is thrown, and the fields read before that
            // point have already been assigned.
            Text = reader.ReadString();
            UserId = reader.ReadString();
            UserName = reader.ReadString();

            // flags; depend on version number
            if (versionNumber == 0)
            {
                // version 0
                var userAdministrationIsEnabled = reader.ReadBoolean();
                // Version 0 stored a boolean in place of the flags byte. DeviceOrConfigurationId
                // is absent from that layout, so when an instance is reused it keeps whatever
                // value it held before this call.
                Flags = userAdministrationIsEnabled ? AuditTrailEventFlags.UserAdministrationEnabled : AuditTrailEventFlags.None;
            }
            // A byte is never negative, so exactly one branch runs. Versions above 1 are read with
            // the version 1 layout.
            if (versionNumber > 0)
            {
                // version 1 and above
                Flags = (AuditTrailEventFlags)reader.ReadByte();
                // One flags byte and the Int64 id, matching the tail written by WriteBinaryData.
                DeviceOrConfigurationId = reader.ReadInt64();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Looks up the resource format string for EventId. FullEventText returns it directly or
        /// uses it as the format for Text. The Int16 is cast to AuditTrailEventType, so any number
        /// that matches no case label gives an empty string rather than an exception.
        /// </summary>
        private string FullEventTextForId
        {
            get
            {
                //Enumerator values of the audit events
                AuditTrailEventType eventId = (AuditTrailEventType)EventId;

                //Select the event id
                switch (eventId)
                {
                    //User Administration Events
                    case AuditTrailEventType.UserAdministrationActivated:
                        // Each case returns a resource string directly, so the order of the cases
                        // does not affect the result; cases are only grouped by topic.
                        return Resources.Event_UserAdministrationActivated;
                    case AuditTrailEventType.UserAdministrationDeActivated:
                        return Resources.Event_UserAdministrationDeActivated;
                    case AuditTrailEventType.FdaActivated:
                        return Resources.Event_FdaActivated;
                    case AuditTrailEventType.FdaDeactivated:
                        return Resources.Event_FdaDeActivated;

                    // Application
                    case AuditTrailEventType.StartApplication:
                        // Labels in this switch are distinct enum members. Adding a new event type
                        // needs its own case here; otherwise it falls to the default and shows no
                        // text.
                        return Resources.Event_StartApplication;
                    case AuditTrailEventType.ExitApplication:
                        return Resources.Event_ExitApplication;
                    case AuditTrailEventType.TopologyImported:
                        return Resources.Event_TopologyImported;

                    // Topology
                    case AuditTrailEventType.TopologyNodeCreated:
                        return Resources.Event_TopologyNodeCreated;
                    case AuditTrailEventType.TopologyNodeDeleted:
                        return Resources.Event_TopologyNodeDeleted;
                    case AuditTrailEventType.TopologyNodeRangeDeleted:
                        return Resources.Event_TopologyNodeRangeDeleted;
                    case AuditTrailEventType.TopologyNodeDeletedWithReason:
                        // Resource names here do not always repeat the case label exactly, so
                        // after renaming a resource the mapping has to be checked case by case.
                        return Resources.Event_TopologNodeDeletedWithReason;
                    case AuditTrailEventType.TopologyNodeRangeDeletedWithReason:
                        return Resources.Event_TopologyNodeRangeDeletedWithReason;
                    case AuditTrailEventType.TopologyNodeMoved:
                        return Resources.Event_TopologyNodeMoved;
                    case AuditTrailEventType.TopologyNodeRenamed:
                        return Resources.Event_TopologyNodeRenamed;
                    case AuditTrailEventType.TopologyNodeRenamedWithNewName:
                        return Resources.Event_TopologyNodeRenamedWithNewName;

                    // Merging
                    case AuditTrailEventType.MergingConfigurationsMerged:
                        return Resources.Event_MergingConfigurationsMerged;
                    case AuditTrailEventType.MergingDevicesMerged:
                        return Resources.Event_MergingDeviceMerged;
                    case AuditTrailEventType.DeviceCreated:
                        return Resources.Event_DeviceCreated;

                    // Archiving
                    case AuditTrailEventType.ArchivingExportBinary:
                        return Resources.Event_ArchivingExportBinary;
                    case AuditTrailEventType.ArchivingExportBinaryWithDelete:
                        return Resources.Event_ArchivingExportBinaryWithDelete;
                    case AuditTrailEventType.ArchivingImportBinary:
                        return Resources.Event_ArchivingImportBinary;
                    case AuditTrailEventType.ArchivingImportExcel:
                        return Resources.Event_ArchivingImportExcel;
                    case AuditTrailEventType.ArchivingImportCSV:
                        return Resources.Event_ArchivingImportCSV;
                    case AuditTrailEventType.ArchivingImportRsd:
                        return Resources.Event_ArchivingImportRsd;
                    case AuditTrailEventType.ArchivingExportSettings:
                        return Resources.Event_ArchivingExportSettings;
                    case AuditTrailEventType.ArchivingImportSettings:
                        return Resources.Event_ArchivingImportSettings;

                    // Template
                    case AuditTrailEventType.TemplateNodeCreated:
                        return Resources.Event_TemplateNodeCreated;
                    case AuditTrailEventType.TemplateNodeCreatedWithAdditionalInfo:
                        return Resources.Event_TemplateNodeCreatedWithAdditionalInfo;
                    case AuditTrailEventType.TemplateNodeDeleted:
                        return Resources.Event_TemplateNodeDeleted;
                    case AuditTrailEventType.TemplateNodeMoved:
                        return Resources.Event_TemplateNodeMoved;
                    case AuditTrailEventType.TemplateNodeRenamed:
                        return Resources.Event_TemplateNodeRenamed;
                    case AuditTrailEventType.TemplateNodeRenamed2:
                        return Resources.Event_TemplateNodeRenamed2;
                    case AuditTrailEventType.TemplateNodeUpdated:
                        return Resources.Event_TemplateNodeUpdated;
                    case AuditTrailEventType.TemplateNodeUpdatedWithAdditionalInfo:
                        return Resources.Event_TemplateNodeUpdatedWithAdditionalInfo;

                    // Login
                    case AuditTrailEventType.UserAdministrationLoginSucceed:
                        // Login outcomes each map to their own resource string. Any user or detail
                        // text comes from Text through FullEventText.
                        return Resources.Event_UserAdministrationLoginSucceed;
                    case AuditTrailEventType.UserAdministrationLoginSucceedPasswordExpired:
                        return Resources.Event_UserAdministrationLoginSucceedWithMaterPassword;
                    case AuditTrailEventType.UserAdministrationLoginSucceedPasswordChanged:
                        return Resources.Event_UserAdministrationLoginSucceedPasswordChange;
                    case AuditTrailEventType.UserAdministrationLoginFailed:
                        return Resources.Event_UserAdministrationLoginFailed;

                    // User Administration
                    case AuditTrailEventType.UserCreated:
                        return Resources.Event_UserAdministrationUserCreated;
                    case AuditTrailEventType.UserDeleted:
                        return Resources.Event_UserAdministrationUserDeleted;
                    case AuditTrailEventType.UserUpdated:
                        return Resources.Event_UserAdministrationUserUpdated;
                    case AuditTrailEventType.UserLocked:
                        return Resources.Event_UserAdministrationUserLocked;
                    case AuditTrailEventType.UserUnlocked:
                        return Resources.Event_UserAdministrationUserUnlocked;
                    case AuditTrailEventType.UserTopologyAccessRevoked:
                        return Resources.Event_UserAdministrationTopologyAccessRevoked;
                    case AuditTrailEventType.UserTopologyAccessGranted:
                        return Resources.Event_UserAdministrationTopologyAccessGranted;
                    case AuditTrailEventType.UserAdministrationLogout:
                        return Resources.Event_UserAdministrationLogout;

                    //Auto-Logout
                    case AuditTrailEventType.AutoLogoffLogout:
                        return Resources.Event_AutoLogoffLogout;

                    //Auto-Logout Notification
                    case AuditTrailEventType.AutoLogoffSettingChanged:
                        return Resources.Event_AutoLogoffSettingChanged;

                    //Auto-Logout Notification
                    case AuditTrailEventType.AutoLogoffEnabled:
                        return Resources.Event_AutoLogoffEnabled;

                    //Auto-Logout Notification
                    case AuditTrailEventType.AutoLogoffDisabled:
                        return Resources.Event_AutoLogoffDisabled;

                    // Automatic
                    case AuditTrailEventType.AutomaticBinaryExportStarted:
                        return Resources.Event_AutomaticBinaryExportStarted;
                    case AuditTrailEventType.AutomaticBinaryExportStopped:
                        return Resources.Event_AutomaticBinaryExportStopped;
                    case AuditTrailEventType.AutomaticBinaryExportUpdated:
                        return Resources.Event_AutomaticBinaryExportModified;
                    case AuditTrailEventType.AutomaticBinaryExportDeleted:
                        return Resources.Event_AutomaticBinaryExportDeleted;
                    case AuditTrailEventType.AutomaticDeleteValuesStarted:
                        return Resources.Event_AutomaticDeleteValuesStarted;
                    case AuditTrailEventType.AutomaticDeleteValuesStopped:
                        return Resources.Event_AutomaticDeleteValuesStopped;
                    case AuditTrailEventType.AutomaticDeleteValuesUpdated:
                        return Resources.Event_AutomaticDeleteValuesModified;
                    case AuditTrailEventType.AutomaticDeleteValuesDeleted:
                        return Resources.Event_AutomaticDeleteValuesDeleted;
                    case AuditTrailEventType.AutomaticExcelCsvExportStarted:
                        return Resources.Event_AutomaticExcelExportStarted;
                    case AuditTrailEventType.AutomaticExcelCsvExportStopped:
                        return Resources.Event_AutomaticExcelExportStopped;
                    case AuditTrailEventType.AutomaticExcelCsvExportUpdated:
                        return Resources.Event_AutomaticExcelExportModified;
                    case AuditTrailEventType.AutomaticExcelCsvExportDeleted:
                        return Resources.Event_AutomaticExcelExportDeleted;
                    case AuditTrailEventType.AutomaticPdfExportStarted:
                        return Resources.Event_AutomaticPdfExportStarted;
                    case AuditTrailEventType.AutomaticPdfExportStopped:
                        return Resources.Event_AutomaticPdfExportStopped;
                    case AuditTrailEventType.AutomaticPdfExportUpdated:
                        return Resources.Event_AutomaticPdfExportModified;
                    case AuditTrailEventType.AutomaticPdfExportDeleted:
                        return Resources.Event_AutomaticPdfExportDeleted;
                    case AuditTrailEventType.AutomaticPrintStarted:
                        return Resources.Event_AutomaticPrintOutStarted;
                    case AuditTrailEventType.AutomaticPrintStopped:
                        return Resources.Event_AutomaticPrintOutStopped;
                    case AuditTrailEventType.AutomaticPrintUpdated:
                        return Resources.Event_AutomaticPrintOutModified;
                    case AuditTrailEventType.AutomaticPrintDeleted:
                        return Resources.Event_AutomaticPrintOutDeleted;
                    case AuditTrailEventType.AutomaticReadOutStarted:
                        return Resources.Event_AutomaticReadOutStarted;
                    case AuditTrailEventType.AutomaticReadOutStopped:
                        return Resources.Event_AutomaticReadOutStopped;
                    case AuditTrailEventType.AutomaticReadOutUpdated:
                        return Resources.Event_AutomaticReadOutModified;
                    case AuditTrailEventType.AutomaticReadOutDeleted:
                        return Resources.Event_AutomaticReadOutDeleted;
                    case AuditTrailEventType.AutomaticTimeSyncStarted:
                        return Resources.Event_AutomaticTimeSyncStarted;
                    case AuditTrailEventType.AutomaticTimeSyncStopped:
                        return Resources.Event_AutomaticTimeSyncStopped;
                    case AuditTrailEventType.AutomaticTimeSyncUpdated:
                        return Resources.Event_AutomaticTimeSyncModified;
                    case AuditTrailEventType.AutomaticTimeSyncDeleted:
                        return Resources.Event_AutomaticTimeSyncDeleted;

                    //Automatic Service
                    case AuditTrailEventType.AutomaticServiceStarted:
                        return Resources.Event_AutomaticServiceStarted;
                    case AuditTrailEventType.AutomaticServiceStopped:
                        return Resources.Event_AutomaticServiceStopped;
                    case AuditTrailEventType.AutomaticServiceStartupModified:
                        return Resources.Event_AutomaticServiceStartupModified;

                    //Automatic Tray Icon
                    case AuditTrailEventType.AutomaticTrayIconStarted:
                        return Resources.Event_AutomaticTrayIconStarted;
                    case AuditTrailEventType.AutomaticTrayIconStopped:
                        return Resources.Event_AutomaticTrayIconStopped;
                    case AuditTrailEventType.AutomaticTrayIconStartupModified:
                        return Resources.Event_AutomaticTrayIconStartupModified;

                    //Automatic Service Network Identity 
                    case AuditTrailEventType.AutomaticIdentityChanged:
                        return Resources.Event_AutomaticNetworkIdentityChanged;

                    // The readout job failure uses the same plain lookup; any detail about the
                    // failure can only come through Text.
                    case AuditTrailEventType.AutomaticReadoutJobFails:
                        return Resources.Event_AutomaticReadOutJobFails;

                    // Readout
                    case AuditTrailEventType.ReadoutMassStorage:
                        return Resources.Event_ReadoutMassStorage;
                    case AuditTrailEventType.ReadoutOnline:
                        return Resources.Event_ReadoutOnline;
                    case AuditTrailEventType.ReadoutOnlineSdCard:
                        return Resources.Event_ReadoutOnlineSdCard;
                    case AuditTrailEventType.ReadontOnlineViaAutomatic:
                        return Resources.Event_ReadoutOnlineViaAutomatic;
                    case AuditTrailEventType.ReadoutOnlineDeviceError:
                        return Resources.Event_ReadoutOnline_DeviceError;

                    case AuditTrailEventType.ReadoutFirmwareWarningWasShown:
                        return Resources.Event_Readout_FirmwareWarningWasShown;
                    case AuditTrailEventType.ReadoutFirmwareWarningDisabled:
                        return Resources.Event_Readout_FirmwareWarningDisabledByUser;
                    case AuditTrailEventType.ReadoutCrcError:
                        return Resources.Event_ReadoutCrcError;

                    //Device Protocol Unsupported
                    case AuditTrailEventType.ProtocolUnsupportedWarningWasShown:
                        return Resources.Event_ProtocolUnsupportedWarningWasShown;
                    case AuditTrailEventType.ProtocolUnsupportedWarningDisabled:
                        return Resources.Event_ProtocolUnsupportedWarningDisabled;

                    // Web and certification exports follow the same Started, Stopped, Updated and
                    // Deleted pattern as the other automatic jobs, with Updated again mapped to a
                    // Modified resource.
                    case AuditTrailEventType.AutomaticWebExportStarted:
                        return Resources.Event_AutomaticWebExportStarted;
                    case AuditTrailEventType.AutomaticWebExportStopped:
                        return Resources.Event_AutomaticWebExportStopped;
                    case AuditTrailEventType.AutomaticWebExportUpdated:
                        return Resources.Event_AutomaticWebExportModified;
                    case AuditTrailEventType.AutomaticWebExportDeleted:
                        return Resources.Event_AutomaticWebExportDeleted;
                    case AuditTrailEventType.AutomaticCertificationExportStarted:
                        return Resources.Event_AutomaticCertificationExportStarted;
                    case AuditTrailEventType.AutomaticCertificationExportStopped:
                        return Resources.Event_AutomaticCertificationExportStopped;
                    case AuditTrailEventType.AutomaticCertificationExportUpdated:
                        return Resources.Event_AutomaticCertificationExportModified;
                    case AuditTrailEventType.AutomaticCertificationExportDeleted:
                        return Resources.Event_AutomaticCertificationExportDeleted;

                    case AuditTrailEventType.ReadoutMassStorageError:
                        return Resources.Event_ReadoutMassStorageError;

                    case AuditTrailEventType.LiveViewStarted:
                        return Resources.Event_LiveViewStarted;
                    case AuditTrailEventType.LiveViewStopped:
                        return Resources.Event_LiveViewStopped;

                    case AuditTrailEventType.PrintOutStarted:
                        return Resources.Event_PrintOutStarted;

                    case AuditTrailEventType.ExcelCsvExportStarted:
                        return Resources.Event_ExcelCsvExportStarted;

                    case AuditTrailEventType.PdfExportStarted:
                        return Resources.Event_PdfExportStarted;

                    //FDMHOST Events
                    case AuditTrailEventType.UserAdministrationDatabaseSettingChanged:
                        return Resources.Event_UserAdministrationDatabaseSettingChanged;

                    // Setting-change events map to their own resources, separate from the Started
                    // and Stopped events of the same feature.
                    case AuditTrailEventType.ReadoutSettingChanged:
                        return Resources.Event_ReadoutSettingChanged;
                    case AuditTrailEventType.PrinterOutputSettingChanged:
                        return Resources.Event_PrinterOutputSettingChanged;
                    case AuditTrailEventType.PdfOutputSettingChanged:
                        return Resources.Event_PdfOutputSettingChanged;

                    // Each automatic job type also has a HostChanged event with its own resource.
                    case AuditTrailEventType.AutomaticCertificationExportHostChanged:
                        return Resources.Event_AutomaticCertificationExportHostChanged;

                    case AuditTrailEventType.AutomaticWebExportHostChanged:
                        return Resources.Event_AutomaticWebExportHostChanged;
                    case AuditTrailEventType.AutomaticBinaryExportHostChanged:
                        return Resources.Event_AutomaticBinaryExportHostChanged;
                    case AuditTrailEventType.AutomaticExcelCsvExportHostChanged:
                        return Resources.Event_AutomaticExcelExportHostChanged;
                    case AuditTrailEventType.AutomaticPrintHostChanged:
                        return Resources.Event_AutomaticPrintHostChanged;
                    case AuditTrailEventType.AutomaticReadOutHostChanged:
                        return Resources.Event_AutomaticReadOutHostChanged;
                    case AuditTrailEventType.AutomaticDeleteValuesHostChanged:
                        return Resources.Event_AutomaticDeleteValuesHostChanged;
                    case AuditTrailEventType.AutomaticTimeSyncHostChanged:
                        return Resources.Event_AutomaticTimeSyncHostChanged;
                    case AuditTrailEventType.AutomaticPdfExportHostChanged:
                        return Resources.Event_AutomaticPdfExportHostChanged;

                    // Multi-template PDF export events are listed in a different order from the
                    // other job groups; order has no effect in a switch.
                    case AuditTrailEventType.AutomaticMultiTemplatePdfExportDeleted:
                        return Resources.Event_AutomaticMultiTemplatePdfExportDeleted;
                    case AuditTrailEventType.AutomaticMultiTemplatePdfExportHostChanged:
                        return Resources.Event_AutomaticMultiTemplatePdfExportHostChanged;
                    case AuditTrailEventType.AutomaticMultiTemplatePdfExportStarted:
                        return Resources.Event_AutomaticMultiTemplatePdfExportStarted;
                    case AuditTrailEventType.AutomaticMultiTemplatePdfExportStopped:
                        return Resources.Event_AutomaticMultiTemplatePdfExportStopped;
                    case AuditTrailEventType.AutomaticMultiTemplatePdfExportUpdated:
                        return Resources.Event_AutomaticMultiTemplatePdfExportModified;
                    // Unmapped ids give an empty string. FullEventText then returns it unchanged,
                    // or passes it to String.Format, which also gives an empty string.
                    default:
                        return string.Empty;
                }
            }
        }
        #endregion
    }
}
