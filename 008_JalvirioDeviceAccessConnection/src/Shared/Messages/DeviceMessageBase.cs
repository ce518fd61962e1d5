using System;
using System.Runtime.Serialization;

using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Messages
{
    /// <summary>
    ///     Device Message.
    /// </summary>
    public abstract class DeviceMessageBase : IDeviceMessage
    {
        /// <summary>
        /// Creates a copy of the object.
        /// </summary>
        /// <returns>The clone instance.</returns>
        public abstract object Clone();

        /// <summary>
        ///     Initializes a new instance of the <see cref="DeviceMessageBase" /> class.
        /// </summary>
        protected DeviceMessageBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceMessageBase"/> class.
        /// </summary>
        /// <param name="orig">The source object.</param>
        protected DeviceMessageBase(IDeviceMessage orig)
        {
            TimeStamp = orig.TimeStamp;
            TimeUTCOffset = orig.TimeUTCOffset;
            UserId = orig.UserId;
            UserName = orig.UserName;
            Text = orig.Text;
            Id = orig.Id;
            Category = orig.Category;
            IsUserAdministrationEnabled = orig.IsUserAdministrationEnabled;
        }


        /// <summary>
        ///     Gets the timestamp of the message.
        /// </summary>
        /// <remarks>
        /// This messages is timestamped with the device clock.
        /// </remarks>
        public DateTime TimeStamp { get; internal set; }

        /// <summary>
        /// Gets the UTC time offset of device timestamp.
        /// </summary>
        public TimeSpan TimeUTCOffset { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the user administration is enabled.
        /// </summary>
        /// <remarks>
        /// <c>True</c> if the user administration is enabled; otherwise, <c>False</c>.
        /// </remarks>
        public bool IsUserAdministrationEnabled { get; internal set; }

        /// <summary>
        ///     Gets the logged user identification.
        /// </summary>
        /// <remarks>
        ///     This is a unique user identification for user administration seychelle devices based on GLASS II model,
        ///     0 for user administration disabled devices.
        /// </remarks>
        public string UserId { get; internal set; }

        /// <summary>
        ///     Gets the logged user name.
        /// </summary>
        /// <remarks>
        ///     The string used for user administration of seychelle devices based on GLASS II model,
        ///     empty for user administration disabled devices.
        /// </remarks>
        public string UserName { get; internal set; }

        /// <summary>
        ///     Gets the message as a textual representation.
        /// </summary>
        /// <remarks>
        ///     This textual representation is only humanreadable in case of the installation language is english.
        /// </remarks>
        public string Text { get; internal set; }

        /// <summary>
        ///     Gets the numercial representation of the message.
        /// </summary>
        public ushort Id { get; internal set; }

        /// <summary>
        ///     Gets the message category.
        /// </summary>
        /// <remarks>
        ///     The message categories are:
        ///     <list type="bullet">
        ///         <item>
        ///             <description>Audit Trail</description>
        ///         </item>
        ///         <item>
        ///             <description>Event</description>
        ///         </item>
        ///         <item>
        ///             <description>Alarm</description>
        ///         </item>
        ///         <item>
        ///             <description>Service</description>
        ///         </item>
        ///         <item>
        ///             <description>Other</description>
        ///         </item>
        ///     </list>
        ///     The list may vary depended on the device.
        /// </remarks>
        public ushort Category { get; internal set; }

        /// <summary>
        /// Returns a <see cref="T:System.String" /> that represents this instance.
        /// </summary>
        /// <returns>Textual representation of status as <see cref="T:System.String" /></returns>
        public override string ToString()
        {
            return string.Format("TimeStamp: {0}, TimeUTCOffset: {1}, IsUserAdministrationEnabled: {2}, UserId: {3}, UserName: {4}, Text: {5}, Id: {6}, Category: {7}", TimeStamp, TimeUTCOffset, IsUserAdministrationEnabled, UserId, UserName, Text, Id, Category);
        }

        public virtual void Serialize(SerializationWriter sw)
        {
            try
            {
                sw.Write(TimeStamp);
                sw.Write(TimeUTCOffset.Ticks);
                sw.Write(Id);
                sw.Write(Category);
                sw.Write(UserId);
                sw.Write(UserName);
                sw.Write(IsUserAdministrationEnabled);
                sw.Write(Text);
            }
            catch (SerializationException)
            {
            }
        }

        public virtual void Deserialize(SerializationReader sr)
        {
            try
            {
                TimeStamp = sr.ReadDateTime();
                TimeUTCOffset = new TimeSpan(sr.ReadInt64());
                Id = sr.ReadUInt16();
                Category = sr.ReadUInt16();
                UserId = sr.ReadString();
                UserName = sr.ReadString();
                IsUserAdministrationEnabled = sr.ReadBoolean();
                Text = sr.ReadString();
            }
            catch (SerializationException)
            {
            }
        }
    }
}
