/*
 * Holds the per-target settings of a diagram project: target kind, group number, diagram and
 * background image size, image paths, name, font size, text orientation, channel-description
 * visibility, fonts and colour palette. Enumerated settings are stored as strings so they
 * round-trip through XML serialization. Each such string has a typed read-only counterpart that
 * parses it on every read; if parsing fails, the counterpart returns a default and publishes an
 * error through the shared event handler. Most setters take a per-property monitor and then raise
 * OnTargetSettingsChangeEvent. Instances come from the keyed constructor, are copied by Clone with
 * a new uuid, and are persisted through GetObjectData and the matching serialization constructor.
 */
using Jalvirio.Diagramer.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using Jalvirio.Diagramer.Common;
using Jalvirio.Diagramer.Resources;
using Jalvirio.Diagramer.Application.Properties;
using System.Reflection;



namespace Jalvirio.Diagramer.Application.Diagram.Targets
{
    /// <summary>
    /// Base implementation of ITarget. Its virtual members (guidelines, palette flag, defaults,
    /// settings access, Clone) give derived targets a place to describe themselves. The attributes
    /// let the class be written both by XmlSerializer, under the root element ProjectSettings, and
    /// by ISerializable-based formatters.
    /// </summary>
    [Serializable()]
    [XmlRoot("ProjectSettings", IsNullable = false)]
    public class TargetBase : ITarget, ICloneable, System.IEquatable<ITarget>, System.Runtime.Serialization.ISerializable
    {
        // ---------- PUBLIC EVENTS ---------
        public event EventHandler<TargetChangeEventArgs> OnTargetSettingsChangeEvent;


        // ---------- PUBLIC CONST FIELDS ---------
        public const Int32 MinScreenWidth = 800;
        public const Int32 MinScreenHeight = 480;
        
        // ---------- PROTECTED FIELDS ---------
        protected Guid uuid;
        /// <summary>
        /// Enum key set only by the keyed and copy constructors. The Target property parses
        /// xmlTarget instead, so the two can differ once XmlTarget has been assigned.
        /// </summary>
        protected TargetKeys targetKey;
        /// <summary>
        /// String form of uuid. The XmlUuid setter keeps the two in step, or sets uuid to
        /// Guid.Empty when the string does not parse.
        /// </summary>
        protected String xmlUuid;
        /// <summary>
        /// Holds the enum name, for example the result of key.ToString() in the keyed constructor;
        /// Target parses it back on each read.
        /// </summary>
        protected String xmlTarget;
        protected String imagePath;
        protected String lastImagePath;
        protected String name;
        /// <summary>
        /// These three strings are parsed on every read by FontSize, TextOrientation and
        /// ChannelDescriptionVisibility; any text is accepted when written.
        /// </summary>
        protected String xmlFontSize;
        protected String xmlTextOrientation;
        protected String xmlChannelDescriptionVisibility;
        /// <summary>
        /// Background image size, taken from the screen size passed to the keyed constructor and
        /// independent of the diagram width and height below.
        /// </summary>
        protected Int32 imageWidth;
        protected Int32 imageHeight;
        /// <summary>
        /// Diagram size, seeded from application settings in the keyed constructor.
        /// </summary>
        protected Int32 width;
        protected Int32 height;
        protected Int32 number;
        

        // ---------- PRIVATE FIELDS ---------
        private readonly Jalvirio.Diagramer.Common.EventHandler eventHandler = Jalvirio.Diagramer.Common.EventHandler.Instance;
        /// <summary>
        /// One lock object per property. Each is initialised from a string literal, and the runtime
        /// interns literals, so every TargetBase instance shares the same monitor for a given
        /// property, as does any other code locking on an equal literal.
        /// </summary>
        private readonly String NameLock = "NameLock";
        private readonly String WidthLock = "WidthLock";
        private readonly String HeightLock = "HeightLock";
        private readonly String XmlTargetLock = "XmlTargetLock";
        private readonly String ImagePathLock = "ImagePathLock";
        private readonly String ImageWidthLock = "ImageWidthLock";
        private readonly String ImageHeightLock = "imageHeightLock";
        private readonly String LastImagePathLock = "LastImagePathLock";
        private readonly String XmlUuidLock = "XmlUuidLock";
        private readonly String XmlFontSizeLock = "XmlFontSizeLock";
        private readonly String XmlTextOrientationLock = "XmlTextOrientationLock";
        private readonly String XmlChannelVisibilityLock = "XmlChannelVisibilityLock";
        private readonly String GroupNumberLock = "GroupNumberLock";
        /// <summary>
        /// Created empty by the field initialiser, which runs before any constructor body, so the
        /// list already exists in every constructor, including the parameterless and
        /// deserialization ones.
        /// </summary>
        private List<Color> colorPalette = new List< Color >();



        // ---------- CONSTRUCTORS ---------
        protected TargetBase()
        { 
        }


        /// <summary>
        /// Builds a fresh target: a new uuid, the default name and diagram size from resources and
        /// settings, image size equal to the screen size, large font, right-hand text and visible
        /// channel descriptions. Fields are written directly, so no change events fire during
        /// construction.
        /// </summary>
        protected TargetBase (TargetKeys key, Int32 groupNumber, Int32 screenWidth, Int32 screenHeight, Int32 channelCount, String[] fontFamilies, Int32[] colorPalette)
        {
            this.targetKey = key;
            this.xmlTarget = key.ToString();
            // MaxNodeCount has a private setter, so it is assigned only here, in the copy
            // constructor and during deserialization.
            this.MaxNodeCount = channelCount;
            this.number = groupNumber;

            // Every target built this way gets its own identity; xmlUuid mirrors it as text.
            this.uuid = System.Guid.NewGuid();
            this.xmlUuid = this.uuid.ToString();
            this.name = Resources.Strings.ProjectNameDefault;
            this.height = Settings.Default.DiagramDefaultHeight;
            this.width = Settings.Default.DiagramDefaultWidth;
            this.imagePath = String.Empty;
            this.imageWidth = screenWidth;
            this.imageHeight = screenHeight;
            this.xmlFontSize = FontSizeKeys.Large.ToString();
            this.xmlTextOrientation = TextOrientationKeys.Right.ToString();
            this.xmlChannelDescriptionVisibility = ChannelDescriptionVisibilityKeys.Show.ToString();

            // A null fontFamilies leaves FontFamilies null, which GetObjectData later writes as a
            // count of zero.
            if (fontFamilies != null)
            {
                // Element-by-element copy into a new array, so later changes to the caller's array
                // do not reach this target.
                this.FontFamilies = new String[fontFamilies.Length];   
                for (Int32 idx = 0; idx < fontFamilies.Length; idx++)
                {
                    this.FontFamilies[idx] = fontFamilies[idx];
                }
            }

            if (colorPalette != null)
            {
                // Reads the flat array as red, green, blue triples, casting each value to Byte;
                // Color.FromArgb(r, g, b) makes every colour fully opaque. For example, {255, 0,
                // 0, 0, 128, 255} gives the colours (255,0,0) and (0,128,255). If the length is
                // not a multiple of three, the final pass reads past the end and throws
                // IndexOutOfRangeException.
                for (Int32 idx = 0; idx < colorPalette.Length; idx+= 3)
                {
                    this.colorPalette.Add(Color.FromArgb((Byte)colorPalette[idx], (Byte)colorPalette[idx + 1], (Byte)colorPalette[idx + 2]));
                }
            }

            // New targets start with image auto scaling on.
            IsImageAutoScaleActiv = true;
        }


        /// <summary>
        /// Copies every stored setting of orig but issues a new uuid, so the copy has its own
        /// identity; Equals ignores Uuid, so it still reports the copy equal to orig. Event
        /// subscribers, the Default* properties and SettingsAccess are not carried over and keep
        /// their defaults unless a derived constructor sets them.
        /// </summary>
        protected TargetBase(TargetBase orig)
        {
            this.number = orig.GroupNumber;
            this.MaxNodeCount = orig.MaxNodeCount;
            this.targetKey = orig.targetKey;

            this.uuid = System.Guid.NewGuid();
            this.xmlUuid = this.uuid.ToString();
            this.name = orig.name;
            this.width = orig.width;
            this.height = orig.height;
            this.xmlTarget = orig.xmlTarget;
            this.imagePath = orig.imagePath;
            this.imageWidth = orig.imageWidth;
            this.imageHeight = orig.imageHeight;
            this.lastImagePath = orig.lastImagePath;
            this.xmlFontSize = orig.xmlFontSize;
            this.xmlTextOrientation = orig.xmlTextOrientation;
            this.xmlChannelDescriptionVisibility = orig.xmlChannelDescriptionVisibility;

            // A new array is built, so the two targets do not share one; a null FontFamilies stays
            // null in the copy.
            if (orig.FontFamilies != null)
            {
                this.FontFamilies = new String[orig.FontFamilies.Length];
                for (Int32 idx = 0; idx < orig.FontFamilies.Length; idx++)
                {
                    this.FontFamilies[idx] = orig.FontFamilies[idx];
                }
            }

            if (orig.ColorPalette != null)
            {
                // Color is a value type, so AddRange copies the colour values into this target's
                // own list, and later edits to either list stay separate.
                colorPalette.AddRange(orig.ColorPalette);
            }

            IsImageAutoScaleActiv = orig.IsImageAutoScaleActiv;
        }

        /// <summary>
        /// Restores state from the keys written by GetObjectData. Most values pass through the
        /// public setters, which try to raise change events while no handler can yet be attached.
        /// The XmlUuid setter also reparses the stored string into uuid. A missing key makes
        /// GetValue throw SerializationException.
        /// </summary>
        public TargetBase(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            this.GroupNumber = (Int32)info.GetValue("GroupNumber", typeof(Int32));
            this.ImageFilePath = (String)info.GetValue("ImageFilePath", typeof(String));
            this.ImageLastBrowseDirPath = (String)info.GetValue("ImageLastBrowseDirPath", typeof(String));
            this.ImageWidth = (Int32)info.GetValue("ImageWidth", typeof(Int32));
            this.ImageHeight = (Int32)info.GetValue("ImageHeight", typeof(Int32));
            this.Name = (String)info.GetValue("Name", typeof(String));
            this.Height = (Int32)info.GetValue("Height", typeof(Int32));
            this.Width = (Int32)info.GetValue("Width", typeof(Int32));
            this.XmlTarget = (String)info.GetValue("XmlTarget", typeof(String));
            this.XmlFontSize = (String)info.GetValue("XmlFontSize", typeof(String));
            this.XmlTextOrientation = (String)info.GetValue("XmlTextOrientation", typeof(String));
            this.XmlChannelDescriptionVisibility = (String)info.GetValue("XmlChannelDescriptionVisibility", typeof(String));
            this.XmlUuid = (String)info.GetValue("XmlUuid", typeof(String));
            this.MaxNodeCount = (Int32)info.GetValue("MaxNodeCount", typeof(Int32));
            this.IsImageAutoScaleActiv = (Boolean)info.GetValue("IsImageAutoScaleActiv", typeof(Boolean));

            // FontFamilies always becomes an array here, empty when the count is 0, even if the
            // serialized target held null.
            Int32 count = (Int32)info.GetValue("FontFamilyCount", typeof(Int32));
            this.FontFamilies = new String[count];
            for (Int32 idx = 0; idx < count; idx++)
            {
                this.FontFamilies[idx] = (String)info.GetValue("FontFamily_" + idx, typeof(String));
            }

            count = (Int32)info.GetValue("ColorPaletteCount", typeof(Int32));
            for (Int32 idx = 0; idx < count; idx++)
            {
                // Color.FromArgb(Int32) unpacks the value written by ToArgb, so alpha is restored
                // along with red, green and blue.
                this.ColorPalette.Add(Color.FromArgb((Int32)info.GetValue("ColorPalette_" + idx, typeof(Int32))));
            }
        }
        

        // ---------- PRIVATE FUNCTIONS ----------
        private void FireOnPropertyChanged(TargetChangeEventArgs args)
        {
            // Skips the call when nothing is subscribed; otherwise handlers run synchronously on
            // the setter's thread.
            if (OnTargetSettingsChangeEvent != null)
            {
                this.OnTargetSettingsChangeEvent(this, args);
            }
        }


        // ---------- PUBLIC PROPERTIES ----------
        public virtual Boolean HasHorizontalGuidelines
        {
            // The base target reports no horizontal guidelines; derived targets may override this.
            get { return false; }
        }

        public virtual List< IDocumentGuideline > Guidelines
        {
            // Returns null rather than an empty list, so callers must check for null before
            // iterating.
            get { return null; }
        }

        public virtual Boolean HasColorPalette
        {
            // Reports no palette even though ColorPalette may hold colours supplied to the
            // constructor.
            get { return false; }
        }

        /// <summary>
        /// The Default* values are excluded from XML and are set only by this class or derived
        /// ones; nothing in this class assigns them, so here they keep their type defaults.
        /// </summary>
        [XmlIgnore]
        public virtual String DefaultFontFamily { get; protected set; }

        [XmlIgnore]
        public virtual Color DefaultFillColor { get; protected set; }

        [XmlIgnore]
        public virtual Color DefaultBorderColor { get; protected set; }

        [XmlIgnore]
        public virtual Color DefaultTextColor { get; protected set; }

        [XmlIgnore]
        public virtual Color DefaultTextBorderColor { get; protected set; }

        [XmlIgnore]
        public virtual String DefaultChannelName { get; protected set; }

        [XmlIgnore]
        public virtual ImageFormatKeys ImageFormat { get; protected set; }

        /// <summary>
        /// SettingsAccess is also excluded from XML and is not copied or serialized by this class.
        /// </summary>
        [XmlIgnore]
        public virtual ITargetSettingsAccess SettingsAccess { get; protected set; }

        [XmlIgnore]
        public List<Color> ColorPalette
        {
            // Returns the live list, so callers who add or remove colours change this target
            // directly and raise no change event.
            get { return this.colorPalette; }
        }

        /// <summary>
        /// Ignored by XmlSerializer but written and read by GetObjectData and the serialization
        /// constructor.
        /// </summary>
        [XmlIgnore]
        public Int32 MaxNodeCount { get; private set; }


        /// <summary>
        /// Returns which target dependent group is used
        /// </summary>
        [XmlElement("GroupNumber")]
        public Int32 GroupNumber
        {
            get
            {
                return number;
            }
            set
            {
                // Monitor.Enter with a ref flag sets isLockTaken only once the lock is held, so
                // the finally block exits only a monitor that was actually entered.
                Boolean isLockTaken = false;
                Object locker = GroupNumberLock;
                try
                {
                    Monitor.Enter(locker, ref isLockTaken);

                    this.number = value;
                    // The setter's runtime method name is set_GroupNumber; Substring(4) strips the
                    // set_ prefix, so the event carries "GroupNumber". The event is raised while
                    // the lock is still held.
                    FireOnPropertyChanged(new TargetChangeEventArgs(MethodInfo.GetCurrentMethod().Name.Substring(4), value));
                }
                finally
                {
                    if (isLockTaken == true)
                    {
                        Monitor.Exit(locker);
                    }
                }
            }
        }


        /// <summary>
        /// The private setter stops reassignment from outside, but callers can still overwrite
        /// elements of the returned array.
        /// </summary>
        [XmlIgnore]
        public String[] FontFamilies { get; private set; }


        /// <summary>
        /// GET/SET image file path
        /// </summary>
        [XmlElement("ImageFilePath")]
        public String ImageFilePath
        {
            get
            {
                return this.imagePath;
            }
            set
            {
                Boolean isLockTaken = false;
                Object locker = ImagePathLock;
                try
                {
                    Monitor.Enter(locker, ref isLockTaken);

                    // No validation is done: null or empty paths are stored and reported as they
                    // are. The keyed constructor starts from String.Empty.
                    this.imagePath = value;
                    FireOnPropertyChanged(new TargetChangeEventArgs(MethodInfo.GetCurrentMethod().Name.Substring(4), value));
                }
                finally
                {
                    if (isLockTaken == true)
                    {
                        Monitor.Exit(locker);
                    }
                }
            }
        }


        [XmlElement("ImageLastBrowseDirPath")]
        public String ImageLastBrowseDirPath
        {
            get
            {
                // The keyed constructor never assigns lastImagePath, so a new target returns null
                // here until a value is set.
                return this.lastImagePath;
            }
            set
            {
                Boolean isLockTaken = false;
                Object locker = LastImagePathLock;
                try
                {
                    Monitor.Enter(locker, ref isLockTaken);

                    this.lastImagePath = value;
                    FireOnPropertyChanged(new TargetChangeEventArgs(MethodInfo.GetCurrentMethod().Name.Substring(4), value));
                }
                finally
                {
                    if (isLockTaken == true)
                    {
                        Monitor.Exit(locker);
                    }
                }
            }
        }


        /// <summary>
        /// GET/SET Image width 
        /// </summary>
        [XmlElement("ImageWidth")]
        public Int32 ImageWidth
        {
            get
            {
                return this.imageWidth;
            }
            set
            {
                Boolean isLockTaken = false;
                Object locker = ImageWidthLock;
                try
                {
                    Monitor.Enter(locker, ref isLockTaken);

                    // Any value is accepted, including zero or negative, with no check against
                    // MinScreenWidth.
                    this.imageWidth = value;
                    FireOnPropertyChanged(new TargetChangeEventArgs(MethodInfo.GetCurrentMethod().Name.Substring(4), value));
                }
                finally
                {
                    if (isLockTaken == true)
                    {
                        Monitor.Exit(locker);
                    }
                }
            }
        }


        /// <summary>
        /// Plain auto-property: unlike the other stored settings it takes no lock and raises no
        /// change event.
        /// </summary>
        [XmlElement("IsImageAutoScaleActiv")]
        public Boolean IsImageAutoScaleActiv { get; set; }


        [XmlElement("ImageHeight")]
        public Int32 ImageHeight
        {
            get
            {
                return this.imageHeight;
            }
            set
            {
                Boolean isLockTaken = false;
                Object locker = ImageHeightLock;
                try
                {
                    Monitor.Enter(locker, ref isLockTaken);

                    this.imageHeight = value;
                    FireOnPropertyChanged(new TargetChangeEventArgs(MethodInfo.GetCurrentMethod().Name.Substring(4), value));
                }
                finally
                {
                    if (isLockTaken == true)
                    {
                        Monitor.Exit(locker);
                    }
                }
            }
        }


        /// <summary>
        /// GET/SET name 
        /// </summary>
        [XmlElement("Name")]
        public String Name
        {
            get
            {
                return this.name;
            }
            set
            {
                Boolean isLockTaken = false;
                Object locker = NameLock;
                try
                {
                    Monitor.Enter(locker, ref isLockTaken);

                    this.name = value;
                    // The event name here becomes "Name", matching the property.
                    FireOnPropertyChanged(new TargetChangeEventArgs(MethodInfo.GetCurrentMethod().Name.Substring(4), value));
                }
                finally
                {
                    if (isLockTaken == true)
                    {
                        Monitor.Exit(locker);
                    }
                }
            }
        }


        /// <summary>
        /// GET/SET diagram width
        /// </summary>
        [XmlElement("Width")]
        public Int32 Width
        {
            get
            {
                return this.width;
            }
            set
            {
                Boolean isLockTaken = false;
                Object locker = WidthLock;
                try
                {
                    Monitor.Enter(locker, ref isLockTaken);

                    // The diagram width is kept separately from ImageWidth; Equals compares both.
                    this.width = value;
                    FireOnPropertyChanged(new TargetChangeEventArgs(MethodInfo.GetCurrentMethod().Name.Substring(4), value));
                }
                finally
                {
                    if (isLockTaken == true)
                    {
                        Monitor.Exit(locker);
                    }
                }
            }
        }


        /// <summary>
        /// GET/SET diagram height
        /// </summary>
        [XmlElement("Height")]
        public Int32 Height
        {
            get
            {
                return this.height;
            }
            set
            {
                Boolean isLockTaken = false;
                Object locker = HeightLock;
                try
                {
                    Monitor.Enter(locker, ref isLockTaken);

                    this.height = value;
                    FireOnPropertyChanged(new TargetChangeEventArgs(MethodInfo.GetCurrentMethod().Name.Substring(4), value));
                }
                finally
                {
                    if (isLockTaken == true)
                    {
                        Monitor.Exit(locker);
                    }
                }
            }
        }


        /// <summary>
        /// GET/SET XML string for target
        /// </summary> 
        [XmlElement("Target")]
        public String XmlTarget
        {
            get
            {
                return this.xmlTarget;
            }
            set
            {
                Boolean isLockTaken = false;
                Object locker = XmlTargetLock;
                try
                {
                    Monitor.Enter(locker, ref isLockTaken);

                    // Stores the raw string without checking it; an invalid name only shows up
                    // when Target is read.
                    this.xmlTarget = value;
                    FireOnPropertyChanged(new TargetChangeEventArgs(MethodInfo.GetCurrentMethod().Name.Substring(4), value));
                }
                finally
                {
                    if (isLockTaken == true)
                    {
                        Monitor.Exit(locker);
                    }
                }
            }
        }


        /// <summary>
        /// Return target out of XML string
        /// </summary>
        [XmlIgnore]
        public TargetKeys Target
        {
            get
            {
                try
                {
                    // Parses on every read. Null or empty gives None. A name outside TargetKeys
                    // makes Enum.Parse throw, and that case also yields None, so the result alone
                    // does not tell a missing value from a bad one. Enum.Parse here is
                    // case-sensitive and also accepts numeric strings such as "2".
                    if (String.IsNullOrEmpty(this.XmlTarget))
                    {
                        return TargetKeys.None;
                    }
                    else
                    {
                        return (TargetKeys)Enum.Parse(typeof(TargetKeys), this.XmlTarget);
                    }
                }
                catch (Exception e)
                {
                    // Every failed read publishes again, so reading Target repeatedly with a bad
                    // string reports the error each time.
                    this.eventHandler.Publish(this, Strings.XmlInvalidFormat, "XmlTarget", ErrorCodes.XmlException, this.XmlTarget, e);
                    return TargetKeys.None;
                }
            }
        }


        /// <summary>
        /// GET/SET XML string for font size
        /// </summary> 
        [XmlElement("FontSize")]
        public String XmlFontSize
        {
            get
            {
                return this.xmlFontSize;
            }
            set
            {
                Boolean isLockTaken = false;
                Object locker = XmlFontSizeLock;
                try
                {
                    Monitor.Enter(locker, ref isLockTaken);

                    this.xmlFontSize = value;
                    FireOnPropertyChanged(new TargetChangeEventArgs(MethodInfo.GetCurrentMethod().Name.Substring(4), value));
                }
                finally
                {
                    if (isLockTaken == true)
                    {
                        Monitor.Exit(locker);
                    }
                }
            }
        }


        /// <summary>
        /// Return font size out of XML string
        /// </summary>
        [XmlIgnore]
        public FontSizeKeys FontSize
        {
            get
            {
                try
                {
                    if (String.IsNullOrEmpty(this.XmlFontSize))
                    {
                        // An empty value falls back to Small, while the keyed constructor starts
                        // new targets at Large, so clearing XmlFontSize changes the effective
                        // size.
                        return FontSizeKeys.Small;
                    }
                    else
                    {
                        return (FontSizeKeys)Enum.Parse(typeof(FontSizeKeys), this.XmlFontSize);
                    }
                }
                catch (Exception e)
                {
                    this.eventHandler.Publish(this, Strings.XmlInvalidFormat, "XmlFontSize", ErrorCodes.XmlException, this.XmlFontSize, e);
                    return (FontSizeKeys.Small);
                }
            }
        }


        /// <summary>
        /// GET/SET XML string for text orientation
        /// </summary> 
        [XmlElement("TextOrientation")]
        public String XmlTextOrientation
        {
            get
            {
                return this.xmlTextOrientation;
            }
            set
            {
                Boolean isLockTaken = false;
                Object locker = XmlTextOrientationLock;
                try
                {
                    Monitor.Enter(locker, ref isLockTaken);

                    this.xmlTextOrientation = value;
                    FireOnPropertyChanged(new TargetChangeEventArgs(MethodInfo.GetCurrentMethod().Name.Substring(4), value));
                }
                finally
                {
                    if (isLockTaken == true)
                    {
                        Monitor.Exit(locker);
                    }
                }
            }
        }


        /// <summary>
        /// Return orientation out of XML string
        /// </summary>
        [XmlIgnore]
        public TextOrientationKeys TextOrientation
        {
            get
            {
                try
                {
                    if (String.IsNullOrEmpty(this.XmlTextOrientation))
                    {
                        // Right matches the value the keyed constructor stores, so a new target
                        // and an emptied string read the same.
                        return TextOrientationKeys.Right;
                    }
                    else
                    {
                        return (TextOrientationKeys)Enum.Parse(typeof(TextOrientationKeys), this.XmlTextOrientation);
                    }
                }
                catch (Exception e)
                {
                    this.eventHandler.Publish(this, Strings.XmlInvalidFormat, "TextOrientation", ErrorCodes.XmlException, this.XmlTextOrientation, e);
                    return TextOrientationKeys.Right;
                }
            }
        }


        /// <summary>
        /// GET/SET XML string for description visibility
        /// </summary> 
        [XmlElement("ChannelDescriptionVisibility")]
        public String XmlChannelDescriptionVisibility
        {
            get
            {
                return this.xmlChannelDescriptionVisibility;
            }
            set
            {
                Boolean isLockTaken = false;
                Object locker = XmlChannelVisibilityLock;
                try
                {
                    Monitor.Enter(locker, ref isLockTaken);

                    this.xmlChannelDescriptionVisibility = value;
                    FireOnPropertyChanged(new TargetChangeEventArgs(MethodInfo.GetCurrentMethod().Name.Substring(4), value));
                }
                finally
                {
                    if (isLockTaken == true)
                    {
                        Monitor.Exit(locker);
                    }
                }
            }
        }


        /// <summary>
        /// Return description out of XML string
        /// </summary>
        [XmlIgnore]
        public ChannelDescriptionVisibilityKeys ChannelDescriptionVisibility
        {
            get
            {
                try
                {
                    if (String.IsNullOrEmpty(this.XmlChannelDescriptionVisibility))
                    {
                        // Show matches the keyed constructor's initial value.
                        return ChannelDescriptionVisibilityKeys.Show;
                    }
                    else
                    {
                        return (ChannelDescriptionVisibilityKeys)Enum.Parse(typeof(ChannelDescriptionVisibilityKeys), this.XmlChannelDescriptionVisibility);
                    }
                }
                catch (Exception e)
                {
                    this.eventHandler.Publish(this, Strings.XmlInvalidFormat, "ChannelDescriptionVisibility", ErrorCodes.XmlException, this.XmlChannelDescriptionVisibility, e);
                    return ChannelDescriptionVisibilityKeys.Show;
                }
            }
        }


        /// <summary>
        /// GET/SET target uuid in XML format
        /// </summary>
        [XmlElement("Uuid")]
        public String XmlUuid
        {
            get
            {
                return this.xmlUuid;
            }
            set
            {
                Boolean isLockTaken = false;
                Object locker = XmlUuidLock;
                try
                {
                    Monitor.Enter(locker, ref isLockTaken);

                    // The string is stored before parsing, so an unparseable value is kept as
                    // written while uuid becomes Guid.Empty.
                    this.xmlUuid = value;
                    try
                    {
                        // Guid.Parse accepts the standard formats, including the hyphenated form
                        // produced by Guid.ToString. Null throws as well and is handled by the
                        // same catch.
                        this.uuid = Guid.Parse(this.xmlUuid);
                        // The change event is raised only on a successful parse.
                        FireOnPropertyChanged(new TargetChangeEventArgs(MethodInfo.GetCurrentMethod().Name.Substring(4), value));
                    }
                    catch (Exception exp)
                    {
                        // On failure, no change event is raised; the error is published with the
                        // rejected text.
                        this.uuid = Guid.Empty;
                        this.eventHandler.Publish(this, Strings.XmlInvalidFormat, "XmlUuid", ErrorCodes.XmlException, this.xmlUuid, exp);
                    }
                }
                finally
                {
                    if (isLockTaken == true)
                    {
                        Monitor.Exit(locker);
                    }
                }
            }
        }


        /// <summary>
        /// Returns the uuid of this target
        /// </summary>
        [XmlIgnore]
        public Guid Uuid
        {
            get
            {
                // Changes only through the constructors or the XmlUuid setter.
                return this.uuid;
            }
        }
        

        // ---------- PUBLIC FUNCTION ----------

        /// <summary>
        /// COMPARE FUNCTION
        /// </summary>
        public Boolean Equals(ITarget other)
        {
            if (other == null)
            {
                return false;
            }

            // Compares layout and display settings only: Target and XmlTarget, diagram and image
            // sizes, both paths, the three XML strings and Name. Uuid, GroupNumber, MaxNodeCount,
            // IsImageAutoScaleActiv, FontFamilies and ColorPalette are ignored, so a clone, or two
            // targets differing only in palette, compare equal. String comparisons are ordinal and
            // case-sensitive, and two nulls count as equal.
            if (this.Target == other.Target &&
                this.Height == other.Height &&
                this.Width == other.Width &&
                this.ImageWidth == other.ImageWidth &&
                this.ImageHeight == other.ImageHeight &&
                (this.ImageLastBrowseDirPath == null ? other.ImageLastBrowseDirPath == null : this.ImageLastBrowseDirPath.Equals(other.ImageLastBrowseDirPath)) &&
                (this.ImageFilePath == null ? other.ImageFilePath == null : this.ImageFilePath.Equals(other.ImageFilePath)) &&
                (this.XmlFontSize == null ? other.XmlFontSize == null : this.XmlFontSize.Equals(other.XmlFontSize)) &&
                (this.XmlTextOrientation == null ? other.XmlTextOrientation == null : this.XmlTextOrientation.Equals(other.XmlTextOrientation)) &&
                (this.XmlChannelDescriptionVisibility == null ? other.XmlChannelDescriptionVisibility == null : this.XmlChannelDescriptionVisibility.Equals(other.XmlChannelDescriptionVisibility)) &&
                (this.XmlTarget == null ? other.XmlTarget == null : this.XmlTarget.Equals(other.XmlTarget)) &&
                (this.Name == null ? other.Name == null : this.Name.Equals(other.Name)))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// CLONE FUNCTION
        /// </summary>
        public virtual object Clone()
        {
            // Returns a TargetBase built by the copy constructor, not an instance of the caller's
            // runtime type, unless a derived class overrides this method.
            return new TargetBase(this);
        }


        /// <summary>
        /// SERIALISATION FUNCTION
        /// </summary>
        public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
                throw new System.ArgumentNullException("info");
            
            // These key names must match those read by the serialization constructor.
            info.AddValue("GroupNumber", this.GroupNumber);
            info.AddValue("ImageFilePath", this.ImageFilePath);
            info.AddValue("ImageLastBrowseDirPath", this.ImageLastBrowseDirPath);
            info.AddValue("ImageWidth", this.ImageWidth);
            info.AddValue("ImageHeight", this.ImageHeight);
            info.AddValue("Name", this.Name);
            info.AddValue("Width", this.Width);
            info.AddValue("Height", this.Height);
            // Stores the parsed enum values rather than the raw strings, so an unparseable string
            // is saved as its getter's fallback (None, Small, Right or Show), and each such read
            // publishes its error again.
            info.AddValue("XmlTarget", this.Target);
            info.AddValue("XmlFontSize", this.FontSize);
            info.AddValue("XmlTextOrientation", this.TextOrientation);
            info.AddValue("XmlChannelDescriptionVisibility", this.ChannelDescriptionVisibility);
            // Written from uuid, so if xmlUuid failed to parse, the empty guid's text is saved
            // instead of the original string.
            info.AddValue("XmlUuid", this.Uuid.ToString());
            info.AddValue("MaxNodeCount", this.MaxNodeCount);
            info.AddValue("IsImageAutoScaleActiv", this.IsImageAutoScaleActiv);

            // Writes a count first, then one key per element. For example, two fonts give
            // FontFamilyCount 2, FontFamily_0 and FontFamily_1; a null array is written as count 0
            // and comes back as an empty array.
            Int32 arrSize = (this.FontFamilies != null ? this.FontFamilies.Length : 0);
            info.AddValue("FontFamilyCount", arrSize);
            if (this.FontFamilies != null)
            {
                for (Int32 idx = 0; idx < arrSize; idx++)
                {
                    info.AddValue("FontFamily_" + idx, this.FontFamilies[idx]);
                }
            }

            arrSize = (this.ColorPalette != null ? this.ColorPalette.Count : 0);
            info.AddValue("ColorPaletteCount", arrSize);
            if (this.ColorPalette != null)
            {
                for (Int32 idx = 0; idx < arrSize; idx++)
                {
                    // ToArgb packs alpha, red, green and blue into one Int32, which the
                    // serialization constructor unpacks with Color.FromArgb(Int32).
                    info.AddValue("ColorPalette_" + idx, this.ColorPalette[idx].ToArgb());
                }
            }
        }
    }
}
