/*
 * Keeps, for each pane-group key, whether that group is expanded, and stores the list as XML.
 * Lookups and updates match keys case-insensitively under the invariant culture, and every update
 * or removal writes the whole list at once through Save. Load replaces the list in memory with the
 * file's contents. It first tries the path PathUtilities.GetLoadFile yields, then the same file
 * name under the local application data folder, while Save writes to the folder from
 * PathUtilities.GetSavePath. Exceptions inside the try blocks of Load and Save are logged and not
 * rethrown, so the list keeps its earlier contents when reading fails.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using EH.Fdm.Common.Branding.Properties;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
    using Resources = global::EH.Fdm.Common.Branding.Properties.Resources;

    /// <summary>
    /// Because PaneGroups carries XmlElement, each entry is written as its own PaneGroups element
    /// directly under the TaskPane root, with GroupKey and IsExpanded as attributes.
    /// </summary>
    [XmlRoot("TaskPane", IsNullable = false)]
    public class TaskPaneSettings
    {
        private List<PaneGroup> m_PaneGroups;

        /// <summary>
        /// The property has no setter, so on reading XmlSerializer fills the list that the
        /// parameterless constructor created.
        /// </summary>
        [XmlElement("PaneGroups", IsNullable = false)]
        public List<PaneGroup> PaneGroups
        {
            get
            {
                return m_PaneGroups;
            }
        }

        public TaskPaneSettings()
        {
            m_PaneGroups = new List<PaneGroup>();
        }

        /// <summary>
        /// Returns the flag of the first group whose key matches ignoring case, and true for a key
        /// never stored, so groups start expanded. Example: with "Alarms" stored as false, "ALARMS"
        /// gives false and "Trends" gives true.
        /// </summary>
        public bool IsPaneGroupExpanded(string paneGroupKey)
        {
            foreach (var paneGroup in m_PaneGroups)
            {
                if (string.Compare(paneGroup.GroupKey, paneGroupKey, System.StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return paneGroup.IsExpanded;
                }
            }

            // Preset
            return true;
        }
        /// <summary>
        /// Only the first matching entry is changed, and an unknown key is appended. The file is
        /// rewritten on every call; if that write fails, the failure is only logged and the change
        /// stays in memory.
        /// </summary>
        public void UpdatePaneGroup(string paneGroupKey, bool isExpanded)
        {
            bool existsAlready = false;
            foreach (var paneGroup in m_PaneGroups)
            {
                if (string.Compare(paneGroup.GroupKey, paneGroupKey, System.StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    paneGroup.IsExpanded = isExpanded;
                    existsAlready = true;
                    break;
                }
            }

            if (!existsAlready)
            {
                m_PaneGroups.Add(new PaneGroup(paneGroupKey, isExpanded));
            }
            Save();
        }
        /// <summary>
        /// Removes only the first case-insensitive match, and saves even when no key matched, which
        /// rewrites the file with the same list.
        /// </summary>
        public void RemovePaneGroup(string paneGroupKey)
        {
            for (int i = 0; i < m_PaneGroups.Count; i++)
            {
                if (string.Compare(m_PaneGroups[i].GroupKey, paneGroupKey, System.StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    m_PaneGroups.RemoveAt(i);
                    break;
                }
            }
            Save();
        }

        public void Load()
        {
            EventLogger ml_Logger = EventLogger.Instance;
            bool userFileUsed = false;
            try
            {
                var path = PathUtilities.GetLoadFile(Resources.SettingsPath, Resources.TaskPaneSettingsFileName);

                // When no file exists at the path GetLoadFile names, the same file name under the
                // local application data folder is tried instead.
                if (!System.IO.File.Exists(path) != false)
                {
                    var localAppData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                    var folder = System.IO.Path.Combine(localAppData, Resources.SettingsPath);
                    path = System.IO.Path.Combine(folder, Resources.TaskPaneSettingsFileName);

                    userFileUsed = true;
                }

                if (System.IO.File.Exists(path))
                {
                    var serializer = new XmlSerializer(typeof(TaskPaneSettings));

                    // The reader refuses DTDs and resolves no external resources. A document with
                    // a DTD makes reading throw, and that ends in the general catch below with the
                    // list unchanged.
                    using (var fs = new System.IO.FileStream(path, System.IO.FileMode.Open))
                    using (var reader = XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        // Only the list is kept from the deserialized object.
                        m_PaneGroups = ((TaskPaneSettings)serializer.Deserialize(reader)).PaneGroups;
                    }

                    // Create a new file with default values if the settings have been loaded from the
                    // default location (may be a read only installation directory).
                    // This is done because local app data does not exist (session switch).
                    if (userFileUsed)
                    {
                        Save();
                    }
                }
                else
                {
                    // When neither file exists, the current list is written; on a fresh object
                    // that list is empty, so this creates a settings file with no groups.
                    Save();
                }
            }
            catch (System.IO.IOException pi_IOException)
            {
                ml_Logger.Error(pi_IOException);
            }
            catch (System.Security.SecurityException pi_SecurityException)
            {
                ml_Logger.Error(pi_SecurityException);
            }
            catch (System.NotSupportedException pi_NotSupportedException)
            {
                ml_Logger.Error(pi_NotSupportedException);
            }
            catch (System.UnauthorizedAccessException pi_UnauthorizedAccessException)
            {
                ml_Logger.Error(pi_UnauthorizedAccessException);
            }
            catch (System.InvalidOperationException pi_InvalidOperationException)
            {
                ml_Logger.Error(pi_InvalidOperationException);
            }
            catch (System.Exception pi_Exception)
            {
                ml_Logger.Error(pi_Exception);
            }
        }

        public void Save()
        {
            EventLogger ml_Logger = EventLogger.Instance;
            // GetSavePath is called before the try, so an exception it throws reaches the caller
            // instead of being logged.
            var folder = PathUtilities.GetSavePath(Resources.SettingsPath);
            try
            {
                if (!System.IO.Directory.Exists(folder))
                {
                    System.IO.Directory.CreateDirectory(folder);
                }
                var path = System.IO.Path.Combine(folder, Resources.TaskPaneSettingsFileName);
                var serializer = new XmlSerializer(typeof(TaskPaneSettings));

                // XmlWriter.Create replaces any existing file at this path with the full current
                // list.
                using (var writer = XmlWriter.Create(path))
                {
                    serializer.Serialize(writer, this);
                }
            }
            catch (System.IO.IOException pi_IOException)
            {
                ml_Logger.Error(pi_IOException);
            }
            catch (System.UnauthorizedAccessException pi_UnauthorizedAccessException)
            {
                ml_Logger.Error(pi_UnauthorizedAccessException);
            }
            catch (System.NotSupportedException pi_NotSupportedException)
            {
                ml_Logger.Error(pi_NotSupportedException);
            }
            catch (System.Security.SecurityException pi_SecurityException)
            {
                ml_Logger.Error(pi_SecurityException);
            }
            catch (System.Exception pi_Exception)
            {
                ml_Logger.Error(pi_Exception);
            }
        }

    }

    [XmlRoot("PaneGroup", IsNullable = false)]
    public class PaneGroup
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create entries while reading.
        /// </summary>
        public PaneGroup()
        {
        }

        public PaneGroup(string groupKey, bool isExpanded)
        {
            GroupKey = groupKey;
            IsExpanded = isExpanded;
        }

        [XmlAttribute("GroupKey")]
        public string GroupKey { get; set; }

        [XmlAttribute("IsExpanded")]
        public bool IsExpanded { get; set; }
    }
}
