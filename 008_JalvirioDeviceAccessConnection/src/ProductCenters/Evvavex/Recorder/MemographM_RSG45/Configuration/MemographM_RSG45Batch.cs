/*
 * Holds one batch definition: an identifier, a text description and a list of 16-bit group
 * numbers, with cloning and stream serialization. A new or cloned instance always has a non-null
 * group list. Deserialize can replace that list with null when the stream's list is not a List of
 * ushort.
 */
using Jalvirio.Shared.Serialization;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration
{
    public sealed class MemographM_RSG45Batch : ICloneable, IFastSerializer
    {
        #region Constructor

        public MemographM_RSG45Batch()
        {
            Groups = new List<ushort>();
        }

        /// <summary>
        /// Groups always becomes a fresh list, empty when the original's is null, so code working
        /// on a clone need not check it for null.
        /// </summary>
        private MemographM_RSG45Batch(MemographM_RSG45Batch orig)
        {
            Id = orig.Id;
            Description = orig.Description;

            Groups = new List<ushort>();
            if (orig.Groups != null)
            {
                Groups.AddRange(orig.Groups);
            }
        }

        #endregion  // Constructor



        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        public ushort Id
        {
            // Id alone has a public setter. Description and Groups can only be set from within
            // this assembly.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Groups settings.
        /// </summary>
        public List<ushort> Groups
        {
            get;
            internal set;
        }



        #region Conversion

        public object Clone()
        {
            return new MemographM_RSG45Batch(this);
        }

        public override string ToString()
        {
            // The "Category" label shows Description and the "Number" label shows Id.
            return String.Format("Category: {0}, Number: {1}, Groups: {2}",
                Description, Id, Groups);
        }
        
        public void Serialize(SerializationWriter sw)
        {
            try
            {
                // Stream order is Id, Groups, Description, and Deserialize must read them back in
                // exactly that order.
                sw.Write(Id);
                sw.Write(Groups);
                sw.Write(Description);
            }
            catch (SerializationException) { }
        }

        public void Deserialize(SerializationReader sr)
        {
            try
            {
                Id = sr.ReadUInt16();
                Groups = (sr.ReadList<ushort>() as List<ushort>);
                Description = sr.ReadString();
            }
            catch (SerializationException) { }
        }

        #endregion // Conversion
    }
}
