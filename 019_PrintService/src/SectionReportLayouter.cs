/*
 * Turns a visualization template and a set of time slots or batches into printable report
 * sections, either as one list of device events or as per-period channel reports. The constructor
 * fixes the slot list, preferring batches, and builds a sorted section map keyed by extended
 * period. GenerateReportLayout walks each slot and each template entry, clears that map, fills it
 * through LoadReportsFromDatabase and the Create...ReportSections methods, which reach it via
 * GetReportSection, and then renders every collected section. Both public entry points share
 * CreateSection and AddHeaderToSection for page setup, page numbering, header lines and the
 * optional logo.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Text;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Resources.PrintService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using Jalvirio.Shared.Logging;
using Infragistics.Documents.Reports.Graphics;
using Infragistics.Documents.Reports.Report;
using Infragistics.Documents.Reports.Report.Grid;
using Infragistics.Documents.Reports.Report.QuickText;
using Infragistics.Documents.Reports.Report.Section;
using Infragistics.Documents.Reports.Report.Text;

namespace Jalvirio.Fdm.Common.PrintService
{
	/// <summary>
	/// Holds the inputs for one print job. Apart from the slot list filled in the constructor, the
	/// section map is the only state that changes after construction, and GenerateReportLayout
	/// rebuilds it for every slot and template entry.
	/// </summary>
	internal class SectionReportLayouter
	{
		#region Fields
		private readonly IDatabaseService _databaseService;
		private readonly ITopologyService _topologyService;
		private readonly IVisualizationTemplate _visualizationTemplate;
		private readonly IPrinterSettings _setting;
		private readonly OutputSettings _outputSettings;
		/// <summary>
		/// Printed right-aligned at the top of every header, so all sections of one job show the
		/// same timestamp.
		/// </summary>
		private readonly DateTime _currentDate;
		/// <summary>
		/// Maps a report's extended period to the rows collected for it. The comparer decides which
		/// periods count as the same key and also the order in which sections are printed.
		/// </summary>
		private readonly SortedDictionary<IExtendedPeriod, ReportSection> _reportSections;
		private readonly EventLogger _logger = EventLogger.Instance;
		/// <summary>
		/// Holds either one entry per batch or one per plain period, fixed in the constructor; an
		/// entry carries a batch only in the first case.
		/// </summary>
		private readonly IList<PeriodWithOptionalBatch> _timeSlots = new List<PeriodWithOptionalBatch>();
		#endregion Fields
		#region Constructors
		public SectionReportLayouter(IDatabaseService databaseService, ITopologyService topologyService, IVisualizationTemplate visualizationTemplate, IPrinterSettings setting,
									IList<IPeriod> timeSlots, OutputSettings outputSettings, DateTime currentDate)
		{
			_databaseService = databaseService;
			_topologyService = topologyService;
			_visualizationTemplate = visualizationTemplate;
			_outputSettings = outputSettings;
			_setting = setting;
			_currentDate = currentDate;

			// Non-empty batches take precedence, and the timeSlots argument is then not read at
			// all, so each batch's own start and stop become the report periods.
			if (outputSettings.Batches != null && outputSettings.Batches.Count > 0)
			{
				foreach (var batch in outputSettings.Batches)
				{
					_timeSlots.Add(new PeriodWithOptionalBatch(batch));
				}
			}
			else
			{
				foreach (var period in timeSlots)
				{
					_timeSlots.Add(new PeriodWithOptionalBatch(period));
				}
			}

			// The comparer receives the analysis types in template order; besides the keys
			// themselves this is its only input.
			var analysisTypes = new List<AnalysisType>();

			foreach (var templateData in visualizationTemplate.TemplateData)
			{
				analysisTypes.Add(templateData.AnalysisType);
			}

			var comparer = new ExtendedPeriodComparer(analysisTypes);
			_reportSections = new SortedDictionary<IExtendedPeriod, ReportSection>(comparer);
		}
		#endregion Constructors

		#region Methods
		#region GenerateLayout public methods
		/// <summary>
		/// Produces a single section listing every loaded event across all time slots, with a
		/// header naming each slot or batch. Events are fully loaded before any layout starts, and
		/// they are printed in the order AllEvents yields them.
		/// </summary>
		public void GenerateEventsLayout(Report report, IMessageService messageService)
		{
			ConfigurationSelectionHelper configurationHelper = new ConfigurationSelectionHelper(_databaseService, _topologyService);
			ICollection<ConfigurationSelection> allConfigurations = configurationHelper.InitializeConfigurations(_visualizationTemplate, _outputSettings.Batches);
			EventDataManager2 eventdataManager = new EventDataManager2(_databaseService, messageService);
			// The event manager takes plain periods, so batches are reduced to the Period built
			// from their start and stop times.
			IList<IPeriod> periods = GetAllPeriods(_timeSlots);
			eventdataManager.InitOrUpdate(allConfigurations, periods);
			eventdataManager.LoadEvents();

			ISection section = CreateSection(report);
			// The header receives every slot, so an event list spanning several batches shows a
			// header block for each of them.
			AddHeaderToSection(section, _timeSlots);
			Font headerFont = new Font(_visualizationTemplate.CustomFont.Name, 8.15f);
			IQuickText text = section.AddQuickText(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_Events);
			text.Font = headerFont;
			foreach (var evnt in eventdataManager.AllEvents)
			{
				// Each event gets its own four-column grid, and KeepSolid asks the layout to keep
				// that grid from being split across a page break.
				var grid = section.AddGrid();
				grid.KeepSolid = true;

				// The relative widths 19, 20, 19 and 42 add up to 100. The text column therefore
				// takes 42 percent of the width, and device, time and category share the rest.
				var column = grid.AddColumn();
				column.Width = new RelativeWidth(19);

				column = grid.AddColumn();
				column.Width = new RelativeWidth(20);

				column = grid.AddColumn();
				column.Width = new RelativeWidth(19);

				column = grid.AddColumn();
				column.Width = new RelativeWidth(42);

				var row = grid.AddRow();
				var cell = row.AddCell();
				var str = cell.AddQuickText(evnt.DeviceName);
				str.Font = headerFont;

				cell = row.AddCell();
				str = cell.AddQuickText(DateTimeFormatter.DateTimeFullString(evnt.TimeStamp.TimeStamp));
				str.Font = headerFont;

				cell = row.AddCell();
				str = cell.AddQuickText(TranslationHelper.GetDeviceEventCategoryName(evnt.Category));
				str.Font = headerFont;

				cell = row.AddCell();
				str = cell.AddQuickText(evnt.Text);
				str.Font = headerFont;
			}
		}

		/// <summary>
		/// Emits one document section per combination of time slot and template entry that yields
		/// at least one report; combinations without data produce nothing, not even a header.
		/// Inside a section, each collected report period prints an info block followed by its row
		/// blocks, with page breaks between periods but none after the last.
		/// </summary>
		public void GenerateReportLayout(Report report)
		{
			foreach (PeriodWithOptionalBatch period in _timeSlots)
			{
				var allAnalysesData = _visualizationTemplate.TemplateData;
				foreach (var templateData in allAnalysesData)
				{
					// The map is shared between iterations, so it must be emptied before each
					// load; otherwise sections from the previous slot or template entry would be
					// printed again.
					_reportSections.Clear();

					LoadReportsFromDatabase(period.Period, templateData);

					// A missing device, unsupported report kinds or empty database results all
					// leave the map empty, and this skips the whole section.
					if (_reportSections.Count == 0)
					{
						continue;
					}

					var section = CreateSection(report);
					AddHeaderToSection(section, new List<PeriodWithOptionalBatch>() { period });

					var reportSectionCount = 0;
					// Enumeration follows the sorted order of the map's comparer, not the order in
					// which the reports were read.
					foreach (var reportSectionPair in _reportSections)
					{
						var extendedPeriod = reportSectionPair.Key;
						var reportSection = reportSectionPair.Value;

						AddInfoBlock(section, extendedPeriod, templateData);

						var gap = section.AddGap();
						gap.Height = new FixedHeight(10);

						AddChannelsBlock(reportSection.AnalogChannelRows, section);

						// Before each non-null category list after the analog one, a one-row block
						// holding an empty row is emitted as a visual separator. AddChannelsBlock
						// also treats that empty caption as a group boundary.
						if (reportSection.DigitalChannelRows != null)
						{
							AddChannelsBlock(new List<ReportRow>() { new ReportRow() { Caption = string.Empty, Value = string.Empty } }, section);
						}

						AddChannelsBlock(reportSection.DigitalChannelRows, section);

						if (reportSection.MathChannelRows != null)
						{
							AddChannelsBlock(new List<ReportRow>() { new ReportRow() { Caption = string.Empty, Value = string.Empty } }, section);
						}

						AddChannelsBlock(reportSection.MathChannelRows, section);

						if (reportSection.AlarmReportRows != null)
						{
							AddChannelsBlock(new List<ReportRow>() { new ReportRow() { Caption = string.Empty, Value = string.Empty } }, section);
						}

						AddChannelsBlock(reportSection.AlarmReportRows, section);

						if (reportSection.ExternalWaterReportRows != null)
						{
							AddChannelsBlock(new List<ReportRow>() { new ReportRow() { Caption = string.Empty, Value = string.Empty } }, section);
						}

						AddChannelsBlock(reportSection.ExternalWaterReportRows, section);

						if (reportSection.WasteWaterReportRows != null)
						{
							AddChannelsBlock(new List<ReportRow>() { new ReportRow() { Caption = string.Empty, Value = string.Empty } }, section);
						}

						AddChannelsBlock(reportSection.WasteWaterReportRows, section);

						// Counting processed entries puts page breaks only between sections: with
						// three entries, breaks follow the first and the second but not the third.
						++reportSectionCount;
						if (reportSectionCount < _reportSections.Count)
						{
							section.AddPageBreak();
						}
					}
				}
			}
		}

		#endregion

		#region AddBlock helper methods
		/// <summary>
		/// Lays out rows as a two-column grid, caption then value, inside groups marked KeepSolid.
		/// A null or empty list draws nothing, which is how absent categories disappear from the
		/// page.
		/// </summary>
		private void AddChannelsBlock(IList<ReportRow> reportRows, ISection section)
		{
			if (reportRows == null || reportRows.Count == 0)
			{
				return;
			}

			// Fonts are rebuilt on each call from the template's font name at size 8.15; only the
			// caption can switch to bold.
			var textFontRegular = new Font(_visualizationTemplate.CustomFont.Name, 8.15f);
			var textFontBold = new Font(_visualizationTemplate.CustomFont.Name, 8.15f, FontStyle.Bold);

			IGroup group = section.AddGroup();
			group.KeepSolid = true;

			IGrid grid = group.AddGrid();
			IGridColumn gridColumn = grid.AddColumn();
			// Captions get a fixed column 100 units wide; the second column has no width set here.
			gridColumn.Width = new FixedWidth(100);

			grid.AddColumn();

			foreach (ReportRow currentRow in reportRows)
			{
				IGridRow row = grid.AddRow();

				IGridCell cell = row.AddCell();
				IQuickText text = cell.AddQuickText(currentRow.Caption ?? string.Empty);
				text.Font = currentRow.PrintCaptionBold ? textFontBold : textFontRegular;

				cell = row.AddCell();
				text = cell.AddQuickText(currentRow.Value ?? string.Empty);
				text.Font = textFontRegular;

				// A null or empty caption ends a chunk. The empty row stays in the current grid as
				// spacing, and later rows go into a new KeepSolid group. For rows Tag A, Min,
				// empty, Tag B, Max, the first group holds three rows and the second holds two.
				if (string.IsNullOrEmpty(currentRow.Caption))
				{
					group = section.AddGroup();
					group.KeepSolid = true;

					grid = group.AddGrid();
					gridColumn = grid.AddColumn();
					gridColumn.Width = new FixedWidth(100);

					grid.AddColumn();
				}
			}
		}

		/// <summary>
		/// Prints the heading for one report period: analysis name, the device name when the
		/// template has more than one entry, then start, stop and duration. These times come from
		/// the report period itself, not from the requested slot.
		/// </summary>
		private void AddInfoBlock(ISection section, IExtendedPeriod period, ITemplateData templateData)
		{
			var textFont = new Font(_visualizationTemplate.CustomFont.Name, 8.15f);

			IGrid grid = section.AddGrid();
			IGridColumn gridColumn = grid.AddColumn();
			gridColumn.Width = new FixedWidth(100);

			grid.AddColumn();

			IGridRow row = grid.AddRow();
			IGridCell cell = row.AddCell();
			IQuickText text = cell.AddQuickText(Jalvirio.Fdm.Common.Resources.PrintService.Resources.ReportAnalysis + ":");
			text.Font = textFont;
			cell = row.AddCell();
			text = cell.AddQuickText(TranslationHelper.GetReportName(templateData.AnalysisType));
			text.Font = textFont;

			// With a single entry, the page header already names the one device, so this row
			// appears only for two or more entries.
			bool hasMoreThanOneConfig = _visualizationTemplate.TemplateData.Count > 1;
			if (hasMoreThanOneConfig)
			{
				row = grid.AddRow();
				cell = row.AddCell();
				text = cell.AddQuickText(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Export_Header_DeviceName + ":");
				text.Font = textFont;
				cell = row.AddCell();
				text = cell.AddQuickText(GetName(templateData) ?? string.Empty);
				text.Font = textFont;
			}

			row = grid.AddRow();
			cell = row.AddCell();
			text = cell.AddQuickText(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_StartTime + ":");
			text.Font = textFont;
			cell = row.AddCell();
			text = cell.AddQuickText(DateTimeFormatter.DateTimeFullString(period.TimeRange.StartTime));
			text.Font = textFont;

			row = grid.AddRow();
			cell = row.AddCell();
			text = cell.AddQuickText(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_StopTime + ":");
			text.Font = textFont;
			cell = row.AddCell();
			text = cell.AddQuickText(DateTimeFormatter.DateTimeFullString(period.TimeRange.StopTime));
			text.Font = textFont;

			// The duration format depends on the template type, not the analysis type: templates
			// classed as external show hours, all others show hours and minutes.
			ReportDurationFormat durationFormat = AnalyisTypeCheck.IsExternal(_visualizationTemplate.TemplateType) ?
				ReportDurationFormat.Hours :
				ReportDurationFormat.HoursMinutes;
			string format = DateTimeFormatter.GetReportDuration(period.TimePeriod, durationFormat);

			row = grid.AddRow();
			cell = row.AddCell();
			text = cell.AddQuickText(Resources.Visualization.Resources.Str_Batch_Header_Duration + ":");
			text.Font = textFont;

			cell = row.AddCell();
			text = cell.AddQuickText(format);
			text.Font = textFont;
		}
		#endregion

		#region Report Data Loading
		/// <summary>
		/// Fills the section map for one slot and one template entry. The device is found by the
		/// configuration id and the matching configuration is picked from it. Alarm reports are
		/// then read once for the entry, and water and channel reports once per channel; each
		/// report is routed into a section by its own report period.
		/// </summary>
		private void LoadReportsFromDatabase(IPeriod timeSlot, ITemplateData templateData)
		{
			long configurationDatabaseId = templateData.ConfigurationDatabaseId;
			IDevice device = GetDeviceFromDatabase(configurationDatabaseId);
			// Without a device nothing is added, so the caller sees an empty map and skips this
			// entry.
			if (device == null)
			{
				return;
			}

			// This is null when none of the device's configurations carries the id; the value is
			// passed on unchanged.
			IConfiguration configuration = GetConfigurationFromDevice(device, configurationDatabaseId);

			var deviceReportInfo = new DeviceReportInfo(_databaseService, device);

			bool createAlarmReport = DeviceInformation.SupportsAlarmReport(configuration, templateData.AnalysisType);
			if (createAlarmReport)
			{
				IEnumerable<IAlarmReport> alarmReports = GetAlarmReports(configuration, timeSlot, templateData.AnalysisType);
				CreateAlarmReportSections(configuration, alarmReports);
			}

			IList<ITemplateChannelData> templateChannelDataCollection = templateData.ChannelData;
			foreach (ITemplateChannelData templateChannelData in templateChannelDataCollection)
			{
				bool createExternalWaterReport = deviceReportInfo.SupportsExternalWaterReport(configuration, templateChannelData.Channel, templateData.AnalysisType);
				if (createExternalWaterReport)
				{
					IEnumerable<IExternalWaterReport> externalWaterReports = GetExternalWaterReports(templateChannelData.Channel, timeSlot, templateData.AnalysisType);
					CreateExternalWaterReportSections(externalWaterReports);
				}

				bool createWasteWaterReport = deviceReportInfo.SupportsWasteWaterReport(configuration, templateChannelData.Channel, templateData.AnalysisType);
				if (createWasteWaterReport)
				{
					IEnumerable<IWasteWaterReport> wasteWaterReports = GetWasteWaterReports(templateChannelData.Channel, timeSlot, templateData.AnalysisType);
					CreateWasteWaterReportSections(wasteWaterReports);
				}


				// IsAnalog decides both which query runs and the later cast to IAnalogChannel or
				// IDigitalChannel, so the flag and the channel's actual interface must agree.
				if (templateChannelData.Channel.IsAnalog)
				{
					IEnumerable<IAnalogChannelReport> analogChannelReports = GetAnalogChannelReports(configurationDatabaseId, templateChannelData.Channel, timeSlot, templateData.AnalysisType);
					CreateAnalogChannelReportSections(analogChannelReports, templateChannelData);
				}
				else
				{
					IEnumerable<IDigitalChannelReport> digitalChannelReports = GetDigitalChannelReports(configurationDatabaseId, templateChannelData.Channel, timeSlot, templateData.AnalysisType);
					CreateDigitalChannelReportSections(digitalChannelReports, templateChannelData);
				}
			}
		}

		/// <summary>
		/// Looks up the device through a bare business entity that carries only the configuration's
		/// database id. Returns null when the service or its structural layer is absent, or when
		/// the query throws a DatabaseException, which is logged; other exceptions propagate.
		/// </summary>
		protected IDevice GetDeviceFromDatabase(long configurationDatabaseId)
		{
			if (_databaseService == null || _databaseService.StructuralDatabaseLayer == null)
			{
				return null;
			}

			try
			{
				IBusinessEntity searchEntity = new BusinessEntity
				{
					DatabaseId = configurationDatabaseId
				};

				DatabaseResult<IDevice> deviceResult = _databaseService.StructuralDatabaseLayer.GetDevice(searchEntity);
				return deviceResult.Result;
			}
			catch (DatabaseException ex)
			{
				_logger.Error(ex);
				return null;
			}
		}

		/// <summary>
		/// Searches the device's configurations one by one for the given id. A null device, a null
		/// collection or no match all return null.
		/// </summary>
		private static IConfiguration GetConfigurationFromDevice(IDevice device, long configurationId)
		{
			if (device == null || device.Configurations == null)
			{
				return null;
			}

			foreach (IConfiguration configuration in device.Configurations)
			{
				if (configuration.DatabaseId == configurationId)
				{
					return configuration;
				}
			}

			return null;
		}
		#endregion

		#region Report Sections
		/// <summary>
		/// Math channels go to their own list, so their rows print after the digital block instead
		/// of among the analog rows.
		/// </summary>
		private static void AddAnalogReportRow(ReportSection reportSection, ReportRow reportRow, bool isMathChannel)
		{
			if (isMathChannel)
			{
				reportSection.AddMathChannelRow(reportRow);
			}
			else
			{
				reportSection.AddAnalogChannelRow(reportRow);
			}
		}

		/// <summary>
		/// The listed analog value types, the operating-hour counter, starts and the
		/// operational-clock variants, are filed as math channels; every other type stays analog.
		/// </summary>
		private static bool IsMathChannel(IAnalogChannel analogChannel)
		{
			switch (analogChannel.AnalogValueType)
			{
				case AnalogChannelValueType.OperationalHourCounter:
				case AnalogChannelValueType.Starts:
				case AnalogChannelValueType.OperationalClock:
				case AnalogChannelValueType.NotEnoughLogTime:
				case AnalogChannelValueType.OperationalClockExternal:
				case AnalogChannelValueType.OperationalClockMaintenance:
				case AnalogChannelValueType.OperationalClockForLimit:
				case AnalogChannelValueType.OperationalClockForLimitExternal:
				case AnalogChannelValueType.OperationalClockForSeepage:
				case AnalogChannelValueType.OperationalClockForSeepageExternal:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// For digital channels, pulse and the three delta double-precision value types count as
		/// math channels.
		/// </summary>
		private static bool IsMathChannel(IDigitalChannel digitalChannel)
		{
			switch (digitalChannel.DigitalValueType)
			{
				case DigitalChannelValueType.PULSE:
				case DigitalChannelValueType.DELTA_8_DOUBLE_PRECISION:
				case DigitalChannelValueType.DELTA_16_DOUBLE_PRECISION:
				case DigitalChannelValueType.DELTA_24_DOUBLE_PRECISION:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Mirrors AddAnalogReportRow, choosing between the math list and the digital list.
		/// </summary>
		private static void AddDigitalReportRow(ReportSection reportSection, ReportRow reportRow, bool isMathChannel)
		{
			if (isMathChannel)
			{
				reportSection.AddMathChannelRow(reportRow);
			}
			else
			{
				reportSection.AddDigitalChannelRow(reportRow);
			}
		}

		/// <summary>
		/// Builds the key from the report's start, stop, period length and additional-hour flag. It
		/// returns the existing section for an equal key, or creates and registers a new one.
		/// Reports from different channels whose keys the comparer treats as equal therefore share
		/// one section and one info block.
		/// </summary>
		private ReportSection GetReportSection(DateTime startTime, DateTime stopTime, TimeSpan timeSpan, bool isAdditionalHour)
		{
			var period = new ExtendedPeriod(new Period(startTime, stopTime));
			period.TimePeriod = timeSpan;
			period.IsAdditionalHour = isAdditionalHour;

			// Each call creates a new ExtendedPeriod, so the lookup relies on the map's comparer,
			// not on reference equality.
			if(_reportSections.ContainsKey(period))
			{
				return _reportSections[period];
			}

			var reportSection = new ReportSection();
			_reportSections.Add(period, reportSection);

			return reportSection;
		}
		#endregion

		#region Report I/O
		/// <summary>
		/// Adds a new document section and configures it from the printer settings: page size from
		/// the paper kind, top-left alignment, margins, orientation and page numbering.
		/// </summary>
		private ISection CreateSection(Report report)
		{
			var pageHeader = report.AddSection();
			pageHeader.PageSize = DefaultPageSize;
			pageHeader.PageAlignment.Horizontal = Alignment.Left;
			pageHeader.PageAlignment.Vertical = Alignment.Top;
			// Each margin setting is divided by 2.54 and multiplied by 100 before use. A setting
			// of 2.54 becomes 100, and 1.5 becomes about 59.06.
			pageHeader.PageMargins = new Infragistics.Documents.Reports.Report.Margins((float)(_setting.LeftMargin / 2.54 * 100),
				(float)(_setting.RightMargin / 2.54 * 100),
				(float)(_setting.TopMargin / 2.54 * 100),
				(float)(_setting.BottomMargin / 2.54 * 100));

			// TableLandScape is read again for every section created here, so all sections follow
			// its current value.
			pageHeader.PageOrientation = _setting.TableLandScape ? PageOrientation.Landscape : PageOrientation.Portrait;

			// Page numbering is set up after the margins because its vertical offset is derived
			// from the top margin just assigned.
			AddPageNumberToSection(pageHeader);

			return pageHeader;
		}

		/// <summary>
		/// Stacks header lines top-down at x = 0, advancing yPosition by one font size per line.
		/// The order is template name, device list, one line per period or three per batch, then
		/// the two optional comment lines. The print date is placed separately at the top right and
		/// an optional logo at the right edge. The header height is the taller of the text and the
		/// logo, plus two spare lines.
		/// </summary>
		private void AddHeaderToSection(ISection section, IEnumerable<PeriodWithOptionalBatch> periodWithOptionalBatches)
		{
			if (section == null)
			{
				return;
			}

			// The font size 8.15 also serves as the line height for every vertical step below.
			var headerFont = new Font(_visualizationTemplate.CustomFont.Name, 8.15f);
			var style = new Style(headerFont, Brushes.Black);

			// build header
			var headerArea = section.AddHeader();
			var yPosition = 0f;
			
			// When the template name is empty this line is skipped and the device line moves up to
			// y = 0.
			if (!string.IsNullOrEmpty(_visualizationTemplate.Name))
			{
				string template = Resources.Export.Resources.Str_Template + ": " + _visualizationTemplate.Name;
				var templateText = headerArea.AddText(0, yPosition);
				templateText.Style = style;
				templateText.Alignment = TextAlignment.Left;
				templateText.AddContent(template);
				yPosition += headerFont.Size;
			}

			StringBuilder devices = new StringBuilder();
			// Names are joined with a comma and a space, so entries named A and B give A, B. A
			// null name from GetName appends nothing but still gets its separator.
			for (var i = 0; i < _visualizationTemplate.TemplateData.Count; i++)
			{
				var templateData = _visualizationTemplate.TemplateData[i];
				devices.Append(GetName(templateData));
				if (i + 1 < _visualizationTemplate.TemplateData.Count)
				{
					devices.Append(", ");
				}
			}

			// When every name is empty, no device line is printed. Otherwise the plural label is
			// chosen by the entry count, not by how many names are non-empty.
			if (!string.IsNullOrEmpty(devices.ToString()))
			{
				bool multipleDevices = _visualizationTemplate.TemplateData.Count > 1;

				string deviceNamesKey = multipleDevices ? Resources.Visualization.Resources.Str_Export_Header_DeviceNames : Resources.Visualization.Resources.Str_Export_Header_DeviceName;
				var deviceNames = string.Format(CultureInfo.InvariantCulture, "{0}: {1}", deviceNamesKey, devices);
				var deviceNameText = headerArea.AddText(0, yPosition);
				deviceNameText.Style = style;
				deviceNameText.Alignment = TextAlignment.Left;
				deviceNameText.AddContent(deviceNames);

				yPosition += headerFont.Size;
			}
			
			bool addLinebreak = false;
			foreach (PeriodWithOptionalBatch period in periodWithOptionalBatches)
			{
				if (period.Batch != null)
				{
					if (addLinebreak)
					{
						yPosition += headerFont.Size;
					}

					yPosition = AddBatchHeader(headerArea, yPosition, period.Batch, headerFont, style);
					addLinebreak = true;
					continue;
				}

				string periodText;

				// The all-data range prints a fixed text instead of start and stop times.
				if (period.Period.Range == PeriodRange.RangeAllDataAvailable)
				{
					periodText = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_RangeAllDataAvailable;
				}
				else
				{
					// Start and stop use the same full date-time format and are inserted into the
					// resource pattern as arguments 0 and 1.
					var timeSpan = string.Format(CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_XtoYWithoutLinebreak,
						DateTimeFormatter.DateTimeFullString(period.Period.StartTime),
						DateTimeFormatter.DateTimeFullString(period.Period.StopTime));
					periodText = string.Format(CultureInfo.InvariantCulture, "{0}: {1}", Jalvirio.Fdm.Common.Resources.PrintService.Resources.Str_TimeSpan, timeSpan);
				}

				var periodTextBlock = headerArea.AddText(0, yPosition);
				periodTextBlock.Style = style;
				periodTextBlock.Alignment = TextAlignment.Left;
				yPosition += headerFont.Size;
				periodTextBlock.AddContent(periodText);
			}
			
			// The comment lines are preceded by exactly one blank line: before the first comment
			// when it exists, otherwise before the second.
			bool addSecondLineBreak = false;
			if (!string.IsNullOrEmpty(_setting.FirstLineComment))
			{
				yPosition += headerFont.Size;
				var firstLineText = headerArea.AddText(0, yPosition);
				firstLineText.Alignment = new TextAlignment(Alignment.Left, Alignment.Top);
				firstLineText.Style = style;
				firstLineText.AddContent(_setting.FirstLineComment);
				yPosition += headerFont.Size;
				addSecondLineBreak = true;
			}
			
			if (!string.IsNullOrEmpty(_setting.SecondLineComment))
			{
				if (!addSecondLineBreak)
				{
					yPosition += headerFont.Size;
				}
				var secondLineText = headerArea.AddText(0, yPosition);
				secondLineText.Alignment = new TextAlignment(Alignment.Left, Alignment.Top);
				secondLineText.Style = style;
				secondLineText.AddContent(_setting.SecondLineComment);
				yPosition += style.Font.Size;
			}

			// date string on the right top corner
			var dateTextBlock = headerArea.AddText(0, 0);
			dateTextBlock.Alignment = new TextAlignment(Alignment.Right, Alignment.Top);
			dateTextBlock.Style = style;
			dateTextBlock.AddContent(DateTimeFormatter.DateTimeFullString(_currentDate));

			// logo branding
			var logoYPosition = headerFont.Size;

			// The logo is anchored to the right edge of the printable width, at y equal to two
			// font sizes (16.3). logoYPosition starts at one font size and grows by the logo's
			// height, so a logo 40 units high makes it 48.15.
			if (_visualizationTemplate.PrintCustomLogo)
			{
				float sectionAvailableWidth = section.PageSize.Width - section.PageMargins.Right - section.PageMargins.Left;
				var logo = _visualizationTemplate.CustomLogo;
				var imageGraphics = new Image(logo);

				var image = headerArea.AddImage(imageGraphics, sectionAvailableWidth - logo.Width, logoYPosition + style.Font.Size);
				image.Height = new FixedHeight(logo.Height);
				image.Width = new FixedWidth(logo.Width);
				logoYPosition += logo.Height;
			}
			
			// Example: three text lines give yPosition 24.45. Without a logo, logoYPosition is
			// 8.15, so the height is 24.45 + 16.3 = 40.75.
			var headerHeight = Math.Max(yPosition, logoYPosition);
			// plus two times the font height for distance below the header
			headerHeight += headerFont.Size * 2;
			headerArea.Height = headerHeight;
		}

		/// <summary>
		/// Writes three lines for a batch, its name line, start and stop, beginning at
		/// initialPosition. It returns the position just below them, which is initialPosition plus
		/// three font sizes.
		/// </summary>
		private float AddBatchHeader(ISectionHeader header, float initialPosition, IBatch batch, Font headerFont, Style headerStyle)
		{
			float yPosition = initialPosition;
			// The resource pattern receives description, name and batch number as arguments 0, 1
			// and 2.
			string batchNameData = string.Format(
				CultureInfo.InvariantCulture,
				Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_BatchHeaderFormatStringShort,
				batch.Description,
				batch.Name,
				batch.BatchNumber);

			IText batchNameTextBlock = header.AddText(0, yPosition);
			batchNameTextBlock.Style = headerStyle;
			batchNameTextBlock.Alignment = TextAlignment.Left;
			yPosition += headerFont.Size;
			batchNameTextBlock.AddContent(batchNameData);

			var startDetails = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_StartTime + ": " + DateTimeFormatter.DateTimeFullString(batch.StartTime);
			// The user part is appended only when a start user id exists; the stop line below
			// follows the same rule with the stop user.
			if (!string.IsNullOrEmpty(batch.StartUserId))
			{
				startDetails = startDetails + ", " + Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_StartedBy + " ";
				startDetails = startDetails + MeasurementFormatter.GetBatchUser(batch.StartUserId, batch.StartUserName);
			}

			IText startDetailsTextBlock = header.AddText(0, yPosition);
			startDetailsTextBlock.Style = headerStyle;
			startDetailsTextBlock.Alignment = TextAlignment.Left;
			yPosition += headerFont.Size;
			startDetailsTextBlock.AddContent(startDetails);

			var stopDetails = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_StopTime + ": " + DateTimeFormatter.DateTimeFullString(batch.StopTime);
			if (!string.IsNullOrEmpty(batch.StopUserId))
			{
				stopDetails = stopDetails + ", " + Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_StoppedBy + " ";
				stopDetails = stopDetails + MeasurementFormatter.GetBatchUser(batch.StopUserId, batch.StopUserName);
			}

			IText stopDetailsTextBlock = header.AddText(0, yPosition);
			stopDetailsTextBlock.Style = headerStyle;
			stopDetailsTextBlock.Alignment = TextAlignment.Left;
			yPosition += headerFont.Size;
			stopDetailsTextBlock.AddContent(stopDetails);

			return yPosition;
		}

		/// <summary>
		/// Maps the printer's default paper kind onto the two sizes used here. Any listed A4
		/// variant gives A4 and any listed Letter variant gives Letter. Every other kind, and
		/// missing settings, fall back to A4.
		/// </summary>
		private PageSize DefaultPageSize
		{
			get
			{
				if (_setting == null ||
					_setting.Settings == null ||
					_setting.Settings.DefaultPageSettings == null)
				{
					return PageSizes.A4;
				}

				// Reading the paper size throws InvalidPrinterException when the configured
				// printer is not valid; that exception is logged and A4 is used.
				try
				{
					PaperKind kind = _setting.Settings.DefaultPageSettings.PaperSize.Kind;

					switch (kind)
					{
						case PaperKind.A4:
						case PaperKind.A4Small:
						case PaperKind.A4Extra:
						case PaperKind.A4Transverse:
						case PaperKind.A4Plus:
						case PaperKind.A4Rotated:
							return PageSizes.A4;

						case PaperKind.Letter:
						case PaperKind.LetterExtra:
						case PaperKind.LetterTransverse:
						case PaperKind.LetterExtraTransverse:
						case PaperKind.LetterPlus:
						case PaperKind.LetterRotated:
							return PageSizes.Letter;
					}
				}
				catch (InvalidPrinterException ex)
				{
					_logger.Error(ex);
				}

				return PageSizes.A4;
			}
		}

		/// <summary>
		/// Puts a centered page number at the top of every page, first page included, using Arabic
		/// digits and the template font.
		/// </summary>
		private void AddPageNumberToSection(ISection section)
		{
			section.PageNumbering.Template = Jalvirio.Fdm.Common.Resources.PrintService.Resources.PrintService_PageXofY;
			section.PageNumbering.SkipFirst = false;
			var alignment = new PageNumberAlignment(Alignment.Center, Alignment.Top);
			section.PageNumbering.Alignment = alignment;
			section.PageNumbering.Format = PageNumberFormat.Arabic;
			
			var currentFont = new Font(_visualizationTemplate.CustomFont.Name, 8.15f);
			section.PageNumbering.Style = new Style(currentFont, Brushes.Black);
			var margins = section.PageMargins;
			// The offset is the top margin minus 12, clamped at zero: a top margin of 100 gives
			// 88, and a margin of 8 gives 0.
			var pageNumberOffset = margins.Top - 12;
			section.PageNumbering.OffsetY = Math.Max(pageNumberOffset, 0);
		}
		#endregion


		#region Channel Report Creation
		/// <summary>
		/// For each analog report, picks the section for its period and appends a bold tag row
		/// followed by the statistics the template entry asks for. Rows go into the math or the
		/// analog list depending on the channel's value type.
		/// </summary>
		private void CreateAnalogChannelReportSections(IEnumerable<IAnalogChannelReport> analogChannelReports, ITemplateChannelData templateChannelData)
		{
			foreach (IAnalogChannelReport analogChannelReport in analogChannelReports)
			{
				ReportSection reportSection = GetReportSection(analogChannelReport.StartTime, analogChannelReport.StopTime, analogChannelReport.TimePeriod, analogChannelReport.IsAdditionalHour);
				IAnalogChannel analogChannel = (IAnalogChannel)templateChannelData.Channel;
				bool isMathChannel = IsMathChannel(analogChannel);

				// An empty row goes before the tag only when the target list already has rows. The
				// first channel in a section thus starts without a gap, and each later channel
				// becomes its own group in AddChannelsBlock.
				if (isMathChannel && reportSection.MathChannelRows != null && reportSection.MathChannelRows.Count > 0)
				{
					AddAnalogReportRow(reportSection, new ReportRow { Caption = string.Empty, Value = string.Empty }, isMathChannel: true);
				}
				else if (!isMathChannel && reportSection.AnalogChannelRows != null && reportSection.AnalogChannelRows.Count > 0)
				{
					AddAnalogReportRow(reportSection, new ReportRow { Caption = string.Empty, Value = string.Empty }, isMathChannel: false);
				}

				var tagReportRow = new ReportRow { Caption = analogChannel.Tag, PrintCaptionBold = true };
				AddAnalogReportRow(reportSection, tagReportRow, isMathChannel);

				if (templateChannelData.IsMin)
				{
					// Value, unit and timestamp are combined as value unit (time), so a value of
					// 12.5 with unit bar gives 12.5 bar followed by the time in parentheses. A
					// null unit leaves two spaces.
					var valueText = MeasurementFormatter.ConvertFloat(analogChannelReport.Min, analogChannel.Precision);
					var timeText = DateTimeFormatter.DateTimeFullString(analogChannelReport.MinTimestamp);
					var reportRowValue = string.Format(CultureInfo.InvariantCulture, "{0} {1} ({2})", valueText, analogChannel.MeasurementUnit ?? string.Empty, timeText);
					// For any state other than Good or GoodEditedByOperator, the whole text is
					// replaced by the translated state, so no number is printed.
					if (analogChannelReport.ValueState != StateType.Good && analogChannelReport.ValueState != StateType.GoodEditedByOperator)
					{
						reportRowValue = TranslationHelper.GetState(analogChannelReport.ValueState);
					}
					var reportRow = new ReportRow { Caption = Resources.SharedUserInterface.Resources.Str_Min + ": ", Value = reportRowValue };
					AddAnalogReportRow(reportSection, reportRow, isMathChannel);
				}

				if (templateChannelData.IsMax)
				{
					var valueText = MeasurementFormatter.ConvertFloat(analogChannelReport.Max, analogChannel.Precision);
					var timeText = DateTimeFormatter.DateTimeFullString(analogChannelReport.MaxTimestamp);
					var reportRowValue = string.Format(CultureInfo.InvariantCulture, "{0} {1} ({2})", valueText, analogChannel.MeasurementUnit ?? string.Empty, timeText);
					if (analogChannelReport.ValueState != StateType.Good && analogChannelReport.ValueState != StateType.GoodEditedByOperator)
					{
						reportRowValue = TranslationHelper.GetState(analogChannelReport.ValueState);
					}
					var reportRow = new ReportRow { Caption = Resources.SharedUserInterface.Resources.Str_Max + ": ", Value = reportRowValue };
					AddAnalogReportRow(reportSection, reportRow, isMathChannel);
				}

				if (templateChannelData.IsAverage)
				{
					var valueText = MeasurementFormatter.ConvertFloat(analogChannelReport.Average, analogChannel.Precision);
					var reportRowValue = string.Format(CultureInfo.InvariantCulture, "{0} {1}", valueText, analogChannel.MeasurementUnit ?? string.Empty);
					if (analogChannelReport.ValueState != StateType.Good && analogChannelReport.ValueState != StateType.GoodEditedByOperator)
					{
						reportRowValue = TranslationHelper.GetState(analogChannelReport.ValueState);
					}
					var reportRow = new ReportRow { Caption = Resources.SharedUserInterface.Resources.Str_Average + ": ", Value = reportRowValue };
					AddAnalogReportRow(reportSection, reportRow, isMathChannel);
				}

				if (templateChannelData.IsCounter)
				{
					// Counter rows take their unit from the counter-unit helper rather than from
					// the measurement unit, and their state from CounterState rather than
					// ValueState.
					string counterUnit = MeasurementFormatter.GetCounterMeasurementUnit(analogChannel);
					var valueText = MeasurementFormatter.ConvertDouble(analogChannelReport.Counter, analogChannel.Precision);
					var reportRowValue = string.Format(CultureInfo.InvariantCulture, "{0} {1}", valueText, counterUnit ?? string.Empty);
					if (analogChannelReport.CounterState != StateType.Good && analogChannelReport.CounterState != StateType.GoodEditedByOperator)
					{
						reportRowValue = TranslationHelper.GetState(analogChannelReport.CounterState);
					}
					var reportRow = new ReportRow { Caption = Resources.SharedUserInterface.Resources.Str_Counter + ": ", Value = reportRowValue };
					AddAnalogReportRow(reportSection, reportRow, isMathChannel);
				}

				if (templateChannelData.IsTotalCounter)
				{
					string counterUnit = MeasurementFormatter.GetCounterMeasurementUnit(analogChannel);
					var valueText = MeasurementFormatter.ConvertDouble(analogChannelReport.TotalCounter, analogChannel.Precision);
					var reportRowValue = string.Format(CultureInfo.InvariantCulture, "{0} {1}", valueText, counterUnit ?? string.Empty);
					if (analogChannelReport.CounterState != StateType.Good && analogChannelReport.CounterState != StateType.GoodEditedByOperator)
					{
						reportRowValue = TranslationHelper.GetState(analogChannelReport.CounterState);
					}
					var reportRow = new ReportRow { Caption = Resources.Visualization.Resources.Str_TotalCounter + ": ", Value = reportRowValue };
					AddAnalogReportRow(reportSection, reportRow, isMathChannel);
				}
			}
		}

		/// <summary>
		/// Uses the same layout as the analog case, but for digital reports only counter and total
		/// counter rows exist; pulse and delta types go to the math list.
		/// </summary>
		private void CreateDigitalChannelReportSections(IEnumerable<IDigitalChannelReport> digitalChannelReports, ITemplateChannelData templateChannelData)
		{
			foreach (IDigitalChannelReport digitalChannelReport in digitalChannelReports)
			{
				ReportSection reportSection = GetReportSection(digitalChannelReport.StartTime, digitalChannelReport.StopTime, digitalChannelReport.TimePeriod, digitalChannelReport.IsAdditionalHour);
				IDigitalChannel digitalChannel = (IDigitalChannel)templateChannelData.Channel;
				bool isMathChannel = IsMathChannel(digitalChannel);

				if (isMathChannel && reportSection.MathChannelRows != null && reportSection.MathChannelRows.Count > 0)
				{
					AddDigitalReportRow(reportSection, new ReportRow { Caption = string.Empty, Value = string.Empty }, isMathChannel: true);
				}
				else if (!isMathChannel && reportSection.DigitalChannelRows != null && reportSection.DigitalChannelRows.Count > 0)
				{
					AddDigitalReportRow(reportSection, new ReportRow { Caption = string.Empty, Value = string.Empty }, isMathChannel: false);
				}

				var tagReportRow = new ReportRow { Caption = digitalChannel.Tag, PrintCaptionBold = true };
				AddDigitalReportRow(reportSection, tagReportRow, isMathChannel);

				if (templateChannelData.IsCounter)
				{
					string valueText;
					// Operational-hour counters are shown as hours and minutes with no unit. Other
					// modes use the report's own precision, not the channel's, and append the
					// channel's counter unit.
					if (digitalChannelReport.CounterMode == CounterType.OperationalHours)
					{
						valueText = DateTimeFormatter.OperationalHoursString(digitalChannelReport.Counter, TimeFormatTypes.HoursMinutes);
					}
					else
					{
						valueText = MeasurementFormatter.GetDigitalChannelReportCounterValue(digitalChannelReport, digitalChannelReport.Counter, digitalChannelReport.Precision);
						string measurementUnit = MeasurementFormatter.GetCounterMeasurementUnit(digitalChannel);
						valueText = valueText + " " + measurementUnit;
					}
					if (digitalChannelReport.CounterState != StateType.Good && digitalChannelReport.CounterState != StateType.GoodEditedByOperator)
					{
						valueText = TranslationHelper.GetState(digitalChannelReport.CounterState);
					}

					var reportRow = new ReportRow { Caption = Resources.SharedUserInterface.Resources.Str_Counter + ": ", Value = valueText };
					AddDigitalReportRow(reportSection, reportRow, isMathChannel);
				}

				if (templateChannelData.IsTotalCounter)
				{
					string valueText;
					if (digitalChannelReport.CounterMode == CounterType.OperationalHours)
					{
						valueText = DateTimeFormatter.OperationalHoursString(digitalChannelReport.TotalCounter, TimeFormatTypes.HoursMinutes);
					}
					else
					{
						valueText = MeasurementFormatter.GetDigitalChannelReportCounterValue(digitalChannelReport, digitalChannelReport.TotalCounter, digitalChannelReport.Precision);
						string measurementUnit = MeasurementFormatter.GetCounterMeasurementUnit(digitalChannel);
						valueText = valueText + " " + measurementUnit;
					}
					if (digitalChannelReport.CounterState != StateType.Good && digitalChannelReport.CounterState != StateType.GoodEditedByOperator)
					{
						valueText = TranslationHelper.GetState(digitalChannelReport.CounterState);
					}

					var reportRow = new ReportRow { Caption = Resources.Visualization.Resources.Str_TotalCounter + ": ", Value = valueText };
					AddDigitalReportRow(reportSection, reportRow, isMathChannel);
				}
			}
		}

		/// <summary>
		/// For each alarm report, looks up an enabled limit of the configuration with the same
		/// database id; reports whose limit is disabled or absent are dropped. Each kept report
		/// adds a bold limit description, a failure count with no decimals and a failure duration
		/// in hours and minutes.
		/// </summary>
		private void CreateAlarmReportSections(IConfiguration configuration, IEnumerable<IAlarmReport> alarmReports)
		{
			foreach (IAlarmReport alarmReport in alarmReports)
			{
				ILimit limit = null;
				foreach (ILimit configurationLimit in configuration.Limits)
				{
					if (!configurationLimit.IsLimitEnabled || alarmReport.Limit.DatabaseId != configurationLimit.DatabaseId)
					{
						continue;
					}

					limit = configurationLimit;
					break;
				}

				if (limit == null)
				{
					continue;
				}

				ReportSection reportSection = GetReportSection(alarmReport.StartTime, alarmReport.StopTime, alarmReport.TimePeriod, alarmReport.IsAdditionalHour);

				// Uses the same separator rule as the channel rows: an empty row is added only
				// once the alarm list already holds a previous limit.
				if (reportSection.AlarmReportRows != null && reportSection.AlarmReportRows.Count > 0)
				{
					reportSection.AddAlarmReportRow(new ReportRow { Caption = string.Empty, Value = string.Empty });
				}

				ReportRow rowHeader = new ReportRow { 
					Caption = limit.Description ?? string.Empty,
					PrintCaptionBold = true,
					Value = string.Empty
				};
				reportSection.AddAlarmReportRow(rowHeader);
				
				ReportRow rowFailureCount = new ReportRow{ 
					Caption = Resources.BusinessEntities.Resources.Str_Quantity + ":", Value = MeasurementFormatter.ConvertDouble(alarmReport.FailureCount, 0) 
				};
				reportSection.AddAlarmReportRow(rowFailureCount);

				ReportRow rowFailureDuration = new ReportRow
				{
					Caption = Resources.BusinessEntities.Resources.Str_Duration + ":", 
					Value = DateTimeFormatter.OperationalHoursString((double)alarmReport.FailureDuration, Interfaces.Enums.TimeFormatTypes.HoursMinutes) 
				};
				reportSection.AddAlarmReportRow(rowFailureDuration);
			}
		}

		/// <summary>
		/// Adds, per report, a bold tag row, an empty row before it when the list is non-empty, and
		/// one seepage amount row with one decimal.
		/// </summary>
		private void CreateExternalWaterReportSections(IEnumerable<IExternalWaterReport> externalWaterReports)
		{
			foreach (IExternalWaterReport externalWaterReport in externalWaterReports)
			{
				ReportSection reportSection = GetReportSection(externalWaterReport.StartTime, externalWaterReport.StopTime, externalWaterReport.TimePeriod, externalWaterReport.IsAdditionalHour);

				if (reportSection.ExternalWaterReportRows != null && reportSection.ExternalWaterReportRows.Count > 0)
				{
					reportSection.AddExternalWaterReportRow(new ReportRow { Caption = string.Empty, Value = string.Empty });
				}

				var rowHeader = new ReportRow { Caption = externalWaterReport.Channel.Tag, PrintCaptionBold = true, Value = string.Empty };
				reportSection.AddExternalWaterReportRow(rowHeader);

				string measurementUnit = string.Empty;
				// An analog channel uses its integration dimension when it integrates, and its
				// measurement unit otherwise. A channel that is also digital ends up with the
				// digital unit, and any other channel prints no unit.
				IAnalogChannel analogChannel = externalWaterReport.Channel as IAnalogChannel;
				if (analogChannel != null)
				{
					measurementUnit = analogChannel.IsIntegration ? analogChannel.IntegrationDimension : analogChannel.MeasurementUnit;
				}
				IDigitalChannel digitalChannel = externalWaterReport.Channel as IDigitalChannel;
				if (digitalChannel != null)
				{
					measurementUnit = digitalChannel.MeasurementUnit;
				}

				ReportRow rowAmount = new ReportRow
				{
					Caption = Resources.BusinessEntities.Resources.Str_Seepage + ":",
					Value = MeasurementFormatter.ConvertDouble(externalWaterReport.Amount, 1) + " " + measurementUnit
				};
				reportSection.AddExternalWaterReportRow(rowAmount);
			}
		}

		/// <summary>
		/// Adds, per report, a bold tag row and minimum and maximum rows, each showing one decimal,
		/// a unit and the timestamp of the extreme.
		/// </summary>
		private void CreateWasteWaterReportSections(IEnumerable<IWasteWaterReport> wasteWaterReports)
		{
			foreach (IWasteWaterReport wasteWaterReport in wasteWaterReports)
			{
				ReportSection reportSection = GetReportSection(wasteWaterReport.StartTime, wasteWaterReport.StopTime, wasteWaterReport.TimePeriod, wasteWaterReport.IsAdditionalHour);

				if (reportSection.WasteWaterReportRows != null && reportSection.WasteWaterReportRows.Count > 0)
				{
					reportSection.AddWasteWaterReportRow(new ReportRow { Caption = string.Empty, Value = string.Empty });
				}

				var rowHeader = new ReportRow { Caption = wasteWaterReport.Channel.Tag, PrintCaptionBold = true, Value = string.Empty };
				reportSection.AddWasteWaterReportRow(rowHeader);

				// Only analog channels contribute a unit, always their integration dimension;
				// otherwise the number is followed by an empty unit.
				string measurementUnit = string.Empty;
				IAnalogChannel analogChannel = wasteWaterReport.Channel as IAnalogChannel;
				if (analogChannel != null)
				{
					measurementUnit = analogChannel.IntegrationDimension;
				}
				
				string minValue = string.Format(CultureInfo.InvariantCulture, "{0} {1} ({2})",
					MeasurementFormatter.ConvertDouble(wasteWaterReport.Min, 1), measurementUnit, DateTimeFormatter.DateTimeFullString(wasteWaterReport.MinTimestamp));
				var rowMin = new ReportRow
				{
					Caption = Resources.BusinessEntities.Resources.Str_QuantityMinValue + ":", 
					Value = minValue
				};
				reportSection.AddWasteWaterReportRow(rowMin);

				string maxValue = string.Format(CultureInfo.InvariantCulture, "{0} {1} ({2})",
					MeasurementFormatter.ConvertDouble(wasteWaterReport.Max, 1), measurementUnit, DateTimeFormatter.DateTimeFullString(wasteWaterReport.MaxTimestamp));
				var rowMax = new ReportRow
				{
					Caption = Resources.BusinessEntities.Resources.Str_QuantityMaxValue + ":",
					Value = maxValue
				};
				reportSection.AddWasteWaterReportRow(rowMax);
			}
		}
		#endregion

		#region Database
		/// <summary>
		/// Reads analog channel reports. A missing service or measurement layer, or a result whose
		/// checksum check fails, yields an empty list, so no sections are created from this query.
		/// </summary>
		private IEnumerable<IAnalogChannelReport> GetAnalogChannelReports(long configurationDatabaseId, IChannel channel, IPeriod period, AnalysisType analysisType)
		{
			if (_databaseService == null || _databaseService.MeasurementDatabaseLayer == null)
			{
				return new List<IAnalogChannelReport>();
			}

			DatabaseResultList<IAnalogChannelReport> result = _databaseService.MeasurementDatabaseLayer.GetAnalogChannelReports(channel, configurationDatabaseId, period, analysisType);
			if (result.IsChecksumValid == false)
			{
				return new List<IAnalogChannelReport>();
			}

			return result.Results;
		}

		/// <summary>
		/// Applies the same empty-list fallbacks as the analog query.
		/// </summary>
		private IEnumerable<IDigitalChannelReport> GetDigitalChannelReports(long configurationDatabaseId, IChannel channel, IPeriod period, AnalysisType analysisType)
		{
			if (_databaseService == null || _databaseService.MeasurementDatabaseLayer == null)
			{
				return new List<IDigitalChannelReport>();
			}

			DatabaseResultList<IDigitalChannelReport> result = _databaseService.MeasurementDatabaseLayer.GetDigitalChannelReports(channel, configurationDatabaseId, period, analysisType);
			if (result.IsChecksumValid == false)
			{
				return new List<IDigitalChannelReport>();
			}

			return result.Results;
		}

		/// <summary>
		/// Alarm reports are queried per configuration rather than per channel, with the same
		/// empty-list fallbacks.
		/// </summary>
		private IEnumerable<IAlarmReport> GetAlarmReports(IConfiguration configuration, IPeriod period, AnalysisType analysisType)
		{
			if (_databaseService == null || _databaseService.MeasurementDatabaseLayer == null)
			{
				return new List<IAlarmReport>();
			}

			DatabaseResultList<IAlarmReport> result = _databaseService.MeasurementDatabaseLayer.GetAlarmReports(configuration, period, analysisType);
			if (result.IsChecksumValid == false)
			{
				return new List<IAlarmReport>();
			}

			return result.Results;
		}

		/// <summary>
		/// External water reports are queried per channel without a configuration id; the fallbacks
		/// are unchanged.
		/// </summary>
		private IEnumerable<IExternalWaterReport> GetExternalWaterReports(IChannel channel, IPeriod period, AnalysisType analysisType)
		{
			if (_databaseService == null || _databaseService.MeasurementDatabaseLayer == null)
			{
				return new List<IExternalWaterReport>();
			}

			DatabaseResultList<IExternalWaterReport> result = _databaseService.MeasurementDatabaseLayer.GetExternalWaterReports(channel, period, analysisType);
			if (result.IsChecksumValid == false)
			{
				return new List<IExternalWaterReport>();
			}

			return result.Results;
		}

		/// <summary>
		/// Waste water reports are queried like external water reports, with the same fallbacks.
		/// </summary>
		private IEnumerable<IWasteWaterReport> GetWasteWaterReports(IChannel channel, IPeriod period, AnalysisType analysisType)
		{
			if (_databaseService == null || _databaseService.MeasurementDatabaseLayer == null)
			{
				return new List<IWasteWaterReport>();
			}

			DatabaseResultList<IWasteWaterReport> result = _databaseService.MeasurementDatabaseLayer.GetWasteWaterReports(channel, period, analysisType);
			if (result.IsChecksumValid == false)
			{
				return new List<IWasteWaterReport>();
			}

			return result.Results;
		}

		/// <summary>
		/// Strips the batches, keeping one period per slot in slot order.
		/// </summary>
		private IList<IPeriod> GetAllPeriods(IEnumerable<PeriodWithOptionalBatch> periodWithOptionalBatches)
		{
			var periods = new List<IPeriod>();
			foreach (var p in periodWithOptionalBatches)
			{
				periods.Add(p.Period);
			}

			return periods;
		}

		/// <summary>
		/// Starts from the template entry's stored name and replaces it with the topology's device
		/// node name when the database layer is available, the configuration is found and a node
		/// exists for it. A DatabaseException keeps whatever name was set so far.
		/// </summary>
		private string GetName(ITemplateData templateData)
		{
			string visualizationName = templateData.Name;
			try
			{
				if (_databaseService.IsDatabaseLayerAvailable)
				{
					DatabaseResult<IConfiguration> configuration = _databaseService.StructuralDatabaseLayer.GetConfiguration(templateData.ConfigurationDatabaseId);
					if (configuration != null && configuration.Result != null)
					{
						IPlantNode deviceNode = _topologyService.GetConfigurationNode(configuration.Result);
						if (deviceNode != null)
						{
							visualizationName = _topologyService.GetDeviceNodeName(deviceNode);
						}
					}
				}
			}
			catch (DatabaseException)
			{
			}

			return visualizationName;
		}
		#endregion
		#endregion Methods

		#region Private classes
		/// <summary>
		/// Collects the rows of one report period in six category lists. Each list stays null until
		/// its first row, and GenerateReportLayout tests for null to decide whether to print a
		/// separator before that category.
		/// </summary>
		private class ReportSection
		{
			public IList<ReportRow> AnalogChannelRows { get; private set; }
			public IList<ReportRow> DigitalChannelRows { get; private set; }
			public IList<ReportRow> MathChannelRows { get; private set; }
			public IList<ReportRow> AlarmReportRows { get; private set; }
			public IList<ReportRow> ExternalWaterReportRows { get; private set; }
			public IList<ReportRow> WasteWaterReportRows { get; private set; }

			public void AddAnalogChannelRow(ReportRow row)
			{
				if (AnalogChannelRows == null)
				{
					AnalogChannelRows = new List<ReportRow>();
				}

				AnalogChannelRows.Add(row);
			}

			public void AddDigitalChannelRow(ReportRow row)
			{
				if (DigitalChannelRows == null)
				{
					DigitalChannelRows = new List<ReportRow>();
				}

				DigitalChannelRows.Add(row);
			}

			public void AddMathChannelRow(ReportRow row)
			{
				if (MathChannelRows == null)
				{
					MathChannelRows = new List<ReportRow>();
				}

				MathChannelRows.Add(row);
			}

			public void AddAlarmReportRow(ReportRow row)
			{
				if (AlarmReportRows == null)
				{
					AlarmReportRows = new List<ReportRow>();
				}

				AlarmReportRows.Add(row);
			}

			public void AddExternalWaterReportRow(ReportRow row)
			{
				if (ExternalWaterReportRows == null)
				{
					ExternalWaterReportRows = new List<ReportRow>();
				}

				ExternalWaterReportRows.Add(row);
			}

			public void AddWasteWaterReportRow(ReportRow row)
			{
				if (WasteWaterReportRows == null)
				{
					WasteWaterReportRows = new List<ReportRow>();
				}

				WasteWaterReportRows.Add(row);
			}
		}

		/// <summary>
		/// Holds a caption and value pair. A null or empty caption marks a chunk boundary in
		/// AddChannelsBlock.
		/// </summary>
		private class ReportRow
		{
			public string Caption { get; set; }

			/// <summary>
			/// Indicates whether the caption text should be printed in bold.
			/// </summary>
			public bool PrintCaptionBold { get; set; }

			public string Value { get; set; }
		}
		
		/// <summary>
		/// Pairs the period used for queries with the batch it came from, if any. Batch stays null
		/// for plain periods, and the header uses this to choose between batch lines and a
		/// time-span line.
		/// </summary>
		private class PeriodWithOptionalBatch
		{
			public PeriodWithOptionalBatch(IPeriod period)
			{
				Period = period;
			}

			public PeriodWithOptionalBatch(IBatch batch)
			{
				Batch = batch;
				// The batch's start and stop times, together with their offsets, define the
				// period.
				Period = new Period(batch.StartTime, batch.StartTimeOffset, batch.StopTime, batch.StopTimeOffset);
			}

			public IPeriod Period { get; set;  }

			public IBatch Batch { get; set; }
		}
		#endregion Private classes
	}
}
