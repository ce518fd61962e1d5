/*
 * Holds the display setup of one chart channel: a formatting object, a scale object, a visibility
 * flag and display text. It can be built from explicit parts, from sequence and data types plus a
 * unit and decimal places, or with Line and Double defaults, and each constructor except the
 * serialization one starts it visible. GetObjectData and the serialization constructor use the
 * same five keys, so a key renamed in one must be renamed in the other. A static helper maps an
 * analog channel's GUI format to a count of decimal places.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    [Serializable]
    public class ChannelSetUpState : IChannelSetUpState, ISetUpState, ICloneable, ITransferable<IChannelSetUpState>, ISerializable
    {
        private IChannelFormatting _formatting;
        private IChannelScale _channelScale;
        /// <summary>
        /// Written first under "FdmVersionNumber" on serialization.
        /// </summary>
        private const byte FDM_VERSION_NUMBER = 0;

        /// <summary>
        /// ChannelDisplayText is left null here, and DecimalPlaces is set on the new scale after
        /// its constructor runs.
        /// </summary>
        public ChannelSetUpState(ChartSequenceType sequenceType, ChannelDataType dataType, string measurementUnit, byte decimalPlaces)
        {
            _formatting = new ChannelFormatting(sequenceType, dataType);
            _channelScale = new ChannelScale(true, measurementUnit, dataType)
            {
                DecimalPlaces = decimalPlaces
            };
            Visible = true;
        }

        /// <summary>
        /// Keeps the given formatting and scale objects as passed, with no copy and no null check.
        /// </summary>
        public ChannelSetUpState(IChannelFormatting formatting, IChannelScale channelScale)
        {
            _formatting = formatting;
            _channelScale = channelScale;
            Visible = true;
        }

        public ChannelSetUpState()
        {
            _formatting = new ChannelFormatting(ChartSequenceType.Line, ChannelDataType.Double);
            _channelScale = new ChannelScale(true, string.Empty, ChannelDataType.Double);
            Visible = true;
        }

        /// <summary>
        /// Restores the state from the same keys GetObjectData writes, with Visible and
        /// ChannelDisplayText taken from the stream rather than defaulted.
        /// </summary>
        public ChannelSetUpState(SerializationInfo info, StreamingContext context)
        {
            info.GetByte("FdmVersionNumber");
            _formatting = (IChannelFormatting) info.GetValue("Formatting", typeof (IChannelFormatting));
            _channelScale = (IChannelScale) info.GetValue("Scale", typeof (IChannelScale));
            Visible = info.GetBoolean("Visible");
            ChannelDisplayText = info.GetString("ChannelDisplayText");
        }

        /// <summary>
        /// Returns decimal places for an analog channel's GUI format. Circuit uses the channel's
        /// own Precision, Sec_0 through Sec_6 give 0 to 6, Time_Millisec gives 3 and Time_Microsec
        /// gives 4. A channel that is not an IAnalogChannel, or a format not listed, falls through
        /// to 0. For example, an analog channel with Sec_2 yields 2.
        /// </summary>
        public static byte GetGuiPrecision(IChannel channel)
        {
            var analogChannel = channel as IAnalogChannel;
            if (analogChannel != null)
            {
                switch (analogChannel.GuiFormat)
                {
                    case AutoRanging.FormatId.Circuit:
                        return analogChannel.Precision;
                        
                    case AutoRanging.FormatId.Sec_0:
                        return 0;

                    case AutoRanging.FormatId.Sec_1:
                        return 1;

                    case AutoRanging.FormatId.Sec_2:
                        return 2;

                    case AutoRanging.FormatId.Sec_3:
                        return 3;

                    case AutoRanging.FormatId.Sec_4:
                        return 4;

                    case AutoRanging.FormatId.Sec_5:
                        return 5;

                    case AutoRanging.FormatId.Sec_6:
                        return 6;

                    case AutoRanging.FormatId.Time_Millisec:
                        return 3;

                    case AutoRanging.FormatId.Time_Microsec:
                        return 4;
                }
            }
            return 0;
        }

        public IChannelFormatting Formatting
        {
            get { return _formatting; }
            set { _formatting = value; }
        }

        public IChannelScale Scale
        {
            get { return _channelScale; }
            set { _channelScale = value; }
        }

        public bool Visible { get; set; }

        public string ChannelDisplayText { get; set; }

        /// <summary>
        /// Callers must hold serialization formatter permission, and a null info throws
        /// ArgumentNullException before anything is written.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(
            SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
            info.AddValue("Formatting", _formatting);
            info.AddValue("Scale", _channelScale);
            info.AddValue("Visible", Visible);
            info.AddValue("ChannelDisplayText", ChannelDisplayText);
        }

        /// <summary>
        /// Formatting and Scale must implement ICloneable, or the casts throw InvalidCastException.
        /// Their copies go into a new instance, which then takes Visible and ChannelDisplayText
        /// from this one.
        /// </summary>
        public object Clone()
        {
            var cloneFormatting = (IChannelFormatting) ((ICloneable) Formatting).Clone();
            var cloneScale = (IChannelScale) ((ICloneable) Scale).Clone();                                
            var semClone = new ChannelSetUpState(cloneFormatting, cloneScale) 
            { 
                Visible = Visible,
                ChannelDisplayText = ChannelDisplayText
            };
            return semClone;
        }

        /// <summary>
        /// A null input throws before any part is touched. Formatting and Scale must implement
        /// ITransferable of their own interface type, and each is passed the matching part of
        /// input.
        /// </summary>
        public void Transfer(IChannelSetUpState input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            ((ITransferable<IChannelFormatting>) Formatting).Transfer(input.Formatting);
            ((ITransferable<IChannelScale>) Scale).Transfer(input.Scale);
            input.Visible = Visible;
            input.ChannelDisplayText = ChannelDisplayText;
        }
    }
}
