/*
 * Turns the reply bytes of a negative acknowledge into a read-out value. The base class keeps the
 * bytes as Result, and the constructor then runs Initialize. Initialize asks Value for the DA or
 * DK entry layout chosen by the caller and sets ExistMore, Number and Data from the first three
 * entries. An empty reply or any exception caught during parsing marks the value invalid. Clone
 * goes through a private copy constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
	/// <summary>
	/// No Acknowlegde Command Value
	/// </summary>
	/// <version>2.1.2</version>
	/// <since>2.1.2</since>
	internal class NackCmdValue : RecorderBinaryCmdValue
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="NackCmdValue"/> class.
		/// </summary>
		/// <param name="bytes">The result bytes.</param>
		/// <param name="readOutKey">Type</param>
		public NackCmdValue(byte[] bytes,ReadOutCmdKeys readOutKey) 
			: base(bytes) {
			// Initialize runs after the base constructor, so Result is already set when it is
			// read.
			Initialize(readOutKey);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Group - number
		/// </summary>
		public Int16 Number { get; set; }

		/// <summary>
		/// Third entry of the reply; a clone shares this same array rather than copying it.
		/// </summary>
		public byte[] Data { get; set; }

		public bool ExistMore { get; set; }
		
		#endregion

		#region ICloneable
		/// <summary>
		/// Clone of NackCmdValue class.
		/// </summary>
		/// <returns>The clone.</returns>
		public override object Clone() {
			return new NackCmdValue(this);
		}
		#endregion

		#region private Methods
		/// <summary>
		/// copy constructor
		/// </summary>
		/// <param name="orig">The original.</param>
		private NackCmdValue(NackCmdValue orig)
			: base(orig) {
			Number = orig.Number;
			Data = orig.Data;
			ExistMore = orig.ExistMore;
		}
		
		/// <summary>
		/// Initializes the specified result date.
		/// </summary>
		/// <param name="readOutKey">Type</param>
		private void Initialize(ReadOutCmdKeys readOutKey) {
			try {
				// An empty reply reports Number -1 and ExistMore true, and skips all parsing.
				if (Result == null || Result.Length <= 0) {
					ExistMore = true;
					IsValid = false;
					Number = -1;
					return;
				}
				List<byte[]> resultList;
				if (readOutKey == ReadOutCmdKeys.DA) {
					resultList = Value<List<byte[]>>(typeof (DaCmdDataKey));
				}
				else {
					resultList = Value<List<byte[]>>(typeof (DkCmdDataKey));
				}
				for (int i = 0; i < resultList.Count; i++) {
					if (resultList[i] == null || resultList[i].Length <= 0) {
						// Empty entries are logged and skipped, so the matching property keeps its
						// previous value.
						Logger.Error(string.Format("NackCmdValue.Initialize entry (i={0}) empty or null.", i));
						continue;
					}
					switch (i) {
						case 0: 
							ExistMore = false;
							string fOrD = Encoding.Default.GetString(resultList[i]);
							switch (fOrD) {
								case "F": break;
								case "D":
									ExistMore = true;
									break;
								default:
									Logger.Error("NackCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
									IsValid = false;
									break;
							}
							break;
						case 1:
							Int16 number;
							// A non-numeric text such as "1a" leaves Number unchanged, while "12"
							// sets it to 12.
							if (!Int16.TryParse(Encoding.Default.GetString(resultList[i]), out number))
								break;
							Number = number;
							break;
						case 2:
							Data = resultList[i];
							if (Data == null)
								IsValid = false;
							break;
						default:
							// A fourth or later entry makes the value invalid, but the loop keeps
							// going over the rest.
							Logger.Error("NackCmdValue.Initialize Unknown Value.");
							IsValid = false;
							break;
					}
				}
			}
			catch (Exception exception) {
				Logger.Error("DaCmdValue.Initialize General Error. " + exception);
				IsValid = false;
			}
		}

		#endregion
	}
}
