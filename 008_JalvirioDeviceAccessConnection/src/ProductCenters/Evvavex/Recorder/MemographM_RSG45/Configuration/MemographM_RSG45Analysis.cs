/*
 * Holds a device's analysis block: a list of analysis entries plus a 32-bit placeholder value. It
 * can be duplicated and can be written to or read from a fast-serialization stream. Clone goes
 * through the private copy constructor. Serialize and Deserialize must keep the same field order
 * so a stored stream reads back correctly.
 */
using Jalvirio.Shared.Serialization;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration
{
    public sealed class MemographM_RSG45Analysis : ICloneable, IFastSerializer
    {
        #region Constructor

        public MemographM_RSG45Analysis()
        {
        }


        /// <summary>
        /// Gives the clone its own list instance, so adding or removing entries on the copy leaves
        /// the original's list unchanged. A null list on the original stays null here.
        /// </summary>
        private MemographM_RSG45Analysis(MemographM_RSG45Analysis orig)
        {
            if (orig.AnalysisInfos != null)
            {
                AnalysisInfos = new List<AnalysisInfo>(orig.AnalysisInfos);
            }

            Dummy = orig.Dummy;
        }

        #endregion  // Constructor



        /// <summary>
        /// Contains the analysis informtaion.
        /// </summary>
        public List<AnalysisInfo> AnalysisInfos
        {
            get;
            internal set;
        }

        /// <summary>
        /// Thsi value is u32, but it is never has been used.
        /// </summary>
        public uint Dummy
        {
            get;
            internal set;
        }



        #region Conversion

        public object Clone()
        {
            return new MemographM_RSG45Analysis(this);
        }

        public override string ToString()
        {
            return String.Format("AnalysisInfos: {0}, Dummy: {1}",
                AnalysisInfos, Dummy);
        }

        public void Serialize(SerializationWriter sw)
        {
            try
            {
                // Dummy is written before the list, and Deserialize reads them in that order.
                // Swapping either side would misalign every later value in the stream.
                sw.Write(Dummy);
                sw.Write(AnalysisInfos);
            }
            catch (SerializationException) { }
        }

        public void Deserialize(SerializationReader sr)
        {
            try
            {
                Dummy = sr.ReadUInt32();
                // The "as" cast yields null instead of throwing when the returned object is not a
                // List of AnalysisInfo.
                AnalysisInfos = (sr.ReadList<MemographM_RSG45.Configuration.AnalysisInfo>() as List<MemographM_RSG45.Configuration.AnalysisInfo>);
            }
            catch (SerializationException) { }
        }

        #endregion // Conversion
    }
}
