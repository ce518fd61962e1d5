using System;
using System.IO;
using System.Runtime.Serialization;

using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Analysis
{
    public abstract class DataManagerAnalysisBase : ICloneable, IFastSerializer
    {
        internal static int ControlChar = 22;

        #region Construction
        protected DataManagerAnalysisBase()
        {
        }

        protected DataManagerAnalysisBase(DataManagerAnalysisBase orig)
        {
            Mode = orig.Mode;
            Number = orig.Number;
            Interval = orig.Interval;
        }
        #endregion

        #region public properties

        /// <summary>
        ///     BatchController Channel-Input 1 Mode
        /// </summary>
        public DataManagerAnalysisMode Mode { get; internal set; }

        /// <summary>
        ///     BatchController Analysis Number
        /// </summary>
        public byte Number { get; internal set; }

        /// <summary>
        ///     BatchController Analysis Interval
        /// </summary>
        public DataManagerAnalysisIntervals Interval { get; internal set; }

        #endregion

        #region public methods

        /// <summary>
        ///     Serialisiert die Analyseeinstellungen
        /// </summary>
        /// <param name="sw">Der Stream-Writer, auf den die serialisierten Daten geschrieben werden sollen</param>
        public virtual void Serialize(SerializationWriter sw)
        {
            try
            {
                sw.Write((int) Mode);
                sw.Write(Number);
                sw.Write((int) Interval);
            }
            catch (SerializationException)
            {
                // dan't complain
            }
        }

        /// <summary>
        ///     Deserialisiert die Analyseeinstellungen
        /// </summary>
        /// <param name="sr">Der Stream-Reader, von dem die serialisierten Daten gelesen werden sollen</param>
        public virtual void Deserialize(SerializationReader sr)
        {
            try
            {
                Mode = (DataManagerAnalysisMode) sr.ReadInt32();
                Number = sr.ReadByte();
                Interval = (DataManagerAnalysisIntervals) sr.ReadInt32();
            }
            catch (SerializationException)
            {
                // don't complain
            }
        }

        #endregion

        #region Implementation of ICloneable

        /// <summary>
        ///     Erzeugt eine Kopie (einen Klon) der Instanz
        /// </summary>
        /// <returns>Das Clone-Objekt</returns>
        public abstract object Clone();

        #endregion

        #region overriden methods

        /// <summary>
        ///     Liefert einen String, der die Instanz beschreibt.
        /// </summary>
        /// <returns>Ein String</returns>
        public override string ToString()
        {
            return string.Format("Mode: {0}, Number: {1}, Interval: {2}", Mode, Number, Interval);
        }

        #endregion
    }
}
