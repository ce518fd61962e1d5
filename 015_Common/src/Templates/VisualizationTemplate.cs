/*
 * Holds a visualization template (template data items, analysis type, chart setup, zoom position,
 * print and PDF settings, logo, font, QA flag, bunkering and name) and turns it into and back from
 * a Base64 string. Serialize runs the whole object through BinaryFormatter, which calls
 * GetObjectData to write named values under a version byte. Deserialize decodes the string, lets
 * the protected serialization constructor rebuild a temporary instance, and copies that instance's
 * state into this one. The serialization constructor reads only the fields that the stored version
 * byte says are present. Clone builds a deep copy through the protected copy constructor, and a
 * params constructor fills Id and Name from parallel name and value arrays.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Shared.Logging;
using Jalvirio.Shared.Serialization;
using FontConverter = Jalvirio.Fdm.Common.BusinessEntities.Helper.FontConverter;
using ImageConverter = Jalvirio.Fdm.Common.BusinessEntities.Helper.ImageConverter;

namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    /// <summary>
    /// All entities in Jalvirio.Fdm.Common that need to be persisted to a file need to provide serialization capabality (decorate with SerializableAttribute only works for binary serialization
    /// In most cases some small extra work will be enough.
    /// If the class uses collections that should also be serialized then you have to implete the GetObjectData and the Constructor yourself by
    /// invoking the serialization of the base class (if base class implements ISerializable) and serializing all members fior which you need serialization.
    /// If serialization of organized enum change you also need to implement your own serialzation by overriding Get/SetObjetData and tx the other version
    /// </summary>
    [Serializable]
    public class VisualizationTemplate : IVisualizationTemplate, ISerializable
    {
        /// <summary>
        /// Logger used by Serialize and Deserialize to record serialization, security and format
        /// failures before they are swallowed.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;
        /// <summary>
        /// Converters turn CustomFont and CustomLogo into strings for GetObjectData and back again
        /// in the serialization constructor.
        /// </summary>
        private readonly FontConverter _fontConverter = new FontConverter();
        private readonly ImageConverter _imageConverter = new ImageConverter();

        /// <summary>
        /// Written by every GetObjectData call. The reading constructor gates fields on it: above 0
        /// adds printer, PDF, logo, font and QA values; above 1 adds Bunkering; above 2 adds Name.
        /// A new field needs a higher number here and a matching gate there.
        /// </summary>
        private const byte FDM_VERSION_NUMBER = 3;
        private IList<ITemplateData> _templateData = new List<ITemplateData>();
        private AnalysisType _templateType;
        private IChartSetUpState _chartSetUpState;
        private IVisualizationZoomPosition _zoomPosition;
        /// <summary>
        /// Stores the nullable PrintQualityAssuranceFields as a plain enum value: None stands for
        /// null, and False or True stand for the bool.
        /// </summary>
        private enum PrintQaFields
        {
            None,
            False,
            True
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public VisualizationTemplate()
        {
            // A template built without arguments is a Graph template with fresh chart setup and
            // zoom objects.
            _templateType = AnalysisType.Graph;
            _chartSetUpState = new ChartSetUpState();
            _zoomPosition = new VisualizationZoomPosition();
        }

        public VisualizationTemplate(AnalysisType templateType)
        {
            _templateType = templateType;
            _chartSetUpState = new ChartSetUpState();
            _zoomPosition = new VisualizationZoomPosition();
        }

        /// <summary>
        /// The given chart setup and zoom objects are stored as references, without copying, and
        /// may be null.
        /// </summary>
        public VisualizationTemplate(AnalysisType templateType,
            IChartSetUpState chartSetUp,
            IVisualizationZoomPosition zoomPosition)
        {
            _templateType = templateType;
            _chartSetUpState = chartSetUp;
            _zoomPosition = zoomPosition;
        }

        #region ISerializable implementation

        /// <summary>
        /// Constructor for de-serialization
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Runtime.Serialization.SerializationInfo.set_AssemblyName(System.String)")]
        protected VisualizationTemplate(SerializationInfo info, StreamingContext context)
        {
            // The version is read first because it decides which of the later entries exist in the
            // stream.
            byte version = info.GetByte("FdmVersionNumber");

            _templateData = (IList<ITemplateData>)info.GetValue("TemplateData",
                                                                typeof(IList<ITemplateData>));
            _templateType = (AnalysisType)info.GetValue("TemplateType",
                                                            typeof(AnalysisType));

            // The stored value is requested and cast as the concrete ChartSetUpState, and the zoom
            // position below as VisualizationZoomPosition, so only those implementations
            // round-trip.
            _chartSetUpState = (ChartSetUpState)info.GetValue("ChartSetUp",
                typeof(ChartSetUpState));

            _zoomPosition = (VisualizationZoomPosition)info.GetValue("ZoomPosition",
                typeof(VisualizationZoomPosition));

            // A version 0 stream ends after these entries. Print settings, logo, font and QA flag
            // then keep their defaults of null or false.
            if (version > 0)
            {
                // An empty string means no settings were saved: GetObjectData writes string.Empty
                // when PrinterSetting is null or not a PrinterSettings.
                var serializedSettings = info.GetString("PrinterSetting");
                if (!String.IsNullOrEmpty(serializedSettings))
                {
                    // The setting is decoded from Base64 and read back through the
                    // SerializationReader format that GetObjectData wrote it in.
                    var ps = new PrinterSettings();
                    using (var buffer = new System.IO.MemoryStream(Convert.FromBase64String(serializedSettings)))
                    {
                        using (var reader = new SerializationReader(buffer))
                        {
                            ps.Deserialize(reader);
                        }
                    }

                    this.PrinterSetting = ps;
                }
                var serializedPdfSettings = info.GetString("PdfSetting");
                if (!String.IsNullOrEmpty(serializedPdfSettings))
                {
                    // PDF settings use the same encoding as printer settings but are stored under
                    // their own key.
                    var ps = new PrinterSettings();
                    using (var buffer = new System.IO.MemoryStream(Convert.FromBase64String(serializedPdfSettings)))
                    {
                        using (var reader = new SerializationReader(buffer))
                        {
                            ps.Deserialize(reader);
                        }
                    }

                    this.PdfSetting = ps;
                }
                this.PrintCustomLogo = info.GetBoolean("PrintCustomLogo");
                this.CustomLogo = _imageConverter.ConvertStringToImage(info.GetString("CustomLogo"));
                this.CustomFont = _fontConverter.ConvertStringToFont(info.GetString("CustomFont"));

                // Maps the three-state enum back to the nullable bool: True gives true, False
                // gives false, and None gives null.
                var printQaFields = (PrintQaFields) info.GetValue("PrintQualityAssuranceFields", typeof (PrintQaFields));
                switch (printQaFields)
                {
                    case PrintQaFields.True:
                        this.PrintQualityAssuranceFields = true;
                        break;
                    case PrintQaFields.False:
                        this.PrintQualityAssuranceFields = false;
                        break;
                    case PrintQaFields.None:
                        this.PrintQualityAssuranceFields = null;
                        break;
                }
            }

            if (version > 1)
            {
                // Bunkering appears only from version 2 on. Older streams leave it null.
                this.Bunkering = (Bunkering) info.GetValue("Bunkering", typeof (Bunkering));
            } 

            if (version > 2)
            {
                this.Name = info.GetString("Name");
            }
        }

        /// <summary>
        /// Expects exactly two arguments: a string array of field names and an object array of
        /// values of the same length. For example, names {"TemplateId","TemplateName"} with values
        /// {12m,"A"} give Id 12 and Name "A". Names are matched case-insensitively, and unknown
        /// names are ignored. Chart setup and zoom position stay null here, and the template data
        /// list starts empty.
        /// </summary>
        public VisualizationTemplate(params object[] objs)
        {
            if (objs == null || objs.Length != 2 || !(objs[0] is string[]) || !(objs[1] is object[]) || ((string[])objs[0]).Length != ((object[])objs[1]).Length)
            {
                throw new ArgumentException("Can't initialize VisualizationTemplate! Invalid arguments");
            }
            for (int i = 0; i < ((string[])objs[0]).Length; i++)
            {
                switch (((string[])objs[0])[i].ToLower())
                {
                    case "templateid":
                        // A decimal value is converted with Convert.ToInt64. Any other value is
                        // unboxed straight to long, so it must be a boxed long or the cast throws.
                        if (((object[])objs[1])[i] is decimal)
                            Id = Convert.ToInt64((decimal)((object[])objs[1])[i]);
                        else
                            Id = (long)((object[])objs[1])[i];
                        break;
                    case "templatename":
                        // A value that is not a string gives a null Name, because of the as cast.
                        Name = ((object[])objs[1])[i] as string;
                        break;
                }
            }
        }

        /// <summary>
        /// Used to only serialize desired fields
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The null check runs before any value is added.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // The current version is always written, so readers know every gated field below is
            // present.
            info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
            info.AddValue("TemplateData", _templateData);
            info.AddValue("TemplateType", _templateType);
            info.AddValue("ChartSetUp", _chartSetUpState);
            info.AddValue("ZoomPosition", _zoomPosition);

            // Only a concrete PrinterSettings is written, through SerializationWriter into a
            // buffer. Null or any other IPrinterSettings is stored as an empty string and reads
            // back as null.
            PrinterSettings ps = this.PrinterSetting as PrinterSettings;
            if (ps != null)
            {
                using (System.IO.MemoryStream buffer = new System.IO.MemoryStream())
                {
                    using (SerializationWriter writer = new SerializationWriter(buffer, new Version(1, 0)))
                    {
                        ps.Serialize(writer);
                    }
                    // The writer is disposed before the buffer is read, so the Base64 text is
                    // taken from the finished buffer and fits into a string entry.
                    string serializedString = Convert.ToBase64String(buffer.ToArray());
                    info.AddValue("PrinterSetting", serializedString);
                }
            }
            else
            {
                info.AddValue("PrinterSetting", string.Empty);
            }

            var ps2 = this.PdfSetting as PrinterSettings;
            if (ps2 != null)
            {
                using (System.IO.MemoryStream buffer = new System.IO.MemoryStream())
                {
                    using (SerializationWriter writer = new SerializationWriter(buffer, new Version(1, 0)))
                    {
                        ps2.Serialize(writer);
                    }
                    string serializedString = Convert.ToBase64String(buffer.ToArray());
                    info.AddValue("PdfSetting", serializedString);
                }
            }
            else
            {
                info.AddValue("PdfSetting", string.Empty);
            }
            info.AddValue("PrintCustomLogo", this.PrintCustomLogo);
            // The logo and font are stored as strings produced by the same converter instances
            // used when reading.
            info.AddValue("CustomLogo", this._imageConverter.ConvertImageToString(this.CustomLogo));
            info.AddValue("CustomFont", this._fontConverter.ConvertFontToString(this.CustomFont));

            // A null flag is stored as None, so reading back tells "not set" apart from false.
            if (this.PrintQualityAssuranceFields != null)
            {
                info.AddValue("PrintQualityAssuranceFields", this.PrintQualityAssuranceFields.Value ? PrintQaFields.True : PrintQaFields.False);
            }
            else
            {
                info.AddValue("PrintQualityAssuranceFields", PrintQaFields.None);
            }

            // The cast needs the value to be null or a concrete Bunkering. A null casts to null
            // and reads back as null.
            info.AddValue("Bunkering", (Bunkering)this.Bunkering);
            info.AddValue("Name", this.Name);
        }

        #endregion

        #region IVisualizationTemplate Members

        public long Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Appends the items to the current list without replacing it. Call ClearTemplateData first
        /// to replace the contents.
        /// </summary>
        public void AddTemplateData(IList<ITemplateData> templateData)
        {
            foreach (ITemplateData ward in templateData)
            {
                _templateData.Add(ward);
            }
        }

        public void ClearTemplateData()
        {
            _templateData.Clear();
        }

        /// <summary>
        /// Returns the live list, so changes made by callers change this template.
        /// </summary>
        public IList<ITemplateData> TemplateData
        {
            get { return _templateData; }
        }

        public AnalysisType TemplateType
        {
            get { return _templateType; }
            set { _templateType = value; }
        }
        /// <summary>
        /// This template is intended to be used as report template.
        /// </summary>
        public bool IsReportTemplate
        {
            // Every analysis type except RawData counts as a report template.
            get { return _templateType != AnalysisType.RawData; }
        }

        public IChartSetUpState ChartSetUp
        {
            get { return _chartSetUpState; }
        }

        public IVisualizationZoomPosition ZoomPosition
        {
            get { return _zoomPosition; }
        }

        #endregion

        #region ITemplate Members

        /// <summary>
        /// Serializes the template for saving it into a file.
        /// </summary>
        /// <returns>File string.</returns>
        public string Serialize()
        {
            try
            {
                // The formatter serializes this object through GetObjectData, so the output
                // carries the version byte and the named entries above.
                BinaryFormatter serializer = new BinaryFormatter();
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    serializer.Serialize(stream, this);
                    // The stream is returned as Base64 so the template can be saved as text.
                    // Serialization and security failures are logged and give an empty string
                    // instead of an exception.
                    return Convert.ToBase64String(stream.GetBuffer());
                }
            }
            catch (SerializationException e)
            {
                _logger.Fatal(e, "VisualizationTemplate:Serialize");
                return string.Empty;
            }
            catch (SecurityException e)
            {
                _logger.Fatal(e, "VisualizationTemplate:Serialize");
                return string.Empty;
            }
        }

        /// <summary>
        /// Deserializes the template from a file string.
        /// </summary>
        public void Deserialize(string template)
        {
            // Null or empty input leaves the current state unchanged.
            if (String.IsNullOrEmpty(template))
            {
                return;
            }

            try
            {
                // With the Simple assembly style, assembly names are matched without their
                // version. The binder takes part in resolving the types.
                BinaryFormatter serializer =
                    new BinaryFormatter
                    {
                        Binder = new TemplateDeserializationBinder(),
                        AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple
                    }; // to ensure serializaation is handled the same way, no matter on which machine it was created

                // Malformed Base64 throws FormatException here, which the catch below logs.
                Byte[] buffer = Convert.FromBase64String(template);
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream(buffer))
                {
                    VisualizationTemplate deserializedTemplate;
                    try
                    {
                        // The cast needs the stream to hold a VisualizationTemplate. The
                        // serialization constructor does the actual field reading.
                        deserializedTemplate = ((VisualizationTemplate)serializer.Deserialize(stream));
                    }
                    finally
                    {
                        if (stream != null)
                            stream.Dispose();
                    }
                    // State is copied field by field from the temporary instance into this one. Id
                    // is not copied, so this instance keeps its own Id.
                    _chartSetUpState = deserializedTemplate._chartSetUpState;
                    _templateData = deserializedTemplate._templateData;
                    _templateType = deserializedTemplate._templateType;
                    _zoomPosition = deserializedTemplate.ZoomPosition;
                    this.PrinterSetting = deserializedTemplate.PrinterSetting;
                    this.PdfSetting = deserializedTemplate.PdfSetting;
                    this.PrintCustomLogo = deserializedTemplate.PrintCustomLogo;
                    this.CustomLogo = deserializedTemplate.CustomLogo;
                    this.CustomFont = deserializedTemplate.CustomFont;
                    this.PrintQualityAssuranceFields = deserializedTemplate.PrintQualityAssuranceFields;
                    this.Bunkering = deserializedTemplate.Bunkering;
                    this.Name = deserializedTemplate.Name;
                }
            }
            catch (SerializationException e)
            {
                _logger.Fatal(e, "VisualizationTemplate::Deserialize");
            }
            catch (SecurityException e)
            {
                _logger.Fatal(e, "VisualizationTemplate::Deserialize");
            }
            catch (FormatException ex)
            {
                _logger.Fatal(ex, "VisualizationTemplate::Deserialize");
            }
        } 

        public bool ContainsBatchSetting
        {
            get
            {
                // A null list counts as having no batch settings.
                if(_templateData == null)
                    return false;

                foreach (var td in _templateData)
                {
                    // Returns true as soon as any item has at least one batch settings database
                    // id.
                    if (td.BatchSettingsDatabaseId.Count > 0)
                        return true;
                }

                return false;
            }
        }

        public IPrinterSettings PrinterSetting { get; set; }
        public IPrinterSettings PdfSetting { get; set; }

        public bool PrintCustomLogo { get; set; }
        public Image CustomLogo { get; set; }
        public Font CustomFont { get; set; }
        public bool? PrintQualityAssuranceFields { get; set; }

        public IBunkering Bunkering { get; set; }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// Deep clone the <see cref="VisualizationTemplate"/> object.
        /// </summary>
        /// <returns>Deep clone of the <see cref="VisualizationTemplate"/></returns>
        public object Clone()
        {
            // Delegates to the protected copy constructor, which does the deep copy.
            return new VisualizationTemplate(this);
        }

        /// <summary>
        /// Deep clone the <see cref="VisualizationTemplate"/> object.
        /// </summary>
        protected VisualizationTemplate(IVisualizationTemplate visualizationTemplate)
        {
            // Template data items, chart setup, zoom position, printer and PDF settings, logo and
            // font are each cloned when not null. Id, Name, type, PrintCustomLogo and the QA flag
            // are copied as values.
            Id = visualizationTemplate.Id;
            Name = visualizationTemplate.Name;
            // The new list starts with the source's capacity and holds a clone of each source
            // item, so edits to the copy's items do not reach the source.
            _templateData = new List<ITemplateData>(visualizationTemplate.TemplateData.Count);
            foreach (var item in visualizationTemplate.TemplateData)
            {
                _templateData.Add((ITemplateData)item.Clone());
            }
            _templateType = visualizationTemplate.TemplateType;
            // A null chart setup or zoom position stays null in the copy instead of being replaced
            // with a fresh default.
            _chartSetUpState = visualizationTemplate.ChartSetUp != null ? (IChartSetUpState)visualizationTemplate.ChartSetUp.Clone() : null;
            _zoomPosition = visualizationTemplate.ZoomPosition != null ? (IVisualizationZoomPosition)visualizationTemplate.ZoomPosition.Clone() : null;

            if (visualizationTemplate.PrinterSetting != null)
            {
                this.PrinterSetting = (IPrinterSettings)visualizationTemplate.PrinterSetting.Clone();
            }
            if (visualizationTemplate.PdfSetting != null)
            {
                this.PdfSetting = (IPrinterSettings)visualizationTemplate.PdfSetting.Clone();
            }
            this.PrintCustomLogo = visualizationTemplate.PrintCustomLogo;
            if (visualizationTemplate.CustomLogo != null)
            {
                this.CustomLogo = (Image)visualizationTemplate.CustomLogo.Clone();
            }
            if (visualizationTemplate.CustomFont != null)
            {
                this.CustomFont = (Font) visualizationTemplate.CustomFont.Clone();
            }
            this.PrintQualityAssuranceFields = visualizationTemplate.PrintQualityAssuranceFields;
            // Bunkering is copied by reference rather than cloned, so the source and the copy
            // share one Bunkering object.
            this.Bunkering = visualizationTemplate.Bunkering;
        }
        #endregion
    }
}
