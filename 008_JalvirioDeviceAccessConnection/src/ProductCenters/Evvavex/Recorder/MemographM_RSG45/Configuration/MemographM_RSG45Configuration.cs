/*
 * Top-level configuration for this recorder model, adding groups, limits, batches, analysis,
 * external water values, messages and application settings to the shared recorder configuration.
 * Cloning duplicates each child object and each list element by calling its own Clone.
 * Serialization writes the base class's data first, then the child parts in a fixed order.
 * Deserialize reads them back in that same order, so the two methods must change together.
 * GetSubType derives a sub-type key from a program name.
 */
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.Shared.Serialization;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration
{
    public sealed class MemographM_RSG45Configuration : RecorderBasicConfiguration2
    {
        #region Constructor

        /// <summary>
        /// Only the four lists start out empty. Analysis, ExternalWater and ApplicationSettings
        /// stay null until set or deserialized, so code reading them must allow for null.
        /// </summary>
        public MemographM_RSG45Configuration()
        {
            Groups = new List<MemographM_RSG45Group>();
            Messages = new List<MemographM_RSG45Message>();
            Batches = new List<MemographM_RSG45Batch>();
            Limits = new List<MemographM_RSG45Limit>();
        }

        /// <summary>
        /// Groups stays null when the original's is null, while Limits, Batches and Messages always
        /// become new lists. Every element and object goes through Clone with an "as" cast, which
        /// yields null if Clone returns another type.
        /// </summary>
        private MemographM_RSG45Configuration(MemographM_RSG45Configuration orig)
            : base(orig)
        {
            if (orig.Groups != null)
            {
                Groups = new List<MemographM_RSG45Group>();
                orig.Groups.ForEach(group => { Groups.Add(group.Clone() as MemographM_RSG45Group); });
            }
            if (orig.Analysis != null)
            {
                Analysis = orig.Analysis.Clone() as MemographM_RSG45Analysis;
            }

            Limits = new List<MemographM_RSG45Limit>();
            if (orig.Limits != null)
            {
                orig.Limits.ForEach(limit => { Limits.Add(limit.Clone() as MemographM_RSG45Limit); });
            }

            Batches = new List<MemographM_RSG45Batch>();
            if (orig.Batches != null)
            {
                orig.Batches.ForEach(batch => { Batches.Add(batch.Clone() as MemographM_RSG45Batch); });
            }
            if (orig.ExternalWater != null)
            {
                ExternalWater = orig.ExternalWater.Clone() as MemographM_RSG45ExternalWater;
            }
            if (orig.ApplicationSettings != null)
            {
                ApplicationSettings = orig.ApplicationSettings.Clone() as MemographM_RSG45ApplicationSettings;
            }

            Messages = new List<MemographM_RSG45Message>();
            if (orig.Messages != null)
            {
                orig.Messages.ForEach(message => { Messages.Add(message.Clone() as MemographM_RSG45Message); });
            }
        }

        #endregion  // Constructor



        public MemographM_RSG45Analysis Analysis
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the Groups settings.
        /// </summary>
        public List<MemographM_RSG45Group> Groups
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the Limits settings.
        /// </summary>
        public List<MemographM_RSG45Limit> Limits
        {
            get;
            internal set;
        }

        public List<MemographM_RSG45Batch> Batches
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets or sets the configuration of external water values. External water values will be used for measuring welnevannce.
        /// </summary>
        public MemographM_RSG45ExternalWater ExternalWater
        {
            get;
            internal set;
        }


        /// <summary>
        /// Gets the Messages settings.
        /// </summary>
        public List<MemographM_RSG45Message> Messages
        {
            get;
            internal set;
        }



        public MemographM_RSG45ApplicationSettings ApplicationSettings
        {
            get;
            internal set;
        }



        /// <summary>
        /// Returns None for a null or empty name, or one shorter than three characters; otherwise
        /// it switches on the third character. The switch holds only a default branch, so every
        /// name maps to None. For example, "AB" fails the length test, and "ABC" reaches the switch
        /// with 'C' and falls to default.
        /// </summary>
        internal static DeviceClientBase.DeviceSubTypeKeys GetSubType(string programName)
        {
            if (String.IsNullOrEmpty(programName) || programName.Length < 3)
            {
                return DeviceClientBase.DeviceSubTypeKeys.None;
            }

            char c = programName[2];
            switch (c)
            {
                default:
                    return DeviceClientBase.DeviceSubTypeKeys.None;
            }
        }



        #region Conversion

        public override object Clone()
        {
            return new MemographM_RSG45Configuration(this);
        }

        public override string ToString()
        {
            // Only Groups is added to the base text; the other child parts do not appear.
            return String.Format("{0}, Groups: {1}", base.ToString(), Groups);
        }

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                // The base data comes first in the stream. Deserialize calls base.Deserialize at
                // the same point so both sides stay aligned.
                base.Serialize(sw);

                sw.Write(Groups);
                sw.Write(Limits);
                sw.Write(Batches);
                // Single objects go through WriteObject and lists through Write. Deserialize pairs
                // these with ReadObject and ReadList in the same sequence.
                sw.WriteObject(Analysis);
                sw.WriteObject(ExternalWater);
                sw.Write(Messages);
                sw.WriteObject(ApplicationSettings);
            }
            catch (SerializationException) { }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);

                Groups = (sr.ReadList<MemographM_RSG45.Configuration.MemographM_RSG45Group>() as List<MemographM_RSG45.Configuration.MemographM_RSG45Group>);
                Limits = sr.ReadList<MemographM_RSG45Limit>() as List<MemographM_RSG45Limit>;
                Batches = sr.ReadList<MemographM_RSG45Batch>() as List<MemographM_RSG45Batch>;
                // ReadObject is given the concrete type. The "as" cast leaves the property null if
                // the result is of another type.
                Analysis = sr.ReadObject(typeof(MemographM_RSG45Analysis)) as MemographM_RSG45Analysis;
                ExternalWater = sr.ReadObject(typeof(MemographM_RSG45ExternalWater)) as MemographM_RSG45ExternalWater;
                Messages = sr.ReadList<MemographM_RSG45Message>() as List<MemographM_RSG45Message>;
                ApplicationSettings = sr.ReadObject(typeof(MemographM_RSG45ApplicationSettings)) as MemographM_RSG45ApplicationSettings;
            }
            catch (SerializationException) { }
        }

        #endregion // Conversion
    }
}
