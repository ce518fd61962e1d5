/*
 * Carries the options for one plant-node selection: the node type and title are fixed by the
 * constructor, while the amount limits, flags and two node collections can be adjusted by the
 * caller afterwards, before the settings are used.
 */
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using System.Collections.ObjectModel;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    public class PlantViewSelectorInfo
    {
        public PlantViewSelectorInfo(PlantNodeType nodeType, string nodeTitle)
        {
            // Type and title have private setters, so these two assignments are the only place
            // they get their values.
            SelectedNodeType = nodeType;
            SelectedNodeTitle = nodeTitle;

            // Defaults: both amount limits start unset (null), time ranges and configuration
            // children are shown, and every other flag is off.
            MaximumAmount = null;
            MinimumAmount = null;
            BelongToSameParent = false;
            // Both collections start empty and have private setters, so they are never null here
            // and callers add or remove nodes in place instead of assigning a new collection.
            CannotSelectNodes = new Collection<IPlantNode>();
            InitialNodes = new Collection<IPlantNode>();
            SameDeviceType = false;
            SameTypeWithCannotSelectNodeTypes = false;
            ShowSerialNumber = false;
            ShowTimeRanges = true;
            ShowConfigurationAsChild = true;
            AutoReplaceNode = false;
            SupportLiveView = false;
        }

        public PlantNodeType SelectedNodeType
        {
            get;
            private set;
        }

        public string SelectedNodeTitle
        {
            get;
            private set;
        }

        public int? MaximumAmount
        {
            get;
            set;
        }

        public int? MinimumAmount
        {
            get;
            set;
        }

        public bool BelongToSameParent
        {
            get;
            set;
        }

        public Collection<IPlantNode> CannotSelectNodes
        {
            get;
            private set;
        }

        public Collection<IPlantNode> InitialNodes
        {
            get;
            private set;
        }

        public bool SameTypeWithCannotSelectNodeTypes
        {
            get;
            set;
        }

        public bool SameDeviceType
        {
            get;
            set;
        }

        public bool ShowSerialNumber
        {
            get;
            set;
        }

        public bool ShowTimeRanges
        {
            get;
            set;
        }

        public bool ShowConfigurationAsChild
        {
            get;
            set;
        }

        public bool AutoReplaceNode
        {
            get;
            set;
        }

        public bool SupportLiveView
        {
            get;
            set;
        }
    }
}
