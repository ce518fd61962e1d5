/*
 * Extends automatic visualization templates after a device readout brings in configurations the
 * device did not have before. UpdateTemplates matches the after-readout configurations against the
 * before-readout ones by DatabaseId, splitting them into new and already known ones. It collects
 * the automatic templates that reference a known configuration and, for each, builds an updated
 * clone carrying template data for one new configuration. That data is derived through
 * TemplateUpdater from the template data of the template's youngest configuration, where
 * ConfigurationComparer orders configurations by their recorded time range. Depending on the
 * AutomaticJobTemplateUpdate option, the clone either overwrites the stored template under its old
 * id or is saved as a new node that takes over the automatic template references.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TemplateResources = Jalvirio.Fdm.Common.Resources.TemplateService.Resources;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.TemplateService
{
    public class AutomaticTemplateUpdater
    {
        private readonly IDatabaseService _databaseService;
        /// <summary>
        /// Device state before the readout; only its configuration DatabaseIds are read, to decide
        /// which after-readout configurations are new.
        /// </summary>
        private readonly IDevice _deviceBeforeReadout;
        /// <summary>
        /// Device state after the readout; its configurations are the ones added to templates, and
        /// its DatabaseId goes into each created template data.
        /// </summary>
        private readonly IDevice _deviceAfterReadout;
        private readonly IAccessControlService _accessControlService;
        private readonly IAuditTrailService _auditTrailService;
        private readonly ITopologyService _topologyService;
        private readonly IOptionService _optionService;
        private readonly EventLogger _logger = EventLogger.Instance;

        public AutomaticTemplateUpdater(IDevice deviceBeforeReadout, IDevice deviceAfterReadout, IDatabaseService databaseService, IAccessControlService accessControlService, IAuditTrailService auditTrailService, ITopologyService topologyService, IOptionService optionService)
        {
            _deviceBeforeReadout = deviceBeforeReadout;
            _deviceAfterReadout = deviceAfterReadout;
            _databaseService = databaseService;
            _accessControlService = accessControlService;
            _auditTrailService = auditTrailService;
            _topologyService = topologyService;
            _optionService = optionService;
        }

        /// <summary>
        /// Returns without touching anything when the readout added no configuration, or when no
        /// automatic template references a configuration that existed before. The template service
        /// is created only after both checks pass and is disposed when the loop ends.
        /// </summary>
        public void UpdateTemplates()
        {
            // get configurations
            IList<IConfiguration> newConfigurations;
            IList<IConfiguration> oldConfigurations;
            SplitConfigurations(out newConfigurations, out oldConfigurations);

            // are there any new configurations?
            if (newConfigurations.Count == 0)
            {
                return;
            }

            // get all templates
            IList<Int64> existingTemplateIds = GetInvolvedAutomaticTemplateIds(oldConfigurations);
            if (existingTemplateIds.Count == 0)
            {
                // no templates found
                return;
            }

            // get templateservice
            using (TemplateService templateService = new TemplateService(_databaseService, _accessControlService, _auditTrailService, _topologyService))
            {
                // Refresh runs once before the loop, so every node lookup, creation and update
                // below works against the service's refreshed state.
                templateService.Refresh();

                // Each template is handled on its own, and one that cannot be loaded or extended
                // is skipped without stopping the rest.
                foreach (Int64 templateId in existingTemplateIds)
                {
                    CreateUpdatedTemplate(templateService, templateId, newConfigurations);
                }
            }
        }

        /// <summary>
        /// Collects the ids of templates that reference any configuration known before the readout
        /// and that also appear in the automatic template list. Each id is kept once even when
        /// several old configurations share a template, so each template is updated at most once
        /// per run.
        /// </summary>
        private IList<Int64> GetInvolvedAutomaticTemplateIds(IList<IConfiguration> oldConfigurations)
        {
            var structuralDatabaseLayer = _databaseService.StructuralDatabaseLayer;
            List<Int64> involvedTemplateIds = new List<Int64>();

            // get all automatic templates
            var auto = _databaseService.AutomaticDatabaseLayer;
            // Every automatic template id; the per-configuration template ids below are filtered
            // against this list.
            List<Int64> automaticTemplates = auto.GetAutomaticVisualizationTemplates();

            // get all involved automatic templateids
            foreach (IConfiguration configuration in oldConfigurations)
            {
                IList<Int64> templateIds = structuralDatabaseLayer.GetTemplateIdsForConfiguration(configuration.DatabaseId);
                foreach (Int64 templateId in templateIds)
                {
                    // check if template is automatic template
                    if (automaticTemplates.Contains(templateId))
                    {
                        if (!involvedTemplateIds.Contains(templateId))
                        {
                            involvedTemplateIds.Add(templateId);
                        }
                    }
                }
            }

            return involvedTemplateIds;
        }

        /// <summary>
        /// Matches by DatabaseId rather than by position, so the two devices may list a different
        /// number of configurations in any order. Example: before-readout ids {1, 2} and
        /// after-readout ids {1, 2, 3} give old {1, 2} and new {3}. A configuration present only in
        /// the before-readout device lands in neither list, and both lists hold the after-readout
        /// instances.
        /// </summary>
        private void SplitConfigurations(out IList<IConfiguration> newConfigurations, out IList<IConfiguration> oldConfigurations)
        {
            newConfigurations = new List<IConfiguration>();
            oldConfigurations = new List<IConfiguration>();

            // iterate over all configurations and check, if they are present in the old device
            foreach (IConfiguration newConfiguration in _deviceAfterReadout.Configurations)
            {
                // iterate over all configurations in old device (consider, that the number of configurations might not be exactly equal)
                bool newFound = true;
                foreach (IConfiguration existingConfiguration in _deviceBeforeReadout.Configurations)
                {
                    // compare ids
                    if (newConfiguration.DatabaseId == existingConfiguration.DatabaseId)
                    {
                        // exisitng configuration
                        oldConfigurations.Add(newConfiguration);
                        newFound = false;
                        break;
                    }
                }

                // add to new configurations
                if (newFound)
                {
                    newConfigurations.Add(newConfiguration);
                }
            }
        }

        /// <summary>
        /// Loads the stored template, builds an extended clone and applies it according to the
        /// AutomaticJobTemplateUpdate option. A template that is missing or is not an
        /// IVisualizationTemplate is logged and skipped. An option value other than the two handled
        /// cases leaves the template as it is.
        /// </summary>
        private void CreateUpdatedTemplate(ITemplateService templateService, long existingTemplateId, IList<IConfiguration> newConfigurations)
        {
            // get template
            var oldTemplate = _databaseService.StructuralDatabaseLayer.GetVisualizationTemplate(existingTemplateId) as IVisualizationTemplate;
            if (oldTemplate == null)
            {
                _logger.Error("AutomaticTemplateUpdater::CreateUpdatedTemplate: Template with id " + existingTemplateId + "not found.");
                return;
            }

            // create updated template
            var newTemplate = CreateUpdatedTemplate(oldTemplate, newConfigurations, _deviceAfterReadout);

            // template not valid to updated
            if (newTemplate == null)
            {
                // Null means no new configuration produced usable template data, so the stored
                // template stays unchanged.
                return;
            }

            switch (_optionService.AutomaticJobTemplateUpdate)
            {
                case TemplateUpdateBehavior.RedirectToNewTemplate:
                    // save new template in new node
                    RedirectToNewTemplate(templateService, existingTemplateId, newTemplate);
                    break;

                case TemplateUpdateBehavior.UpdateTemplate:
                    // update existing template (IDs have to be preserved)
                    UpdateExistingTemplate(templateService, existingTemplateId, newTemplate);
                    break;
            }
        }

        private void UpdateExistingTemplate(ITemplateService templateService, long existingTemplateId, IVisualizationTemplate newTemplate)
        {
            // The clone takes the stored template's id, so the update replaces that template
            // instead of adding one.
            newTemplate.Id = existingTemplateId;
            templateService.UpdateVisualizationTemplate(newTemplate);
        }

        /// <summary>
        /// Saves the updated template as a new node under the root node and redirects the automatic
        /// template references from the old template id to it. The old template's own node is left
        /// in place; only a node that already carries the target name is removed.
        /// </summary>
        private void RedirectToNewTemplate(ITemplateService templateService, long existingTemplateId, IVisualizationTemplate newTemplate)
        {
            // split existing updated templates from new ones
            string updatedTemplate = string.Format(CultureInfo.InvariantCulture, TemplateResources.Str_UpdatedTemplate, string.Empty);
            // newTemplate is a clone of the stored template, so this yields its name with the
            // updated-template decoration stripped. As a result, updating an already updated
            // template applies the decoration once instead of stacking it.
            string oldTemplateName = newTemplate.Name.Replace(updatedTemplate, string.Empty);   // get name of previous template

            // additionally, check if we want to update an updated template
            // modify name accordingly
            string templateNameExtended = string.Format(CultureInfo.InvariantCulture, TemplateResources.Str_UpdatedTemplate, oldTemplateName);
            // Names are capped at 60 characters, with the excess cut from the end, which can drop
            // part of the decoration or the base name.
            if (templateNameExtended.Length > 60)
            {
                // brute force cut off
                templateNameExtended = templateNameExtended.Remove(60);
            }
            newTemplate.Name = templateNameExtended;

            // get parent for new template
            var parentNode = templateService.RootNode;

            // find node for this old template and refactor
            var foundNode = templateService.GetTemplateNodeByName(templateNameExtended);
            // A node that already holds the target name, for example from an earlier run, is
            // renamed with a DELETE prefix before the new node is created, so the two never share
            // the name. It is removed only after the automatic ids point to the new template.
            if (foundNode != null)
            {
                string foundNodeNewName = string.Format(CultureInfo.InvariantCulture, "DELETE{0}", foundNode.Name);
                if (foundNodeNewName.Length > 60)
                {
                    foundNodeNewName = foundNodeNewName.Remove(60);
                }
                templateService.RenameNode(foundNode, foundNodeNewName);
            }

            // save template (with update name)
            var newTemplateNode = templateService.CreateTemplateNode(parentNode, templateNameExtended, newTemplate);
            // On failure the renamed node stays in place and the automatic ids still refer to the
            // old template.
            if (newTemplateNode == null)
            {
                _logger.Error("AutomaticTemplateUpdater::CreateUpdatedTemplate: Cannot create template node.");
                return;
            }

            // re-set automatic ids
            _databaseService.AutomaticDatabaseLayer.ReplaceAutomaticTemplateIds(existingTemplateId, newTemplateNode.VisualizationTemplateRef);
            
            // remove node
            if (foundNode != null)
            {
                templateService.RemoveNode(foundNode);
            }
        }

        /// <summary>
        /// Returns a clone of oldTemplate with template data added for one new configuration, or
        /// null when none applies. Configurations are tried from the end of the list backwards, and
        /// ones already referenced by the template are skipped. The method returns after the first
        /// one for which TemplateUpdater yields data. Example: for new configurations [A, B] where
        /// B has no mappable channel, B yields null, A is tried next and, if it maps, is the one
        /// added.
        /// </summary>
        private IVisualizationTemplate CreateUpdatedTemplate(IVisualizationTemplate oldTemplate, IList<IConfiguration> newConfigurations, IDevice deviceAfterReadout)
        {
            // clone old template and add new configurations
            IVisualizationTemplate newTemplate = (IVisualizationTemplate)oldTemplate.Clone();

            // add new TemplateData from new configurations
            for (int i = newConfigurations.Count - 1; i >= 0; i--)
            {
                IConfiguration newConfiguration = newConfigurations[i];

                // search for TemplateData with same configuration; if already present, skip
                bool templateDataNotPresent = true;
                foreach (ITemplateData templateData in newTemplate.TemplateData)
                {
                    if (templateData.ConfigurationDatabaseId == newConfiguration.DatabaseId)
                    {
                        templateDataNotPresent = false;
                        break;
                    }
                }

                // create new TemplateData, set ConfigurationRef
                if (!templateDataNotPresent)
                {
                    // templateData with current configuration already present in template
                    continue;
                }

                // search for youngest configuration in template to copy from
                var templatePattern = GetYoungestConfigurationFromTemplate(newTemplate, deviceAfterReadout);
                // Null here means the template has no template data at all, so there is nothing to
                // copy from and the template is not updated.
                if (templatePattern == null)
                {
                    return null;
                }

                // Validate and transform batch settings and channels.
                var newData = TemplateUpdater.CreateNewTemplateData(newConfiguration, deviceAfterReadout, templatePattern.Configuration, templatePattern.TemplateData, newTemplate.IsReportTemplate);
                // Null data means the report type or no channel could be mapped, so the loop moves
                // on to the next configuration.
                if (newData != null)
                {
                    // set flag ForceUpdateOfConfigurationData
                    // Note: templateData.CanBeDeleted = false should match the flag 'ForceUpdateOfConfigurationData'.
                    foreach (ITemplateData templateData in newTemplate.TemplateData)
                    {
                        // Flags existing template data that cannot be deleted. This runs before
                        // the new data is added, so the new entry does not get the flag here.
                        if (templateData.CanBeDeleted == false)
                        {
                            templateData.Flags |= TemplateDataFlags.ForceUpdateOfConfigurationData;
                        }
                    }

                    newTemplate.TemplateData.Add(newData);
                    return newTemplate;
                }
            }

            return null;
        }

        /// <summary>
        /// This class represents a template data and its parent configuration.
        /// </summary>
        private class TemplateDataPattern
        {
            /// <summary>
            /// The template's configuration.
            /// May be null if there are no configurations in template.
            /// </summary>
            public IConfiguration Configuration { get; set; }

            /// <summary>
            /// The template data.
            /// </summary>
            public ITemplateData TemplateData { get; set; }
        }

        /// <summary>
        /// Picks the template data to copy from: among the template's data whose configuration
        /// still exists in the after-readout device, the entry for the latest configuration by
        /// ConfigurationComparer. If none match a device configuration, the template's last data is
        /// used with a null Configuration, which makes TemplateUpdater skip batch setting
        /// migration. Null is returned only for a template without any template data.
        /// </summary>
        private TemplateDataPattern GetYoungestConfigurationFromTemplate(IVisualizationTemplate template, IDevice deviceAfterReadout)
        {
            // get configurations
            var configurations = new List<IConfiguration>();
            foreach (ITemplateData templateData in template.TemplateData)
            {
                // search configuration in current device
                foreach (IConfiguration configurationInDevice in deviceAfterReadout.Configurations)
                {
                    if (configurationInDevice.DatabaseId == templateData.ConfigurationDatabaseId)
                    {
                        configurations.Add(configurationInDevice);
                    }
                }
            }

            // sort configurations
            ConfigurationComparer comparer = new ConfigurationComparer(_databaseService);
            // The sort is ascending, so the youngest configuration ends up last. A configuration
            // referenced by several template data entries appears more than once, which does not
            // change which configuration is last.
            configurations.Sort(comparer);

            // search the youngest configuration in current device and use it as template for copying
            var youngestConfiguration = configurations.Count > 0 ? configurations[configurations.Count - 1] : null;
            if (youngestConfiguration != null)
            {
                foreach (ITemplateData templateData in template.TemplateData)
                {
                    // search youngest configuration's template data
                    if (templateData.ConfigurationDatabaseId == youngestConfiguration.DatabaseId)
                    {
                        // The first template data referring to the youngest configuration is
                        // taken.
                        return new TemplateDataPattern
                        {
                            Configuration = youngestConfiguration,
                            TemplateData = templateData
                        };
                    }
                }
            }

            // use last template data without configuration
            if (template.TemplateData.Count > 0)
            {
                return new TemplateDataPattern
                {
                    TemplateData = template.TemplateData[template.TemplateData.Count - 1]
                };
            }

            // no template data found
            return null;
        }

        /// <summary>
        /// This class compares configurations 
        /// </summary>
        private class ConfigurationComparer : IComparer<IConfiguration>
        {
            private readonly IDatabaseService _databaseService;

            public ConfigurationComparer(IDatabaseService databaseService)
            {
                _databaseService = databaseService;
            }

            /// <summary>
            /// Orders configurations oldest first: nulls first, then configurations without a known
            /// range by Number and DatabaseId, then ranged ones by stop time, start time, Number
            /// and DatabaseId. Example: X stopping at 10:00 and Y at 12:00 gives a negative result,
            /// so Y sorts later and counts as younger whatever their start times.
            /// </summary>
            public int Compare(IConfiguration x, IConfiguration y)
            {
                // handle nulls
                if (x == null && y == null)
                {
                    return 0;
                }
                if (x == null)
                {
                    return -1;
                }
                if (y == null)
                {
                    return 1;
                }

                // get configuration ranges
                IPeriod XRange = GetConfigurationRange(x);
                IPeriod YRange = GetConfigurationRange(y);

                // get configuration numbers
                if (XRange == null && YRange == null)
                {
                    // order by configurationNumber
                    int comparison = x.Number.CompareTo(y.Number);
                    if (comparison != 0)
                    {
                        return comparison;
                    }
                    // order by databaseId
                    return x.DatabaseId.CompareTo(y.DatabaseId);
                }
                // A configuration without a range sorts before any configuration that has one.
                if (XRange == null)
                {
                    return -1;
                }
                if (YRange == null)
                {
                    return 1;
                }

                // order by stop time
                int stopComparison = XRange.StopTime.CompareTo(YRange.StopTime);
                if (stopComparison != 0)
                {
                    return stopComparison;
                }

                // order by start time
                int startComparison = XRange.StartTime.CompareTo(YRange.StartTime);
                if (startComparison != 0)
                {
                    return startComparison;
                }

                // order by config number
                int numberComparison = x.Number.CompareTo(y.Number);
                if (numberComparison != 0)
                {
                    return numberComparison;
                }

                // order by databaseId
                return x.DatabaseId.CompareTo(y.DatabaseId);
            }

            /// <summary>
            /// Null stands for an unknown range. It is returned when the database layer is
            /// unavailable or the lookup throws a DatabaseException, so such configurations fall
            /// back to ordering by number instead of failing the sort.
            /// </summary>
            private IPeriod GetConfigurationRange(IConfiguration configuration)
            {
                if (!_databaseService.IsDatabaseLayerAvailable)
                {
                    return null;
                }
                try
                {
                    return _databaseService.StructuralDatabaseLayer.GetConfigurationRange(configuration);
                }
                catch (DatabaseException)
                {
                    return null;
                }
            }
        }
    }
}
