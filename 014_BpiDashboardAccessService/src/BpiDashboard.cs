/*
 * Wraps one deserialized dashboard entry as an IDashboard with read-only properties, and compares
 * dashboards field by field.
 */
namespace Jalvirio.Fdm.Common.BpiDashboardAccessService
{
    using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;
    using System;

    public class BpiDashboard : IDashboard, IEquatable<IDashboard>
    {
        public BpiDashboard(DashboardListDashboard xsdDashboard)
        {
            // These defaults stay when the entry is null: empty strings and a freshly generated
            // GUID as Id, so two such dashboards are not expected to compare equal.
            HasOwner = false;
            Owner = string.Empty;
            Name = string.Empty;
            Id = Guid.NewGuid().ToString();
            ModifiedAt = string.Empty;

            if (xsdDashboard != null)
            {
                // Boolean.Parse accepts only "True" or "False" in any letter case, with
                // surrounding whitespace allowed; it throws on null or other text such as "1".
                HasOwner = Boolean.Parse(xsdDashboard.isUserDashboard);
                Name = xsdDashboard.name;
                Owner = xsdDashboard.owner;
                Id = xsdDashboard.objectUId;
                ModifiedAt = xsdDashboard.modifiedAt;
            }
        }

        public bool HasOwner
        {
            get;
            private set;
        }

        public string Id
        {
            get;
            private set;
        }

        public string Owner
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public string ModifiedAt
        {
            get;
            private set;
        }

        /// <summary>
        /// Every field, ModifiedAt included, must match with ordinal string comparison, so a
        /// dashboard re-read after an edit no longer equals its earlier copy.
        /// </summary>
        public bool Equals(IDashboard other)
        {
            return other != null &&
                Id.Equals(other.Id) &&
                ModifiedAt.Equals(other.ModifiedAt) &&
                HasOwner == other.HasOwner &&
                Owner.Equals(other.Owner) &&
                Name.Equals(other.Name);
        }
    }
}
