using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// Holds db and server copy of a Group data. ChannelInGroup data and member data (<see cref="IChannelGroup"/> and <see cref="IChannelNumber"/>)
    /// </summary>
    [Serializable]
    public class ChannelGroup : IChannelGroup, IEquatable<IChannelGroup>, IBinaryDataAccess, ISerializable
    {
        private const byte FdmVersionNumber = 1;

        // constructors

        public ChannelGroup()
        {
        }

        #region Properties

        /// <summary>
        /// Database internal Id for identification in database
        /// </summary>
        public long DatabaseId { get; set; }
        /// <summary>
        /// User defined name of this group
        /// </summary>
        public string Name
        {
            get
            {
                if (_name == null)
                {
                    _name = String.Empty;
                }

                return _name;
            }
            set { _name = value; }
        }
        /// <summary>
        /// User selected support group number
        /// </summary>
        public UInt16 Number { get; set; }
        /// <summary>
        /// List of IDs of Channels that are currently part of the group
        /// </summary>
        public IList<IChannelNumber> ChannelInGroup
        {
            get
            {
                if (_channelInGroup == null)
                {
                    _channelInGroup = new List<IChannelNumber>();
                }

                return _channelInGroup;
            }
            set { _channelInGroup = value; }
        }

        #endregion

        /// <summary>
        /// Checks whether this group could be merged into another group.
        /// Uses content for check of <see cref="ChannelGroup"/> and <see cref="ChannelInGroup"/>. 
        /// </summary>
        /// <param name="target">target (server) version of the same group</param>
        /// <returns>true if they can be merged, false if not and errors occur</returns>
        public bool Mergeable(IChannelGroup target)
        {
            if (target == null)
            {
                return false;
            }

            if (ChannelInGroup.Count != target.ChannelInGroup.Count)
            {
                return false;
            }

            foreach (IChannelNumber ch in ChannelInGroup)
            {
                bool found = false;

                foreach (IChannelNumber cn in target.ChannelInGroup)
                {
                    if (ch.Equals(cn))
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

        #region IEquatable

        /// <summary>
        /// Returns true if obj has the same content as this instance.
        /// Uses content for equal check of <see cref="ChannelGroup"/> and <see cref="ChannelInGroup"/>. 
        /// </summary>
        public bool Equals(IChannelGroup other)
        {
            if (other == null)
            {
                return false;
            }

            bool equal = (Name == other.Name) && (Number == other.Number);

            if (!equal)
            {
                return false;
            }

            if (ChannelInGroup.Count != other.ChannelInGroup.Count)
            {
                return false;
            }

            foreach (IChannelNumber ch in ChannelInGroup)
            {
                bool fff = false;

                foreach (IChannelNumber cn in other.ChannelInGroup)
                {
                    if (ch.Equals(cn))
                    {
                        fff = true;
                        break;
                    }
                }

                if (!fff)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        // serialization
        public ChannelGroup(SerializationInfo info, StreamingContext context)
        {
            byte version = info.GetByte("FdmVersionNumber");

            Name = info.GetString("Name");
            Number = info.GetUInt16("Number");

            if (version > 0)
            {
                ChannelInGroup = (IList<IChannelNumber>)info.GetValue("ChannelInGroup", typeof(IList<IChannelNumber>));
            }
        }

        // note: var members are not required to be serialized
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("FdmVersionNumber", FdmVersionNumber);
            info.AddValue("Name", Name);
            info.AddValue("Number", Number);
            info.AddValue("ChannelInGroup", ChannelInGroup);
        }

        private string _name;
        private IList<IChannelNumber> _channelInGroup;

        #region BinaryData helpers

        public void WriteBinaryData(System.IO.BinaryWriter writer)
        {
            if (writer == null)
            {
                return;
            }

            writer.Write(FdmVersionNumber);
            writer.Write(Name);
            writer.Write(Number);
        }

        public void ReadBinaryData(System.IO.BinaryReader reader)
        {
            if (reader == null)
            {
                return;
            }

            byte version = reader.ReadByte();


            Name = reader.ReadString();
            Number = reader.ReadUInt16();
        }

        #endregion
    }
}
