using System;
using System.Drawing.Printing;
using System.IO;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Shared.Logging;
using Jalvirio.Shared.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Security;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
	/// <summary>
	/// Concrete impl of IPrinterSettings. Encapsulates the windows PrinterSettings.
	/// </summary>
	public sealed class PrinterSettings : IPrinterSettings, ICloneable, IFastSerializer
	{
		/// <summary>
		/// Logger.
		/// </summary>
		[NonSerialized]
		private readonly EventLogger _logger = EventLogger.Instance;

		/// <summary>
		/// Default ctor. Needed for serialization.
		/// </summary>
		public PrinterSettings()
		{
			PrintChart = true;
			PrintValues = true;
			PrintEvents = true;
			NumberOfCopies = 1;
			PrintReports = true;
			PrintAuditTrail = false;
			PrintCompleteTimeRange = true;
			FirstLineComment = string.Empty;
			SecondLineComment = string.Empty;
			LeftMargin = 1.5;
			RightMargin = 1.5;
			TopMargin = 1.5;
			BottomMargin = 1.5;
			ChartLandScape = true;
			TableLandScape = false;
			SetSplitGraphicDefaultSettings();
		}

		/// <summary>
		/// Ctor initializing from column names and their values.
		/// </summary>
		/// <param name="objs"></param>
		public PrinterSettings(params object[] objs)
		{
			if (objs == null || objs.Length != 2
				|| !(objs[0] is string[])
				|| !(objs[1] is object[])
				|| ((string[])objs[0]).Length != ((object[])objs[1]).Length)
			{
				throw new ArgumentException("Can't initialize PrinterSettings! Invalid arguments");
			}

			for (int i = 0; i < ((string[])objs[0]).Length; i++)
			{
				string key = ((string[])objs[0])[i].ToLower();

				switch (key)
				{
					case "printerid":
						//ultragrid returns decimal as object not as int64!
						if (((object[])objs[1])[i] is decimal)
						{
							Id = Convert.ToInt64((decimal)((object[])objs[1])[i]);	
						}
						else
						{
							Id = (Int64)((object[])objs[1])[i];	
						}
						
						break;
				}
			}
		}

		/// <summary>
		/// Gets or sets the id of the printer settings.
		/// </summary>
		public Int64 Id
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the name of the printer settings.
		/// </summary>
		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the Settings structure of the windows PrinterSettings
		/// not as clean but working:
		/// http://msdn.microsoft.com/en-us/library/aa302335.aspx.
		/// </summary>
		public string SettingsString
		{
			get
			{
				if (Settings == null)
				{
					return string.Empty;
				}

				try
				{
					BinaryFormatter bf = new BinaryFormatter();
					using (MemoryStream ms = new MemoryStream())
					{
						bf.Serialize(ms, Settings);
						return Convert.ToBase64String(ms.GetBuffer());
					}
				}
				catch (SerializationException se)
				{
					_logger.Fatal(se, "PrinterSettings::get_SettingsString");
				}
				catch (SecurityException se)
				{
					_logger.Fatal(se, "PrinterSettings::get_SettingsString");
				}

				return string.Empty;
			}

			set
			{
				if(string.IsNullOrEmpty(value))
				{
					return;
				}

				try
				{
					BinaryFormatter bf = new BinaryFormatter();
					bf.Binder = new PrintingTypesBinder();
					byte[] bytes = Convert.FromBase64String(value);
					using (MemoryStream ms = new MemoryStream(bytes))
					{
						Settings = (System.Drawing.Printing.PrinterSettings)bf.Deserialize(ms);
					}
				}
				catch (SerializationException se)
				{
					_logger.Fatal(se, "PrinterSettings::set_SettingsString");
				}
				catch (SecurityException se)
				{
					_logger.Fatal(se, "PrinterSettings::set_SettingsString");
				}
				catch (FormatException fe)
				{
					_logger.Fatal(fe, "PrinterSettings::set_SettingsString");
				}
			}
		}

		/// <summary>
		/// Determines if the chart data should be displayed in a file or page preview.
		/// </summary>
		public bool PrintChart
		{
			get;
			set;
		}

		/// <summary>
		/// Determines if the analog data corresponding to a chart should
		/// be displayed in a file or page preview.
		/// </summary>
		public bool PrintValues
		{
			get;
			set;
		}

		/// <summary>
		/// Determines if the event data corresponding to a chart should
		/// be displayed in a file or page preview.
		/// </summary>
		public bool PrintEvents
		{
			get;
			set;
		}

		/// <summary>
		/// Determines if the reports corresponding to a chart should
		/// be displayed in a file or page preview.
		/// </summary>
		public bool PrintReports
		{
			get;
			set;
		}

		/// <summary>
		/// Determines if the program logbook corresponding to a chart should
		/// be printed.
		/// </summary>
		public bool PrintProgramLogbook
		{
			get;
			set;
		}

		/// <summary>
		/// Determines if the audit trail corresponding to a chart should
		/// be printed.
		/// </summary>
		public bool PrintAuditTrail
		{
			get;
			set;
		}

		/// <summary>
		/// true if complete time range should be printed.
		/// </summary>
		public bool PrintCompleteTimeRange
		{
			get;
			set;
		}

		/// <summary>
		/// Number of print copies (1 .. x).
		/// </summary>
		public int NumberOfCopies
		{
			get;
			set;
		}

		/// <summary>
		/// First comment line (e.g. printed in report header).
		/// </summary>
		public string FirstLineComment
		{
			get;
			set;
		}

		/// <summary>
		/// Second comment line (e.g. printed in report header).
		/// </summary>
		public string SecondLineComment
		{
			get;
			set;
		}

		/// <summary>
		/// Left margin for printing (in inches).
		/// </summary>
		public double LeftMargin
		{
			get;
			set;
		}

		/// <summary>
		/// Right margin for printing (in inches).
		/// </summary>
		public double RightMargin
		{
			get;
			set;
		}

		/// <summary>
		/// Top margin for printing (in inches).
		/// </summary>
		public double TopMargin
		{
			get;
			set;
		}

		/// <summary>
		/// Bottom margin for printing (in inches).
		/// </summary>
		public double BottomMargin
		{
			get;
			set;
		}

		/// <summary>
		/// Landscape or portrait for charts.
		/// </summary>
		public bool ChartLandScape
		{
			get;
			set;
		}

		/// <summary>
		/// Landscape or portrait for values.
		/// </summary>
		public bool TableLandScape
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the windows printer settings.
		/// </summary>
		public System.Drawing.Printing.PrinterSettings Settings
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the report layout.
		/// </summary>
		/// <value>The report layout.</value>
		public ReportLayout ReportLayout
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is graphic splitted to pages.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is graphic splitted to pages; otherwise, <c>false</c>.
		/// </value>
		public bool IsGraphicSplittedToPages
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether [is split by values].
		/// </summary>
		/// <value><c>true</c> if [is split by values]; otherwise, <c>false</c>.</value>
		public bool IsSplitByValues
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the values per page.
		/// </summary>
		/// <value>The values per page.</value>
		public int ValuesPerPage
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether [is split by time range].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [is split by time range]; otherwise, <c>false</c>.
		/// </value>
		public bool IsSplitByTimeRange
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the time range per page.
		/// </summary>
		/// <value>The time range per page.</value>
		public PeriodRange TimeRangePerPage
		{
			get;
			set;
		}

		/// <summary>
		/// Sets the split graphic default settings.
		/// </summary>
		private void SetSplitGraphicDefaultSettings()
		{
			IsGraphicSplittedToPages = false;
			IsSplitByValues = false;
			ValuesPerPage = 5000;
			IsSplitByTimeRange = false;
			TimeRangePerPage = PeriodRange.Hour;
		}

		/// <summary>
		/// Deserializes the specified sr.
		/// </summary>
		/// <param name="sr">The sr.</param>
		public void Deserialize(SerializationReader sr)
		{
			try
			{
				this.Id = sr.ReadInt64();
				this.Name = sr.ReadString();
				this.SettingsString = sr.ReadString();
				this.PrintChart = sr.ReadBoolean();
				this.PrintValues = sr.ReadBoolean();
				this.PrintEvents = sr.ReadBoolean();
				this.PrintReports = sr.ReadBoolean();
				this.PrintProgramLogbook = sr.ReadBoolean();
				this.PrintCompleteTimeRange = sr.ReadBoolean();
				this.NumberOfCopies = sr.ReadInt32();
				this.SecondLineComment = sr.ReadString();
				this.FirstLineComment = sr.ReadString();
				this.LeftMargin = sr.ReadDouble();
				this.RightMargin = sr.ReadDouble();
				this.TopMargin = sr.ReadDouble();
				this.BottomMargin = sr.ReadDouble();
				this.ChartLandScape = sr.ReadBoolean();
				this.TableLandScape = sr.ReadBoolean();

				if (sr.PeekChar() != -1)
				{
					this.ReportLayout = (ReportLayout)sr.ReadInt32();
				}

				if (sr.PeekChar() != -1)
				{
					this.IsGraphicSplittedToPages = sr.ReadBoolean();
					this.IsSplitByValues = sr.ReadBoolean();
					this.ValuesPerPage = sr.ReadInt32();
					this.IsSplitByTimeRange = sr.ReadBoolean();
					this.TimeRangePerPage = (PeriodRange)sr.ReadInt32();
				}

				if (sr.PeekChar() != -1)
				{
					this.PrintAuditTrail = sr.ReadBoolean();
				}
			}
			catch (Exception ex)
			{
				this._logger.Error(ex, "PrinterSettings.Deserialize Error.");
			}
		}

		/// <summary>
		/// Serializes the specified sw.
		/// </summary>
		/// <param name="sw">The sw.</param>
		public void Serialize(SerializationWriter sw)
		{
			try
			{
				sw.Write(this.Id);
				sw.Write(this.Name);
				sw.Write(this.SettingsString);
				sw.Write(this.PrintChart);
				sw.Write(this.PrintValues);
				sw.Write(this.PrintEvents);
				sw.Write(this.PrintReports);
				sw.Write(this.PrintProgramLogbook);
				sw.Write(this.PrintCompleteTimeRange);
				sw.Write(this.NumberOfCopies);
				sw.Write(this.SecondLineComment);
				sw.Write(this.FirstLineComment);
				sw.Write(this.LeftMargin);
				sw.Write(this.RightMargin);
				sw.Write(this.TopMargin);
				sw.Write(this.BottomMargin);
				sw.Write(this.ChartLandScape);
				sw.Write(this.TableLandScape);
				sw.Write((int)this.ReportLayout);
				sw.Write(this.IsGraphicSplittedToPages);
				sw.Write(this.IsSplitByValues);
				sw.Write(this.ValuesPerPage);
				sw.Write(this.IsSplitByTimeRange);
				sw.Write((int)TimeRangePerPage);
				sw.Write(this.PrintAuditTrail);
			}
			catch (Exception ex)
			{
				this._logger.Error(ex, "PrinterSettings.Serialize Error.");
			}
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public object Clone()
		{
			PrinterSettings clonedPrinterSettings = new PrinterSettings
			                                        	{
			                                        		Id = this.Id,
			                                        		Name = this.Name,
			                                        		SettingsString = this.SettingsString,
			                                        		PrintChart = this.PrintChart,
			                                        		PrintValues = this.PrintValues,
			                                        		PrintEvents = this.PrintEvents,
			                                        		PrintReports = this.PrintReports,
			                                        		PrintProgramLogbook = this.PrintProgramLogbook,
			                                        		PrintAuditTrail = this.PrintAuditTrail,
			                                        		PrintCompleteTimeRange = this.PrintCompleteTimeRange,
			                                        		NumberOfCopies = this.NumberOfCopies,
			                                        		SecondLineComment = this.SecondLineComment,
			                                        		FirstLineComment = this.FirstLineComment,
			                                        		LeftMargin = this.LeftMargin,
			                                        		RightMargin = this.RightMargin,
			                                        		TopMargin = this.TopMargin,
			                                        		BottomMargin = this.BottomMargin,
			                                        		ChartLandScape = this.ChartLandScape,
			                                        		TableLandScape = this.TableLandScape,
			                                        		ReportLayout = this.ReportLayout,
			                                        		IsGraphicSplittedToPages = this.IsGraphicSplittedToPages,
			                                        		IsSplitByValues = this.IsSplitByValues,
			                                        		ValuesPerPage = this.ValuesPerPage,
			                                        		IsSplitByTimeRange = this.IsSplitByTimeRange,
			                                        		TimeRangePerPage = this.TimeRangePerPage
			                                        	};

			return clonedPrinterSettings;
		}

		/// <summary>
		/// Restricts the deserialization of the settings string to the windows printing types.
		/// </summary>
		private sealed class PrintingTypesBinder : SerializationBinder
		{
			/// <summary>
			/// Allows only types of the System.Drawing.Printing namespace.
			/// </summary>
			/// <param name="assemblyName">The assembly name.</param>
			/// <param name="typeName">The type name.</param>
			/// <returns>null to use the default binding.</returns>
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName != null && typeName.StartsWith("System.Drawing.Printing.", StringComparison.Ordinal)
					&& assemblyName != null && assemblyName.StartsWith("System.Drawing,", StringComparison.Ordinal))
				{
					return null;
				}

				throw new SerializationException("Unexpected type in printer settings: " + typeName);
			}
		}
	}
}
