namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    using System;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;

    /// <summary>
    /// <see cref="IChannelFormatting"/> implementation.
    /// </summary>
    [Serializable]
    public class ChannelFormatting : IChannelFormatting
    {
        #region Constants
        private const byte FdmVersionNumber = 0x00;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of <see cref="ChannelFormatting"/>.
        /// </summary>
        /// <param name="sequenceType">Type of the sequence.</param>
        /// <param name="dataType">Type of the data.</param>
        public ChannelFormatting(ChartSequenceType sequenceType, ChannelDataType dataType)
        {
            this.SequenceType = sequenceType;
            this.DataType = dataType;

            if (sequenceType == ChartSequenceType.HierarchicalScatterPoints || sequenceType == ChartSequenceType.MultitrendLineChart)
            {
                this.IsLine = true;
            }
            else
            {
                this.IsLine = false;
            }

            this.LinePenWidth = 1;
            this.LineStyle = 5;
            this.DisplayValueMarks = false;
            this.MarksSize = 1;
            this.MarkerStyle = 1;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ChannelFormatting"/>.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The context.</param>
        public ChannelFormatting(SerializationInfo info, StreamingContext context)
        {
            var fdmVersionNumber = info.GetByte("FdmVersionNumber");

            this.SequenceType = (ChartSequenceType)info.GetValue("SequenceType", typeof(ChartSequenceType));
            this.DataType = (ChannelDataType)info.GetValue("DataType", typeof(ChannelDataType));
            this.IsLine = info.GetBoolean("IsLine");
            this.Color = (Color)info.GetValue("Color", typeof(Color));
            this.LinePenWidth = info.GetInt32("LinePenWidth");
            this.LineStyle = info.GetInt32("LineStyle");
            this.DisplayValueMarks = info.GetBoolean("DisplayValueMarks");
            this.MarksSize = info.GetInt32("MarksSize");
            this.MarkerStyle = info.GetInt32("MarkerStyle");
        }
        #endregion

        #region IChannelFormatting
        /// <summary>
        /// Gets the type of the sequence.
        /// </summary>
        /// <value>
        /// The type of the sequence.
        /// </value>
        public ChartSequenceType SequenceType { get; private set; }
        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>
        /// The type of the data.
        /// </value>
        public ChannelDataType DataType { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is line.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is line; otherwise, <c>false</c>.
        /// </value>
        public bool IsLine { get; set; }
        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public Color Color { get; set; }
        /// <summary>
        /// Gets or sets the width of the line pen.
        /// </summary>
        /// <value>
        /// The width of the line pen.
        /// </value>
        public int LinePenWidth { get; set; }
        /// <summary>
        /// Gets or sets the line style.
        /// </summary>
        /// <value>
        /// The line style.
        /// </value>
        public int LineStyle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [display value marks].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [display value marks]; otherwise, <c>false</c>.
        /// </value>
        public bool DisplayValueMarks { get; set; }
        /// <summary>
        /// Gets or sets the size of the marks.
        /// </summary>
        /// <value>
        /// The size of the marks.
        /// </value>
        public int MarksSize { get; set; }
        /// <summary>
        /// Gets or sets the marker style.
        /// </summary>
        /// <value>
        /// The marker style.
        /// </value>
        public int MarkerStyle { get; set; }
        #endregion

        #region Serializable
        /// <summary>
        /// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo" /> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext" />) for this serialization.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// The <paramref name="info" /> parameter is null.
        /// </exception>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="*AllFiles*" PathDiscovery="*AllFiles*" />
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="SerializationFormatter" />
        /// </PermissionSet>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            //
            // Add [version: 0]
            //             
            info.AddValue("FdmVersionNumber", FdmVersionNumber);

            //
            // Add values
            //   

            info.AddValue("SequenceType", this.SequenceType);
            info.AddValue("DataType", this.DataType);
            info.AddValue("IsLine", this.IsLine);

            info.AddValue("Color", this.Color);
            info.AddValue("LinePenWidth", this.LinePenWidth);
            info.AddValue("LineStyle", this.LineStyle);

            info.AddValue("DisplayValueMarks", this.DisplayValueMarks);
            info.AddValue("MarksSize", this.MarksSize);
            info.AddValue("MarkerStyle", this.MarkerStyle);
        }
        #endregion

        #region ICloneable
        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A <see cref="IChannelFormatting"/> instance having the same values as this instance. Can be used to saved.</returns>
        public object Clone()
        {
            return new ChannelFormatting(this.SequenceType, this.DataType)
                       {
                           SequenceType = this.SequenceType,
                           DataType = this.DataType,
                           IsLine = this.IsLine,
                           Color = this.Color,
                           LinePenWidth = this.LinePenWidth,
                           LineStyle = this.LineStyle,
                           DisplayValueMarks = this.DisplayValueMarks,
                           MarksSize = this.MarksSize,
                           MarkerStyle = this.MarkerStyle
                       };
        }
        #endregion

        #region ITransferable
        public void Transfer(IChannelFormatting input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            if (input.SequenceType != this.SequenceType || input.DataType != this.DataType)
            {
                throw new ArgumentException("Cannot transfer settings to a different type.", "input");
            }

            input.IsLine = this.IsLine;

            input.Color = Color;
            input.LinePenWidth = LinePenWidth;
            input.LineStyle = LineStyle;

            input.DisplayValueMarks = this.DisplayValueMarks;
            input.MarksSize = this.MarksSize;
            input.MarkerStyle = this.MarkerStyle;
        }
        #endregion
    }
}
