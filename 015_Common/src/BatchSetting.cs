using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// Represents an explicit ordering of the analog and digital input signals to the Batch collection. 
    /// </summary>
    [Serializable]
    public class BatchSetting : IBatchSetting
    {
        private const Byte FdmVersionNumber = 0;

        private IList<IChannelGroup> _groups;
        private String _description;

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="BatchSetting"/> class.
        /// </summary>
        public BatchSetting()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BatchSetting"/> class using serialized data.
        /// </summary>
        /// <param name="info">Holds the serialized object data about the batch setting.</param>
        /// <param name="context">Describes the source and destination of the serialized stream specified by info.</param>
        protected BatchSetting(SerializationInfo info, StreamingContext context)
        {
            DataIntegrity = (DataIntegrityType) info.GetValue("DataIntegrity", typeof (DataIntegrityType));
            Number = info.GetUInt16("Number");
            _description = info.GetString("Description");
            Flags = info.GetInt32("Flags");
            _groups = (IList<IChannelGroup>)info.GetValue("Groups", typeof(IList<IChannelGroup>));
        }
        #endregion

        #region IBusinessEntity Members

        /// <summary>
        /// Gets or sets the database id.
        /// </summary>
        /// <value>The database id.</value>
        /// <returns>The database id.</returns>
        public Int64 DatabaseId { get; set; }

        /// <summary>
        /// Gets or sets the data integrity.
        /// </summary>
        /// <value>The data integrity.</value>
        /// <returns>The data integrity.</returns>
        public DataIntegrityType DataIntegrity { get; set; }

        #endregion

        #region IBatchSetting Members

        /// <summary>
        /// Gets or sets the batch setting number.
        /// </summary>
        /// <value>The batch setting number.</value>
        /// <returns>The batch setting number.</returns>
        public UInt16 Number { get; set; }

        /// <summary>
        /// Gets or sets the description of the batch setting.
        /// </summary>
        /// <value>The description of the batch setting.</value>
        /// <returns>The descirption of the batch setting.</returns>
        public String Description
        {
            get { return _description ?? (_description = string.Empty); }
            set { _description = value; }
        }

        /// <summary>
        /// Gets or sets the flags representing opaque constant bit field values to be used by the application.
        /// </summary>
        /// <value>The flags.</value>
        /// <returns>The flags.</returns>
        public Int32 Flags { get; set; }

        /// <summary>
        /// Adds to this batch setting the range of channel groups.
        /// </summary>
        /// <param name="groups">The channel groups to be added.</param>
        public void AddRange(ICollection<IChannelGroup> groups)
        {
            if (_groups == null)
            {
                _groups = new List<IChannelGroup>(groups.Count);
            }
            foreach (var group in groups)
            {
                _groups.Add(group);
            }
        }

        /// <summary>
        /// Gets the channel groups of this batch setting.
        /// </summary>
        /// <value>The channel groups of this batch setting.</value>
        /// <returns>The channel groups of this batch setting.</returns>
        public IList<IChannelGroup> Groups
        {
            get { return _groups ?? (_groups = new List<IChannelGroup>()); }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="BatchSetting"/> flags is a group setting.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance flags is a group setting is; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsGroupSetting
        {
            get { return Flags == -1; }
        }

        /// <summary>
        /// Determines whether the specified target batch setting is mergeable.
        /// </summary>
        /// <param name="target">The target batch setting.</param>
        /// <returns>
        /// 	<c>true</c> if the specified target is mergeable; otherwise, <c>false</c>.
        /// </returns>
        public Boolean Mergeable(IBatchSetting target)
        {
            if (target == null)
            {
                return false;
            }

            Boolean basic = 
                DataIntegrity == target.DataIntegrity &&
                Number == target.Number &&
                Description == target.Description &&
                Flags == target.Flags;
            if (!basic)
            {
                return false;
            }

            if (Groups.Count != target.Groups.Count)
            {
                return false;
            }
            foreach(var sourceGroup in Groups)
            {
                var found = false;
                foreach (var targetGroup in target.Groups)
                {
                    if (sourceGroup.Mergeable(targetGroup))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region IEquatable<IBatchSetting> Members

        /// <summary>
        /// Indicates whether the current <see cref="IBatchSetting"/> is equal to another <see cref="IBatchSetting"/>.
        /// </summary>
        /// <param name="other">An <see cref="IBatchSetting"/> to compare with this <see cref="IBatchSetting"/>.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        public Boolean Equals(IBatchSetting other)
        {
            if (other == null)
            {
                return false;
            }
            
            Boolean basic = 
                DataIntegrity == other.DataIntegrity &&
                Number == other.Number &&
                Description == other.Description &&
                Flags == other.Flags;
            if (!basic)
            {
                return false;
            }

            if (Groups.Count != other.Groups.Count)
            {
                return false;
            }
            foreach (var sourceGroup in Groups)
            {
                var found = false;

                foreach (var destGroup in other.Groups)
                {
                    if (sourceGroup.Equals(destGroup))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region ISerialized Members

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
        /// <exception cref="ArgumentNullException"><paramref name="info"/></exception>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("FdmVersionNumber", FdmVersionNumber);
            info.AddValue("DataIntegrity", DataIntegrity);
            info.AddValue("Number", Number);
            info.AddValue("Description", Description);
            info.AddValue("Flags", Flags);
            info.AddValue("Groups", Groups);
        }

        #endregion
    }
}
