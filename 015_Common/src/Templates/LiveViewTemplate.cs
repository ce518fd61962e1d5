/*
 * Holds the settings of a live data view (channels and devices to show, view type, update rate,
 * chart setup, print and PDF options, logo, font, name) and turns them to and from a Base64
 * string. Serialize runs BinaryFormatter on this object, which calls GetObjectData; Deserialize
 * runs it in reverse through the protected serialization constructor and then copies the result
 * onto the current instance. Printer settings, logo and font are stored as strings inside the
 * serialized data, and a version byte controls which fields the reader expects. Clone goes through
 * a copy constructor that deep-copies the nested objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Shared.Logging;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    /// <summary>
    /// This class represents a LiveDataView template
    /// </summary>
    [Serializable]
    public class LiveViewTemplate : ILiveViewTemplate, ITemplate, ICloneable, ISerializable
    {
        #region Private Fields

        /// <summary>
        /// Written into every stream by GetObjectData; the serialization constructor reads it back
        /// to decide which later fields exist in older data.
        /// </summary>
        const byte FdmVersionNumber = 2;
        private readonly EventLogger m_logger = EventLogger.Instance;
        private readonly Helper.FontConverter _fontConverter = new Helper.FontConverter();
        private readonly Helper.ImageConverter _imageConverter = new Helper.ImageConverter();
        /// <summary>
        /// Not written by GetObjectData, so a deserialized instance gets a fresh LiveTemplateData
        /// from this initializer. Only the copy constructor replaces it, with a clone.
        /// </summary>
        private readonly ILiveTemplateData m_TemplateData = new LiveTemplateData();

        #endregion

        #region Constructors
        /// <summary>
        /// Starts with empty lists and a new chart setup so callers can add selections without null
        /// checks.
        /// </summary>
        public LiveViewTemplate()
        {
            SelectedLiveChannels = new List<ILiveChannelSelection>();
            SelectedLiveDevices = new List<long>();
            ChartSetUp = new ChartSetUpState();
        }

        /// <summary>
        /// Called by BinaryFormatter. Id is not stored, so it stays 0 here.
        /// </summary>
        protected LiveViewTemplate(SerializationInfo info, StreamingContext context)
        {
            // Each version adds fields on top of the last. Data written at version 0 carries only
            // the five core fields, version 1 adds the print fields, and version 2 adds Name.
            byte fdmVersion = info.GetByte("FdmVersionNumber");

            SelectedLiveChannels = (IList<ILiveChannelSelection>)info.GetValue("SelectedLiveChannels", typeof(IList<ILiveChannelSelection>));
            SelectedLiveDevices = (IList<long>)info.GetValue("SelectedLiveDevices", typeof(IList<long>));
            LiveViewType = (LiveViewType)info.GetValue("LiveViewType", typeof(LiveViewType));
            UpdateRate = (int)info.GetValue("UpdateRate", typeof(Int32));
            ChartSetUp = (ChartSetUpState)info.GetValue("ChartSetUp", typeof(ChartSetUpState));
            // For version 0 data the print properties keep their defaults: nulls and false.
            if (fdmVersion > 0)
            {
                // Print settings
                var printerSettingString = info.GetString("PrinterSetting");
                // GetObjectData writes an empty string when there was no PrinterSettings, so
                // PrinterSetting stays null in that case.
                if (!string.IsNullOrEmpty(printerSettingString))
                {
                    var settings = new PrinterSettings();
                    using (var ms = new MemoryStream(Convert.FromBase64String(printerSettingString)))
                    using (var reader = new SerializationReader(ms))
                        settings.Deserialize(reader);
                    PrinterSetting = settings;
                }
                // PDF options use the same PrinterSettings type and nested Base64 encoding as the
                // printer options.
                var pdfSettingsString = info.GetString("PdfSetting");
                if (!string.IsNullOrEmpty(pdfSettingsString))
                {
                    var settings = new PrinterSettings();
                    using (var ms = new MemoryStream(Convert.FromBase64String(pdfSettingsString)))
                    using (var reader = new SerializationReader(ms))
                        settings.Deserialize(reader);
                    PdfSetting = settings;
                }
                PrintCustomLogo = info.GetBoolean("PrintCustomLogo");
                // The logo and font come back from the strings that GetObjectData produced with
                // the same converter types.
                CustomLogo = _imageConverter.ConvertStringToImage(info.GetString("CustomLogo"));
                CustomFont = _fontConverter.ConvertStringToFont(info.GetString("CustomFont"));
                // The nullable bool was stored as a three-value enum. True and False map back to
                // true and false, and None or any other value becomes null.
                var printQaFields = (PrintQaFields) info.GetValue("PrintQualityAssuranceFields", typeof(PrintQaFields));
                switch (printQaFields)
                {
                    case PrintQaFields.True:
                        PrintQualityAssuranceFields = true;
                        break;
                    case PrintQaFields.False:
                        PrintQualityAssuranceFields = false;
                        break;
                    default:
                        PrintQualityAssuranceFields = null;
                        break;
                }
            }

            if (fdmVersion > 1)
            {
                Name = info.GetString("Name");
            }
        }

        /// <summary>
        /// Chains to the default constructor so the lists and chart setup exist before items are
        /// added to them. Each channel selection, both printer settings and TemplateData must
        /// implement ICloneable, or the casts throw.
        /// </summary>
        protected LiveViewTemplate(ILiveViewTemplate template) : this()
        {
             Id = template.Id;
             Name = template.Name;
             LiveViewType = template.LiveViewType;
             UpdateRate = template.UpdateRate;

             foreach (var selectedLiveChannel in template.SelectedLiveChannels)
             {
                 // Channel selections are cloned one by one, so editing the copy never changes the
                 // source's selections.
                 SelectedLiveChannels.Add((ILiveChannelSelection)((ICloneable)selectedLiveChannel).Clone());
             }

             foreach (var selectedLiveDevice in template.SelectedLiveDevices)
             {
                 // Device ids are plain longs, so copying the values is enough.
                 SelectedLiveDevices.Add(selectedLiveDevice);
             }

             if (template.PrinterSetting != null)
             {
                 PrinterSetting = (IPrinterSettings)((ICloneable)template.PrinterSetting).Clone();
             }
             if (template.PdfSetting != null)
             {
                 PdfSetting = (IPrinterSettings)((ICloneable)template.PdfSetting).Clone();
             }
             PrintCustomLogo = template.PrintCustomLogo;
             if (template.CustomLogo != null)
             {
                 CustomLogo = (Image)template.CustomLogo.Clone();
             }
             if (template.CustomFont != null)
             {
                 CustomFont = (Font)template.CustomFont.Clone();
             }
             // Unlike the other fields, ChartSetUp keeps the new instance from this() when the
             // source has none.
             PrintQualityAssuranceFields = template.PrintQualityAssuranceFields;
             if (template.ChartSetUp != null)
             {
                 ChartSetUp = (IChartSetUpState)template.ChartSetUp.Clone();
             }
             // The readonly field can only be assigned here because this is a constructor.
             m_TemplateData = (ILiveTemplateData)((ICloneable)template.TemplateData).Clone();
         }
        #endregion

        #region Enums
        /// <summary>
        /// Stored order matters: values are persisted, so reordering the members would change how
        /// existing data is read.
        /// </summary>
        private enum PrintQaFields
        {
            None,
            False,
            True
        }
        #endregion

        #region Public Properties

        public LiveViewType LiveViewType { get; set; }
        
        public int UpdateRate { get; set; }

        public IList<ILiveChannelSelection> SelectedLiveChannels { get; set; }
        public IList<long> SelectedLiveDevices { get; set; }
        #endregion

        #region ILiveViewTemplate Members

        public long Id { get; set; }

        #region Template
        public string Name { get; set; }
        public IPrinterSettings PrinterSetting { get; set; }
        public IPrinterSettings PdfSetting { get; set; }
        public bool PrintCustomLogo { get; set; }
        public Image CustomLogo { get; set; }
        public Font CustomFont { get; set; }
        public bool? PrintQualityAssuranceFields { get; set; }
        public IChartSetUpState ChartSetUp { get; set; }

        public ILiveTemplateData TemplateData
        {
            get { return m_TemplateData; }
        }
        #endregion

        #endregion
        #region Public Methods

        /// <summary>
        /// serialize the visualization Template
        /// </summary>
        /// <returns>encoded template data</returns>
        public string Serialize()
        {
            try
            {
                // GetObjectData supplies the field values that this call writes.
                var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                using (var ms = new MemoryStream())
                {
                    binaryFormatter.Serialize(ms, this);
                    return Convert.ToBase64String(ms.GetBuffer());
                }
            } catch (SerializationException ex)
            {
                m_logger.Fatal(ex, "VisualizationTemplate:Serialize");
                // A failed serialization is logged and reported as an empty string, which
                // Deserialize then treats as nothing to load.
                return string.Empty;
            } catch (System.Security.SecurityException ex)
            {
                m_logger.Fatal(ex, "VisualizationTemplate:Serialize");
                return string.Empty;
            }
        }

        /// <summary>
        /// deserialize the encoded information
        /// </summary>
        /// <param name="template">encoded information</param>
        public void Deserialize(string template)
        {
            // Empty or null input leaves every property unchanged.
            if (string.IsNullOrEmpty(template))
                return;

            try
            {
                // The custom binder and simple assembly names control which types the stored data
                // resolves to when it is read.
                var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter {Binder = new TemplateDeserializationBinder(), AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple};
                // Invalid Base64 throws FormatException here, which is caught below.
                var buffer = Convert.FromBase64String(template);
                
                using (var ms = new MemoryStream(buffer))
                {

                    // Deserializes into a temporary object and copies its values across, because
                    // an existing instance cannot be filled by the formatter directly. Id and
                    // TemplateData are not copied and keep their current values.
                    var t = (LiveViewTemplate)binaryFormatter.Deserialize(ms);
                    LiveViewType = t.LiveViewType;
                    UpdateRate = t.UpdateRate;
                    // The lists are taken over by reference from the temporary object, not copied.
                    SelectedLiveChannels = t.SelectedLiveChannels;
                    SelectedLiveDevices = t.SelectedLiveDevices;
                    PrinterSetting = t.PrinterSetting;
                    PdfSetting = t.PdfSetting;
                    PrintCustomLogo = t.PrintCustomLogo;
                    CustomLogo = t.CustomLogo;
                    CustomFont = t.CustomFont;
                    PrintQualityAssuranceFields = t.PrintQualityAssuranceFields;
                    ChartSetUp = t.ChartSetUp;
                    Name = t.Name;
                }
            } catch (SerializationException ex)
            {
                // The three failure types are only logged. Because all assignments come after the
                // formatter call, a failure leaves this instance as it was.
                m_logger.Fatal(ex, "VisualizationTemplate::Deserialize");
            } catch (System.Security.SecurityException ex)
            {
                m_logger.Fatal(ex, "VisualizationTemplate::Deserialize");
            } catch (FormatException ex)
            {
                m_logger.Fatal(ex, "VisualizationTemplate::Deserialize");
            }

        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// clone the visualization template
        /// </summary>
        /// <returns>The cloned Template</returns>
        public object Clone()
        {
            // Returns a deep copy through the copy constructor, including Id and TemplateData.
            return new LiveViewTemplate(this);
        }

        #endregion
        
        #region ISerializable Members

        /// <summary>
        /// BinaryFormatter calls this during Serialize. Every key written here must match a key the
        /// serialization constructor reads.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Save generic information needed to deserialize this class, 
            // one day in the future.
            info.AddValue("FdmVersionNumber", FdmVersionNumber);

            // Save serialization specific information
            info.AddValue("SelectedLiveChannels", SelectedLiveChannels);
            // The lists are stored as object graphs, so each channel selection must itself be
            // serializable.
            info.AddValue("SelectedLiveDevices", SelectedLiveDevices);
            info.AddValue("LiveViewType", LiveViewType);
            info.AddValue("UpdateRate", UpdateRate);
            info.AddValue("ChartSetUp", ChartSetUp);

            // Printer settings
            var printerSettings = PrinterSetting as PrinterSettings;
            // The `as` cast also yields null when the settings are some other IPrinterSettings
            // type, and then an empty string is written in its place.
            if (printerSettings != null)
            {
                using (var ms = new MemoryStream())
                {
                    // The inner writer is disposed before `ms.ToArray()` runs, so its output is
                    // complete when the bytes are taken.
                    using (var writer = new SerializationWriter(ms, new Version(1, 0)))
                        printerSettings.Serialize(writer);
                    var printerSettingString = Convert.ToBase64String(ms.ToArray());
                    info.AddValue("PrinterSetting", printerSettingString);
                }
            }
            else
            {
                // An empty string is always written so the reader's GetString call finds the key.
                info.AddValue("PrinterSetting", string.Empty);    
            }
           
            var pdfSettings = PdfSetting as PrinterSettings;
            if (pdfSettings != null)
            {
                using (var ms = new MemoryStream())
                {
                    using (var writer = new SerializationWriter(ms, new Version(1, 0)))
                        pdfSettings.Serialize(writer);
                    var pdfSettingString = Convert.ToBase64String(ms.ToArray());
                    info.AddValue("PdfSetting", pdfSettingString);
                }
            }
            else
            {
                info.AddValue("PdfSetting", string.Empty);
            }


            info.AddValue("PrintCustomLogo", PrintCustomLogo);
            // The converters turn the image and font into strings, so the stream holds no Image or
            // Font objects.
            info.AddValue("CustomLogo", _imageConverter.ConvertImageToString(CustomLogo));
            info.AddValue("CustomFont", _fontConverter.ConvertFontToString(CustomFont));


            // The nullable bool is stored as the three-value enum so that null can be told apart
            // from false when it is read back.
            var printQaFields = PrintQualityAssuranceFields;
            if (printQaFields != null)
            {
                info.AddValue("PrintQualityAssuranceFields", printQaFields.Value ? PrintQaFields.True : PrintQaFields.False);
            } 
            else 
            {
                info.AddValue("PrintQualityAssuranceFields", PrintQaFields.None);
            }

            // Written last. Readers only look for it when the stored version is greater than 1.
            info.AddValue("Name", Name);
        }

        #endregion
    }
}
