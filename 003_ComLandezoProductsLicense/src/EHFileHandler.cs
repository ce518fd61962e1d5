/*
 * Builds remote-context request XML and applies license updates through LicenseUtil, passing the
 * AccessMethod given at construction to every LicenseUtil it creates. The context builders look up
 * the first container serial for a firm code and activation id and read that container's
 * remote-context bytes. They decode the bytes with Encoding.Default into a CDATA block and wrap it
 * with an event id or software id plus optional escaped key/value entries. The file variants write
 * the result into a folder, named after the machine. The update path cuts the CDATA text back out
 * and passes it to LicenseUtil.UpdateLicense.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using Com.Landezo.License.Dao;
using CodeMeter;

namespace Com.Landezo.License {
	public class EHFileHandler {
		/// <summary>
		/// The parameterless constructor supplies a default AccessMethod, which means local access
		/// with an empty server name.
		/// </summary>
		private readonly AccessMethod _accessMethod;

		public EHFileHandler() : this(new AccessMethod()) {
		}

		public EHFileHandler(AccessMethod accessMethod) {
			_accessMethod = accessMethod;
		}

		/// <summary>
		/// The file name is the machine name, a dot, and fileEnding formatted with "G", so a member
		/// named X on machine PC1 gives PC1.X. File.WriteAllText writes UTF-8 and replaces any
		/// existing file of that name.
		/// </summary>
		public FileInfo CreateContextFileForEventId(string eventId, FileType contextType, FileEnding fileEnding,
		                                            string folder, IDictionary<string, string> properties) {
			var xml = CreateContextForEventId(eventId, contextType, properties);

			var fileInfo = new FileInfo(Path.Combine(folder, GetComputerName() + "." + fileEnding.ToString("G")));
			File.WriteAllText(fileInfo.FullName, xml.ToString());
			return fileInfo;
		}

		public StringBuilder CreateContextForEventId(string eventId, FileType contextType,
		                                             IDictionary<string, string> properties) {
			var lic = new LicenseUtil(_accessMethod);

			// A null serial is turned into an SlmException with code SLM-A8, naming firm code
			// 5000348u and the PRODUCTIVE activation id.
			var boxSerial = lic.GetFirstBoxSerial(5000348u, _accessMethod,
			                                      LicenseUtil.ContainerActID.PRODUCTIVE);

			if (boxSerial == null) {
				throw new SlmException("SLM-A8",
				                       "No Container found for Firmcode " + 5000348u + " and ActId " +
				                       LicenseUtil.ContainerActID.PRODUCTIVE.ActId);
			}

			var xml = new StringBuilder();
			xml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n");
			xml.Append("<request type=\"" + contextType.ToString("G") + "\">\n");
			xml.Append("<event-id>" + eventId + "</event-id>\n");
			xml.Append("<context><![CDATA[");
			var wibu = lic.GetRemoteContext(boxSerial);
			xml.Append(Encoding.Default.GetString(wibu));
			xml.Append("]]></context>\n");
			// The extended-data block is written only for a non-null, non-empty dictionary. Keys
			// and values pass through SecurityElement.Escape, so a value a<b becomes a&lt;b, while
			// the event id is inserted as is.
			if (properties != null && properties.Count > 0) {
				xml.Append("<extended-data>\n");
				foreach (var pair in properties) {
					xml.Append("<data-entry key=\"" + SecurityElement.Escape(pair.Key) + "\">" +
					           SecurityElement.Escape(pair.Value) + "</data-entry>\n");
				}
				xml.Append("</extended-data>\n");
			}
			xml.Append("</request>\n");
			return xml;
		}

		/// <summary>
		/// Writes the raw remote-context bytes, with no XML around them, under the machine name and
		/// a fixed extension. Unlike the XML builders, this method also rejects an empty serial.
		/// </summary>
		public FileInfo CreateWibuCmRac(string folder) {
			var lic = new LicenseUtil(_accessMethod);

			var boxSerial = lic.GetFirstBoxSerial(5000348u, _accessMethod,
			                                      LicenseUtil.ContainerActID.PRODUCTIVE);
			if (string.IsNullOrEmpty(boxSerial)) {
				throw new SlmException("SLM-A8",
				                       "No Container found for Firmcode " + 5000348u + " and ActId " +
				                       LicenseUtil.ContainerActID.PRODUCTIVE.ActId);
			}

			var wibuCmRaC = lic.GetRemoteContext(boxSerial);
			var fileInfo = new FileInfo(Path.Combine(folder, GetComputerName() + ".WibuCmRaC"));
			File.WriteAllBytes(fileInfo.FullName, wibuCmRaC);
			return fileInfo;
		}

		/// <summary>
		/// Hands the whole file content, re-encoded with Encoding.Default, to UpdateLicense without
		/// extracting any CDATA block.
		/// </summary>
		public void ProcessUpdateFileWibuCmRaU(FileInfo updateFile) {
			var lic = new LicenseUtil(_accessMethod);
			var xml = File.ReadAllText(updateFile.FullName);
			lic.UpdateLicense(Encoding.Default.GetBytes(xml));
		}

		public FileInfo CreateContextFileForSoftwareId(string swId, FileType contextType, FileEnding fileEnding,
		                                               string folder, IDictionary<string, string> properties) {
			var xml = CreateContextForSoftwareId(swId, contextType, properties);

			var fileInfo = new FileInfo(Path.Combine(folder, GetComputerName() + "." + fileEnding.ToString("G")));
			// Unlike the event-id variant, the text is encoded with Encoding.Default before
			// writing.
			File.WriteAllBytes(fileInfo.FullName, Encoding.Default.GetBytes(xml.ToString()));
			return fileInfo;
		}

		/// <summary>
		/// Environment.MachineName throws InvalidOperationException when the name cannot be
		/// obtained. In that case "Unknown" is returned, so file names become
		/// Unknown.&lt;ending&gt;.
		/// </summary>
		public string GetComputerName() {
			string value = "Unknown";
			try {
				return System.Environment.MachineName;
			} catch (InvalidOperationException) {
				// ignore
			}
			return value;
		}

		public StringBuilder CreateContextForSoftwareId(string swId, FileType contextType,
		                                                IDictionary<string, string> properties) {
			// Defaults: firm code 5000348u, feature code -1, PRODUCTIVE as the container to read,
			// and PRODUCTIVE, PHONE, TRY, in that order, as the search list given to LicenseUtil.
			return CreateContextForSoftwareId(swId, contextType, properties, LicenseUtil.ContainerActID.PRODUCTIVE,
			                                  5000348u,
			                                  -1L,
			                                  LicenseUtil.ContainerActID.PRODUCTIVE,
			                                  LicenseUtil.ContainerActID.PHONE, LicenseUtil.ContainerActID.TRY);
		}

		public StringBuilder CreateContextForSoftwareId(string swId, FileType contextType,
		                                                IDictionary<string, string> properties, LicenseUtil.ContainerActID containerId, uint firmCode, long featureCode,
		                                                params LicenseUtil.ContainerActID[] defaultActIdSearch) {
			// containerId picks the container whose context is read. featureCode and
			// defaultActIdSearch only configure the LicenseUtil, while firmCode serves both that
			// instance and the lookup.
			var lic = new LicenseUtil(firmCode, featureCode, _accessMethod, defaultActIdSearch);

			var boxSerial = lic.GetFirstBoxSerial(firmCode, _accessMethod, containerId);

			if (boxSerial == null) {
				throw new SlmException("SLM-A8",
				                       "No Container found for Firmcode " + firmCode + " and ActId " +
				                       containerId.ActId);
			}

			var xml = new StringBuilder();
			xml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n");
			xml.Append("<request type=\"" + contextType.ToString("G") + "\">\n");
			xml.Append("<software-id>" + swId + "</software-id>\n");
			xml.Append("<context><![CDATA[");
			var wibu = lic.GetRemoteContext(boxSerial);
			xml.Append(Encoding.Default.GetString(wibu));
			xml.Append("]]></context>\n");
			if (properties != null && properties.Count > 0) {
				xml.Append("<extended-data>\n");
				foreach (var pair in properties) {
					xml.Append("<data-entry key=\"" + SecurityElement.Escape(pair.Key) + "\">" +
					           SecurityElement.Escape(pair.Value) + "</data-entry>\n");
				}
				xml.Append("</extended-data>\n");
			}
			xml.Append("</request>\n");
			return xml;
		}

		/// <summary>
		/// Returns the text between the tags on the first line that contains &lt;software-id&gt;,
		/// matched case-insensitively, or null if no line has it. Both tags must sit on that line:
		/// for "&lt;software-id&gt;AB12&lt;/software-id&gt;" the start is 0 and the end 17, giving
		/// offset 13, length 4 and AB12.
		/// </summary>
		public string GetSoftwareId(FileInfo updateFile) {
			string swId = null;
			using (var sr = new StreamReader(updateFile.FullName)) {
				string line;
				while ((line = sr.ReadLine()) != null) {
					var indBStart = line.IndexOf("<software-id>", StringComparison.OrdinalIgnoreCase);
					var indBEnd = line.IndexOf("</software-id>", StringComparison.OrdinalIgnoreCase);
					if (indBStart > -1) {
						swId = line.Substring(indBStart + "<software-id>".Length,
						                      (indBEnd - indBStart - "<software-id>".Length));
						break;
					}
				}
			}

			return swId;
		}

		/// <summary>
		/// Applies an update from the given file
		/// </summary>
		public bool ProcessUpdateFile(FileInfo updateFile) {
			return ProcessUpdateFile(updateFile, 5000348u, -1L,
			                         LicenseUtil.ContainerActID.PRODUCTIVE, LicenseUtil.ContainerActID.PHONE,
			                         LicenseUtil.ContainerActID.TRY);
		}

		/// <summary>
		/// Applies an update from the given file
		/// </summary>
		public bool ProcessUpdateFile(FileInfo updateFile, uint firmCode, long featureCode,
		                              params LicenseUtil.ContainerActID[] defaultActIdSearch) {
			// A line holding both markers yields only the text between them and ends the scan.
			// Otherwise the start line contributes what follows its marker, middle lines are
			// copied whole with "\n" restored, and the end line contributes what precedes its
			// marker. So the lines "<context><![CDATA[abc", "def" and "ghi]]></context>" give
			// "abc\ndef\nghi", and empty pieces are skipped.
			var xml = new StringBuilder();
			using (var sr = new StreamReader(updateFile.FullName)) {
				string line;
				var inputXml = false;
				while ((line = sr.ReadLine()) != null) {
					// The update block has to be in the first context elem(ent)
					var indBEnd = line.IndexOf("]]></context>", StringComparison.OrdinalIgnoreCase);
					var indBStart = line.IndexOf("<context><![CDATA[", StringComparison.OrdinalIgnoreCase);
					if (indBEnd > -1 && indBStart > -1) {
						var str = line.Substring((indBStart + "<context><![CDATA[".Length),
						                         indBEnd - indBStart - "<context><![CDATA[".Length);
						if (str.Length > 0) {
							xml.Append(str);
						}
						break;
					}
					if (inputXml && indBEnd > -1) {
						inputXml = false;
						var str = line.Substring(0, indBEnd);
						if (str.Length > 0) {
							xml.Append(str);
						}
					} else {
						if (inputXml) {
							xml.Append(line + "\n");
						} else {
							if (indBStart > -1) {
								inputXml = true;
								var str = line.Substring((indBStart + "<context><![CDATA[".Length));
								if (str.Length > 0) {
									xml.Append(str + "\n");
								}
							}
						}
					}
				}
			}

			// If no block was found, an empty string is passed on. True is returned whenever
			// UpdateLicense returns normally.
			var lic = new LicenseUtil(firmCode, featureCode, _accessMethod, defaultActIdSearch);
			var binXml = Encoding.Default.GetBytes(xml.ToString());
			lic.UpdateLicense(binXml);
			return true;
		}
	}
}
