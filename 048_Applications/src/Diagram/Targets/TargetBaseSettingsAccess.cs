/*
 * Turns a target's diagram nodes into a per-group text file of channel lines and reads such files
 * back into nodes or into per-line validation reports. Export writes the text built by ToString to
 * a file named from the target's group number. Import goes through GetChannelSettings and
 * ImportLineEntry to build a settings map keyed by channel number, then rebuilds Nodes from it.
 * Validate runs ValidateLineEntry over every non-empty line and returns the results with display
 * strings. All paths share Target, which supplies the bounds and channel count, and the Nodes
 * list, and they report errors through the shared event publisher instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Jalvirio.Diagramer.Common;
using Jalvirio.Diagramer.Application.Nodes;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Diagram.Targets
{
    /// <summary>
    /// Holds one target plus its node list; the import and export paths both read Target for image
    /// bounds, group number and MaxNodeCount, so a null Target blocks export and validation.
    /// </summary>
    public class TargetBaseSettingsAccess : ITargetSettingsAccess
    {
        #region fields

        public const string FileExtensionWithoutPoint = "INI";
        /// <summary>
        /// Prefix searched for in file names to pull out the group number, e.g. "PP_GROUP_07.INI"
        /// gives 7.
        /// </summary>
        private const string DefaultFileInfo = "PP_GROUP_";
        /// <summary>
        /// Filled with the two-digit group string and an extension, e.g. group 7 and ".INI" give
        /// "PP_GROUP_07.INI"; the image path uses the same pattern with ".bmp".
        /// </summary>
        private const string DefaultFileName = "PP_GROUP_{0}{1}";
        private const string DefaultIniFileExtension = ".INI";
        private const string DefaultImageFileExtension = ".bmp";

        /// <summary>
        /// Line body written for a channel with no node: x and y of -1 mark it inactive on import.
        /// </summary>
        private const string InactivChannelDescription = "-1;-1;0;0;0";

        private const string DefaultPropertySpeparator = ";";
        private const string DefaultLineEnding = "\r\n";

        private const string DefaultActiveValueAsString = "1";
        private const string DefaultInActiveValueAsString = "0";

        private const string DefaultAssignValue = "=";

        /// <summary>
        /// Starts each trailing comment field after the fifth value, holding channel name, unit
        /// and, on the first line, the device type.
        /// </summary>
        private const string DefaultCommentSeparator = " //";

        /// <summary>
        /// Field indexes above this stop the per-line loops, so at most six fields are looked at.
        /// </summary>
        private const int MaxChannelSettings = 5;

        private const int DefaultActiveValue = 1;
        private const int DefaultInActiveValue = 0;

        #endregion

        #region construction

        public TargetBaseSettingsAccess(ITarget target)
        {
            Nodes = new List<INode>();
            Publisher = Common.EventHandler.Instance;
            Target = target;
        }

        /// <summary>
        /// Uses the given list as Nodes; a null list is tolerated by HasNodes and makes Export
        /// return null.
        /// </summary>
        public TargetBaseSettingsAccess(ITarget target, List<INode> nodes)
            : this(target)
        {
            Nodes = nodes;
        }

        #endregion

        #region properties

        /// <summary>
        /// Shared event handler instance used for every error report in this class.
        /// </summary>
        private Common.EventHandler Publisher { get; set; }

        #endregion

        #region methods

        /// <summary>
        /// Pads to two digits so file names sort and match: 0 or less gives "01", 7 gives "07", 12
        /// gives "12".
        /// </summary>
        private string GetGroupNumberAsString()
        {
            if (Target.GroupNumber <= 0) return "01";
            return Target.GroupNumber < 10 ? "0" + Target.GroupNumber : "" + Target.GroupNumber;
        }

        private string GetFileWithExtension()
        {
            return string.Format(DefaultFileName, GetGroupNumberAsString(), DefaultIniFileExtension);
        }

        #region private static import & export functions

        /// <summary>
        /// Parses one line such as "1=114;200;1;0;1 //Temp //C //PP200" into settings and returns
        /// false only when the line is empty or lacks a single "=". The device type is passed by
        /// ref so a type read on one line carries over to later lines that have none.
        /// </summary>
        private bool ImportLineEntry(string lineEntry, out TargetSettings settings, ref string deviceType)
        {
            settings = null;

            if (string.IsNullOrEmpty(lineEntry)) return false;
            lineEntry = lineEntry.Trim();

            // Lines without an assignment, such as headers or blank text, are skipped by the
            // caller.
            if (lineEntry.IndexOf(DefaultAssignValue, StringComparison.InvariantCulture) < 0) return false;

            // split the line entry into its two parts (channel info | channel settings) sub strings
            var lineEntryParts = lineEntry.Split(new[] { DefaultAssignValue }, StringSplitOptions.None);
            if (lineEntryParts.Length != 2) return false;

            settings = new TargetSettings();

            // try to read th channel number
            int iniChannelNumber;
            // Only the last character of the key is parsed, so "1" gives channel 1; out-of-range
            // numbers become 1 through ConvertChannelNrIniValueToChannelNumber.
            if (int.TryParse(lineEntryParts[0].Trim().Substring(lineEntryParts[0].Trim().Length - 1, 1),
                             out iniChannelNumber))
                settings.ChannelNumber = ConvertChannelNrIniValueToChannelNumber(iniChannelNumber);

            // split the sub string into the property parts (split by ";")
            var channelSettingParts = lineEntryParts[1].Split(new[] { DefaultPropertySpeparator }, StringSplitOptions.None);
            for (var i = 0; i < channelSettingParts.Length; i++)
            {
                if (i > MaxChannelSettings) break; // max nr reached

                var value = channelSettingParts[i].Trim();
                int valueAsInt;
                bool isActive;
                switch (i)
                {
                    case 0: // position x (arg: 114)
                        // An x outside 0..Width yields 0 and marks the channel inactive, e.g. -1
                        // from an unused line.
                        settings.LocationX = 0; // default value set
                        if (int.TryParse(value, out valueAsInt))
                        {
                            settings.LocationX = ConvertLocationXIniValueToPosition(valueAsInt, out isActive);
                            settings.IsActive = isActive;
                        }
                        break;
                    case 1: // position y (arg: 200)
                        if (int.TryParse(value, out valueAsInt))
                        {
                            settings.LocationY = ConvertLocationYIniValueToPosition(valueAsInt, out isActive);
                            // The y result overwrites the flag set by x, so the active state
                            // follows the last position field read; once the reset below has set
                            // ChannelNumber to -1 after x, it stays -1.
                            settings.IsActive = isActive;
                        }
                        break;
                    case 2: // font size
                        settings.FontSize = (int)ConvertFontSizeIniValueToKey(value);
                        break;
                    case 3: // font align
                        settings.TextOrientation = (int)ConvertTxtOrientationIniValueToKey(value);
                        break;
                    case 4: // channel name shown or not
                        settings.IsChannelNameShown = false;
                        int isChannelNameShown;
                        // Only the first character is read because the value may still carry the "
                        // //name" comment, e.g. "1 //Temp" gives shown.
                        if (value.Length > 0 && int.TryParse(value.Substring(0, 1), out isChannelNameShown))
                            settings.IsChannelNameShown = isChannelNameShown == 1 ? true : false;
                        break;
                    default:
                        break;
                }

                // Runs for every field, but only the last field written by ToString carries
                // comments; after splitting on " //", part 1 is the name, part 2 the unit and part
                // 3 the device type.
                int seperatorIndex = value.IndexOf(DefaultCommentSeparator, StringComparison.InvariantCulture);
                if (seperatorIndex >= 0)
                {
                    var parts = value.Split(new[] { DefaultCommentSeparator }, StringSplitOptions.RemoveEmptyEntries);
                    settings.ChannelName = parts.Length > 1 ? parts[1] : string.Empty;
                    settings.ChannelUnit = parts.Length > 2 ? parts[2] : string.Empty;
                    // take the device type from comment then from function parameter
                    settings.DeviceType = deviceType = (parts.Length > 3 ? parts[3] : deviceType);
                }
                // if node (channel) is not active then reset the value to -1
                if (!settings.IsActive) settings.ChannelNumber = -1;
            }

            return true;
        }

        /// <summary>
        /// Produces a report for one line: each field gets a display string and a dirty flag, and a
        /// field that cannot be parsed gets the invalid-value text with the raw value.
        /// </summary>
        private void ValidateLineEntry(string lineEntry, out TargetValidationResult result)
        {
            result = new TargetValidationResult();
            lineEntry = lineEntry.Trim();

            if (lineEntry.IndexOf(DefaultAssignValue, StringComparison.InvariantCulture) < 0)
            {
                result.IsDirty = true;
                return;
            }

            // split the line entry into its two parts (channel info | channel settings) sub strings
            var lineEntryParts = lineEntry.Split(new[] { DefaultAssignValue }, StringSplitOptions.None);
            if (lineEntryParts.Length != 2)
            {
                result.IsDirty = true;
                return;
            }
            // first part for channel info
            var propValue = lineEntryParts[0].Trim().Substring(lineEntryParts[0].Trim().Length - 1, 1);

            // As on import, only the last character of the key is taken as the channel number.
            bool isDirtyChannelNumber;
            int iniChannelNumber;
            if (int.TryParse(propValue, out iniChannelNumber))
            {
                result.ChannelNumberResult = ConvertChannelNumberValueToValidatedString(iniChannelNumber,
                                                                                        out isDirtyChannelNumber);
                result.IsChannelNumberDirty = isDirtyChannelNumber;
            }
            else
            {
                result.ChannelNumberResult = string.Format(Strings.ProjectSettingsInvalid, propValue);
                result.IsChannelNumberDirty = true;
            }

            // now we evaluate second part for channel settings
            // split the sub string into the property parts (split by ";")
            var channelSettingParts = lineEntryParts[1].Split(new[] { DefaultPropertySpeparator }, StringSplitOptions.None);
            for (var i = 0; i < channelSettingParts.Length; i++)
            {
                // Returns rather than breaking, since nothing follows the loop.
                if (i > MaxChannelSettings) return; // max nr reached

                propValue = channelSettingParts[i].Trim();
                int valueAsInt;
                bool isDirty;
                switch (i)
                {
                    #region position x (arg: 114)

                    case 0:
                        isDirty = true;
                        if (int.TryParse(propValue, out valueAsInt))
                        {
                            bool isActive;
                            result.LocationXResult = ConvertLocationXValueToValidatedString(valueAsInt, out isDirty, out isActive);
                            result.IsActive = isActive;
                        }
                        else
                        {
                            result.LocationXResult = string.Format(Strings.ProjectSettingsInvalid, propValue);
                        }
                        // Each field assigns result.IsDirty, so the flag left on the result comes
                        // from the last field handled, while the per-field flags keep each
                        // outcome.
                        result.IsLocationXDirty = isDirty;
                        result.IsDirty = isDirty;
                        break;

                    #endregion

                    #region position y (arg: 200)

                    case 1:
                        isDirty = true;
                        if (int.TryParse(propValue, out valueAsInt))
                        {
                            result.LocationYResult = ConvertLocationYValueToValidatedString(valueAsInt, out isDirty);
                        }
                        else
                        {
                            result.LocationYResult = string.Format(Strings.ProjectSettingsInvalid, propValue);
                        }
                        result.IsLocationYDirty = isDirty;
                        result.IsDirty = isDirty;
                        break;

                    #endregion

                    #region font size

                    case 2:
                        isDirty = true;
                        if (int.TryParse(propValue, out valueAsInt))
                        {
                            result.FontSizeResult = ConvertFontSizeValueToValidatedString(valueAsInt, out isDirty);
                        }
                        else
                        {
                            result.FontSizeResult = string.Format(Strings.ProjectSettingsInvalid, propValue);
                        }
                        result.IsFontSizeDirty = isDirty;
                        result.IsDirty = isDirty;
                        break;

                    #endregion

                    #region font align

                    case 3:
                        isDirty = true;
                        if (int.TryParse(propValue, out valueAsInt))
                        {
                            result.TextOrientationResult = ConvertTextOrientationValueToValidatedString(valueAsInt, out isDirty);
                        }
                        else
                        {
                            result.TextOrientationResult = string.Format(Strings.ProjectSettingsInvalid, propValue);
                        }
                        result.IsTextOrientationDirty = isDirty;
                        result.IsDirty = isDirty;
                        break;

                    #endregion

                    #region channel name shown or not

                    case 4:
                        isDirty = true;
                        int isChannelNameShown;
                        if (propValue.Length > 0 && int.TryParse(propValue.Substring(0, 1), out isChannelNameShown))
                            result.IsChannelShownResult = ConvertIsChannelNameShownValueToValidatedString(isChannelNameShown,
                                                                                                          out isDirty);
                        else
                            result.IsChannelShownResult = string.Format(Strings.ProjectSettingsInvalid,
                                                                              propValue);

                        result.IsChannelShownDirty = isDirty;
                        result.IsDirty = isDirty;
                        break;

                    #endregion
                }

                // channel name handled seperatly, because mandatory
                result.IsChannelNameDirty = true;
                // Reset to dirty on every field, so the name is clean only if the last field read
                // carries a " //" comment with a name part.
                int seperatorIndex = propValue.IndexOf(DefaultCommentSeparator, StringComparison.InvariantCulture);
                if (seperatorIndex >= 0)
                {
                    string[] parts = propValue.Split(new[] { DefaultCommentSeparator }, StringSplitOptions.RemoveEmptyEntries);
                    result.ChannelNameResult = parts.Length > 1 ? parts[1] : string.Empty;
                    result.IsChannelNameDirty = false;
                }
            }
        }

        /// <summary>
        /// Reads the whole file into a map from channel number to settings; a missing file is
        /// reported and read errors are published, both giving whatever map was built so far.
        /// </summary>
        private Dictionary<int, TargetSettings> GetChannelSettings(string filePath, out string deviceType)
        {
            // Device type used when no line supplies one.
            deviceType = TargetKeys.PP200.ToString();
            var channelSettings = new Dictionary<int, TargetSettings>();
            if (string.IsNullOrEmpty(filePath)) return channelSettings;
            if (!File.Exists(filePath))
            {
                Publisher.Publish(this, Strings.InvalidPath, PublishLevels.Error, filePath);
                return channelSettings;
            }

            try
            {
                var lines = File.ReadAllLines(filePath);
                foreach (var line in lines)
                {
                    if (string.IsNullOrEmpty(line)) continue;

                    TargetSettings settings;
                    // Lines that fail to parse are skipped rather than ending the import.
                    if (!ImportLineEntry(line, out settings, ref deviceType) || settings == null) continue;

                    // The first line for a channel wins; all inactive lines share key -1, so only
                    // the first of them is kept.
                    if (!channelSettings.ContainsKey(settings.ChannelNumber))
                        channelSettings.Add(settings.ChannelNumber, settings);

                    // The -1 entry counts toward this limit like any real channel.
                    if (channelSettings.Count >= Target.MaxNodeCount) break;
                }
            }
            catch (Exception ex)
            {
                Publisher.Publish(this, Strings.TargetConfigurationImportError, PublishLevels.Error, filePath, ex);
            }

            return channelSettings;
        }

        #endregion

        #region private export converter functions

        /// <summary>
        /// Maps font sizes to 0..3 in the order Small to ExtraLarge; unknown keys are written as 0.
        /// </summary>
        private int ConvertFontSizeKeyToIniValue(FontSizeKeys key)
        {
            switch (key)
            {
                case FontSizeKeys.Small:
                    return 0;
                case FontSizeKeys.Medium:
                    return 1;
                case FontSizeKeys.Large:
                    return 2;
                case FontSizeKeys.ExtraLarge:
                    return 3;
                default:
                    return 0;
            }
        }

        private FontSizeKeys ConvertFontSizeIniValueToKey(string value)
        {
            if (string.IsNullOrEmpty(value)) return FontSizeKeys.Small;
            int valueAsInt;
            if (!int.TryParse(value, out valueAsInt)) return FontSizeKeys.Small;
            switch (valueAsInt)
            {
                case 0:
                    return FontSizeKeys.Small;
                case 1:
                    return FontSizeKeys.Medium;
                case 2:
                    return FontSizeKeys.Large;
                case 3:
                    return FontSizeKeys.ExtraLarge;
                default:
                    return FontSizeKeys.Small;
            }
        }

        /// <summary>
        /// Returns 0 and inactive for values outside 0..Width, e.g. -1 or Width+1; Width itself is
        /// accepted.
        /// </summary>
        private int ConvertLocationXIniValueToPosition(int locationX, out bool isActive)
        {
            isActive = false;
            if (locationX < 0 || locationX > Target.Width) return 0;
            isActive = true;
            return locationX;
        }

        private int ConvertLocationYIniValueToPosition(int locationY, out bool isActive)
        {
            isActive = false;
            if (locationY < 0 || locationY > Target.Height) return 0;
            isActive = true;
            return locationY;
        }

        /// <summary>
        /// Out-of-range numbers fall back to channel 1, e.g. 0 or MaxNodeCount+1 both give 1.
        /// </summary>
        private int ConvertChannelNrIniValueToChannelNumber(int channelNummer)
        {
            if (channelNummer <= 0 || channelNummer > Target.MaxNodeCount)
            {
                return 1;
            }
            return channelNummer;
        }

        private int ConvertTxtOrientationKeyToIniValue(TextOrientationKeys key)
        {
            switch (key)
            {
                case TextOrientationKeys.Left:
                    return 0;
                case TextOrientationKeys.Right:
                    return 1;
                default:
                    return 0;
            }
        }

        #endregion

        #region private import converter functions

        private TextOrientationKeys ConvertTxtOrientationIniValueToKey(string value)
        {
            if (string.IsNullOrEmpty(value)) return TextOrientationKeys.Left;
            int valueAsInt;
            if (!int.TryParse(value, out valueAsInt)) return TextOrientationKeys.Left;
            switch (valueAsInt)
            {
                case 0:
                    return TextOrientationKeys.Left;
                case 1:
                    return TextOrientationKeys.Right;
                default:
                    return TextOrientationKeys.Left;
            }
        }

        #endregion

        #region private converter convert functions

        /// <summary>
        /// Builds the display text for a font size; -1 is the inactive marker and is not dirty, any
        /// value other than 0..3 or -1 is dirty.
        /// </summary>
        private string ConvertFontSizeValueToValidatedString(int fontSize, out bool isDirty)
        {
            isDirty = false;
            switch (fontSize)
            {
                case 0:
                    return string.Format(Strings.ProjectFontSizeSmall, fontSize);
                case 1:
                    return string.Format(Strings.ProjectFontSizeMedium, fontSize);
                case 2:
                    return string.Format(Strings.ProjectFontSizeLarge, fontSize);
                case 3:
                    return string.Format(Strings.ProjectFontSizeExtraLarge, fontSize);
                case DefaultInActiveValue - 1:
                    return Strings.ProjectPropertyInactive;
                default:
                    isDirty = true;
                    return string.Format(Strings.ProjectFontSizeUnknown, fontSize);
            }
        }

        private string ConvertTextOrientationValueToValidatedString(int textOrientation, out bool isDirty)
        {
            isDirty = false;
            switch (textOrientation)
            {
                case 0:
                    return string.Format(Strings.ProjectTextLeftAlign, textOrientation);
                case 1:
                    return string.Format(Strings.ProjectTextRightAlign, textOrientation);
                case DefaultInActiveValue - 1:
                    return Strings.ProjectPropertyInactive;
                default:
                    isDirty = true;
                    return string.Format(Strings.ProjectTextAlignUnknown, textOrientation);
            }
        }

        /// <summary>
        /// Order matters: values above Width are dirty, then -1 is read as inactive, then any other
        /// negative is dirty, e.g. -1 gives inactive and -2 gives the out-of-range text with 0 and
        /// Width as bounds.
        /// </summary>
        private string ConvertLocationXValueToValidatedString(int position, out bool isDirty, out bool isActiv)
        {
            isDirty = false;
            isActiv = true;
            if (position > Target.Width)
            {
                isDirty = true;
                return string.Format(Strings.ProjectLocationUnknown, position, DefaultInActiveValue, Target.Width);
            }
            if (position == DefaultInActiveValue - 1)
            {
                isActiv = false;
                return Strings.ProjectPropertyInactive;
            }
            if (position < 0)
            {
                isDirty = true;
                return string.Format(Strings.ProjectLocationUnknown, position, DefaultInActiveValue, Target.Width);
            }
            return "" + position;
        }

        /// <summary>
        /// Same checks as for x against Height, but y has no active flag.
        /// </summary>
        private string ConvertLocationYValueToValidatedString(int position, out bool isDirty)
        {
            isDirty = false;
            if (position > Target.Height)
            {
                isDirty = true;
                return string.Format(Strings.ProjectLocationUnknown, position, DefaultInActiveValue, Target.Height);
            }
            if (position == DefaultInActiveValue - 1)
            {
                return Strings.ProjectPropertyInactive;
            }
            if (position < 0)
            {
                isDirty = true;
                return string.Format(Strings.ProjectLocationUnknown, position, DefaultInActiveValue, Target.Height);
            }
            return "" + position;
        }

        /// <summary>
        /// 0 hides and 1 shows the name, -1 is inactive, anything else is dirty.
        /// </summary>
        private string ConvertIsChannelNameShownValueToValidatedString(int isShown, out bool isDirty)
        {
            isDirty = false;
            switch (isShown)
            {
                case DefaultInActiveValue:
                    return Strings.ProjectHideChannelDescription;
                case DefaultActiveValue:
                    return Strings.ProjectShowChannelDescription;
                case DefaultInActiveValue - 1:
                    return Strings.ProjectPropertyInactive;
                default:
                    isDirty = true;
                    return string.Format(Strings.ProjectChannelIsShownUnknown, isShown);
            }
        }

        /// <summary>
        /// Valid range is 1..MaxNodeCount; the error text names 0 and MaxNodeCount as the bounds.
        /// </summary>
        private string ConvertChannelNumberValueToValidatedString(int channelNumber, out bool isDirty)
        {
            isDirty = false;
            if (channelNumber <= Target.MaxNodeCount && channelNumber > 0)
            {
                return channelNumber + "";
            }
            isDirty = true;
            return string.Format(Strings.ProjectChannelNumberInValidValue, channelNumber, DefaultInActiveValue, Target.MaxNodeCount);
        }

        #endregion

        #region file infos

        /// <summary>
        /// Returns the group number found in a "PP_GROUP_" file name, stored without padding, e.g.
        /// "PP_GROUP_07.INI" gives "7"; other names give an empty map.
        /// </summary>
        private Dictionary<string, string> GetOptionalFileInfos(string filePath)
        {
            var fileName = Path.GetFileName(filePath);
            var fileInfos = new Dictionary<string, string>();
            if (fileName != null && fileName.IndexOf(DefaultFileInfo, StringComparison.InvariantCulture) >= 0)
            {
                var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                var parts = fileNameWithoutExtension.Split(new[] { DefaultFileInfo }, StringSplitOptions.RemoveEmptyEntries);
                int groupNumber;
                if (parts.Length >= 1 && int.TryParse(parts[0], out groupNumber))
                    fileInfos.Add(Strings.TargetSettingsGroupNumberKeyName, groupNumber.ToString(CultureInfo.InvariantCulture));
            }
            return fileInfos;
        }

        public bool HasNodes
        {
            get { return Nodes != null && Nodes.Count > 0; }
        }

        public bool IsExportable
        {
            get { return Target != null; }
        }

        #endregion

        #endregion

        #region ITargetSettingsAccess Members

        /// <summary>
        /// Looks for a .bmp with the same path and base name as the .INI file and returns its path
        /// only if it exists; path errors are published and give false.
        /// </summary>
        public bool ExistsImageFile(string iniFilePath, out string imageFilePath)
        {
            imageFilePath = null;
            if (string.IsNullOrEmpty(iniFilePath)) return false;

            try
            {
                var imageFile = Path.ChangeExtension(iniFilePath, DefaultImageFileExtension);
                if (string.IsNullOrEmpty(imageFile)) return false;
                if (!File.Exists(imageFile)) return false;

                imageFilePath = imageFile;
                return true;
            }
            catch (Exception ex)
            {
                Publisher.Publish(this, Strings.TargetImportExistsFilePathError, PublishLevels.Error, iniFilePath, ex);
            }
            return false;
        }

        /// <summary>
        /// Builds the image path from the group number, so it matches the file name Export uses
        /// apart from the extension.
        /// </summary>
        public string GetImageFilePath(string dirPath)
        {
            if (!IsExportable) return null;
            return Path.Combine(dirPath, string.Format(DefaultFileName, GetGroupNumberAsString(), DefaultImageFileExtension));
        }

        public ITarget Target { get; private set; }
        public List<INode> Nodes { get; private set; }
        #endregion

        #region public file import & export functions

        /// <summary>
        /// Writes the channel lines to the group's .INI file in dirPath and returns its path, or
        /// null when there is no target, no path or no nodes, or when writing fails.
        /// </summary>
        public string Export(string dirPath)
        {
            if (!IsExportable)
            {
                Publisher.Publish(this, Strings.TargetConfigNothingToExport, PublishLevels.Error);
                return null;
            }

            if (string.IsNullOrEmpty(dirPath))
            {
                Publisher.Publish(this, Strings.InvalidPath, PublishLevels.Error, dirPath);
                return null;
            }

            // The directory is created before the node check, so it may exist even when nothing is
            // written.
            if (!Directory.Exists(dirPath)) Directory.CreateDirectory(dirPath);
            if (Nodes == null || Nodes.Count <= 0) return null; // nothing to do

            var fileNameWithExtension = GetFileWithExtension();
            string filePath = Path.Combine(dirPath, fileNameWithExtension);
            try
            {
                // Any older file for the same group is replaced.
                if (File.Exists(filePath)) File.Delete(filePath);

                using (
                    var fileStream = File.CreateText(filePath))
                {
                    fileStream.Write(ToString());
                    return filePath;
                }
            }
            catch (Exception ex)
            {
                Publisher.Publish(this, Strings.TargetConfigExportException, PublishLevels.Error, filePath, ex);
            }

            return null;
        }

        /// <summary>
        /// Replaces Nodes with nodes rebuilt from the file and returns true if at least one was
        /// created; settings entries for channels that are never looked up, such as the -1 entry
        /// for inactive lines, are dropped.
        /// </summary>
        public bool Import(string filePath)
        {
            string deviceType;

            // import target infos
            Dictionary<int, TargetSettings> channelSettings = GetChannelSettings(filePath, out deviceType);
            try
            {
                // import target nodes
                Nodes = new List<INode>(Target.MaxNodeCount);
                // The capacity equals MaxNodeCount, so keys 1..MaxNodeCount are checked in order
                // and the list ends up sorted by channel number.
                for (var i = 0; i < Nodes.Capacity; i++)
                {
                    var key = i + 1;
                    if (channelSettings.ContainsKey(key))
                    {
                        TargetSettings settings = channelSettings[key];
                        if(settings.LocationX >= 0 && settings.LocationY >= 0)
                            Nodes.Add(new TargetNode(
                                      settings.DeviceType,
                                      settings.ChannelNumber,
                                      settings.ChannelName,
                                      settings.ChannelUnit,
                                      (FontSizeKeys)settings.FontSize,
                                      (TextOrientationKeys)settings.TextOrientation,
                                      settings.LocationX,
                                      settings.LocationY,
                                      settings.IsChannelNameShown));
                    }
                }
            }
            catch (Exception ex)
            {
                Publisher.Publish(this, Strings.TargetConfigImportException, PublishLevels.Error, filePath, ex);
            }
            // After an exception Nodes keeps the nodes added before it failed.
            return Nodes.Count > 0;
        }

        /// <summary>
        /// Returns null when there is no target or the file is missing; otherwise one result per
        /// non-empty line, with isDirty set if any line's IsDirty is set.
        /// </summary>
        public List<ITargetValidationResult> Validate(string filePath, out bool isDirty, out Dictionary<string, string> fileInfos)
        {
            isDirty = false;
            fileInfos = null;
            if (Target == null) return null;

            if (!File.Exists(filePath))
            {
                Publisher.Publish(this, Strings.InvalidPath, PublishLevels.Error, filePath);
                return null;
            }

            fileInfos = GetOptionalFileInfos(filePath);

            var results = new List<ITargetValidationResult>();
            // Read errors are not caught here and reach the caller.
            var lines = File.ReadAllLines(filePath);
            foreach (var line in lines)
            {
                if (string.IsNullOrEmpty(line)) continue;

                TargetValidationResult result;
                ValidateLineEntry(line, out result);
                results.Add(result);
                if (!isDirty) isDirty = result.IsDirty;
            }
            return results;
        }

        /// <summary>
        /// Writes one line per channel 1..MaxNodeCount in the form "n=x;y;font;align;shown //name
        /// //unit", with the device type added only on the first line; channels with no node get
        /// the inactive body.
        /// </summary>
        public override string ToString()
        {
            
            if (!IsExportable || !HasNodes) return string.Empty;

            var stringBuilder = new StringBuilder();
            TargetNode node;
            for (var i = 0; i < Target.MaxNodeCount; i++)
            {
                // first property is the channel number
                stringBuilder.Append(i + DefaultActiveValue).Append(DefaultAssignValue);

                // Each node is cast to TargetNode to read its channel number.
                node = Nodes.Find(n => ((TargetNode) n).ChannelNumber == i + 1) as TargetNode;
                if (node == null)
                {
                    stringBuilder.Append(InactivChannelDescription);
                    stringBuilder.Append(DefaultLineEnding);
                    continue;
                }

                // second property set ist the position x/y
                if (node.TextOrientation == TextOrientationKeys.Left)
                {
                    stringBuilder.Append((int)node.X).Append(DefaultPropertySpeparator).Append((int)node.Y).Append(DefaultPropertySpeparator);
                }
                else
                {
                    // Right-aligned text is stored by its right edge, e.g. X 100 and Width 40
                    // write 140.
                    stringBuilder.Append((int)(node.X + node.Width)).Append(DefaultPropertySpeparator).Append((int)node.Y).Append(DefaultPropertySpeparator);
                }

                // thrid property is the font size
                stringBuilder.Append(ConvertFontSizeKeyToIniValue(node.FontSize)).Append(DefaultPropertySpeparator);

                // fourth property is the orientation
                stringBuilder.Append(ConvertTxtOrientationKeyToIniValue(node.TextOrientation)).Append(DefaultPropertySpeparator);

                // fifth property is if the channel name is shown or not
                stringBuilder.Append(node.IsChannelNameShown ? DefaultActiveValueAsString : DefaultInActiveValueAsString);

                // additional comment for the channel name
                stringBuilder.Append(DefaultCommentSeparator).Append(node.ChannelName);

                // and the units
                stringBuilder.Append(DefaultCommentSeparator).Append(node.ChannelUnit);

                // device type (always behind channel 0)
                if (i == 0 && node.DeviceTypes != TargetKeys.None)
                {
                    // Import reads this fourth comment part and carries it to later lines.
                    stringBuilder.Append(DefaultCommentSeparator).Append(node.DeviceTypes);
                }

                // at the end of each line we need a line ending
                stringBuilder.Append(DefaultLineEnding);
            }

            return stringBuilder.ToString();
        }

        #endregion
    }
}
