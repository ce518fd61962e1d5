/*
 * Keeps a map from a small byte id to a 32-bit sequence number and converts it between a text
 * marker and two output forms. parseLastMarker reads a text marker and update sets a single entry,
 * both into the same sorted map. ToString and ToBinArray render that map, and GetSeqNr reads from
 * it. Parsing adds to or overwrites the entries already held and never removes any, so Clear must
 * be called first for a fresh marker. Ids must be below MaxLbId.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Probenehmer
{
    public class LastUpdateMarkerHelper
    {
        protected const char LastUpdateMarkerSeparator = ';';
        protected const char LbIdSeqNrSeparator = '-';
        protected const char KeyToNumberSeparator = '_';

        protected const string LbIdKey = "LbId";
        protected const string SeqNrKey = "SeqNr";

        protected const byte MaxLbId = 40;

        public const Byte LbIdInvalid = 0xff;

        /// <summary>
        /// Sorted by id, so both output forms list entries in ascending id order.
        /// </summary>
        private SortedDictionary<Byte, UInt32> m_lbIdSeqNrDict;

        private EventLogger m_Logger = null;

        public LastUpdateMarkerHelper(EventLogger logger)
        {
            m_Logger = logger;
            m_lbIdSeqNrDict = new SortedDictionary<Byte, uint>();
        }

        ~LastUpdateMarkerHelper()
        {
        }

        public void parseLastMarker(string lastUpdateMarker)
        {
            char[] splitChars = { LastUpdateMarkerSeparator };

            // A leading or trailing separator yields empty segments, which GetLbIdAndSeqNr turns
            // into LbIdInvalid so they are skipped.
            string[] lbIdSeqNrStrArray = lastUpdateMarker.Split(splitChars);

            foreach(var str in lbIdSeqNrStrArray)
            {
                if (MaxLbId < m_lbIdSeqNrDict.Count)
                {
                    m_Logger.Error(GetType().Name + ".parseLastupdateMarkerString : too many entries in last update marker string, ignoring: " + str);
                    continue;
                }

                Byte lbId = LbIdInvalid;
                UInt32 seqNr = 0;

                GetLbIdAndSeqNr(str, ref lbId, ref seqNr );
                // LbIdInvalid (0xff) also exceeds MaxLbId, so the sentinel can never be stored as
                // a real id.
                if (LbIdInvalid != lbId)
                {
                    if (MaxLbId > lbId)
                    {
                        m_lbIdSeqNrDict[lbId] = seqNr;
                    }
                    else
                    {
                        m_Logger.Error("LastUpdateMarkerHelper.parseLastMarker: lbId: " + lbId + "is too high, max allowed: " + MaxLbId);
                    }
                }

            }
            m_Logger.Info(GetType().Name+".parseLastupdateMarkerString: parsed lbIdSeqNrDict: " + ToString());
        }

        public void update(Byte lbId, UInt32 seqNr )
        {
            if (MaxLbId > lbId)
            {
                // Overwrites any sequence number already held for this id.
                m_lbIdSeqNrDict[lbId] = seqNr;
            }
            else
            {
                m_Logger.Error("LastUpdateMarkerHelper.update: lbId: " + lbId + "is too high, max allowed: " + MaxLbId);
            }
        }

        public override string ToString()
        {
            var lastMarker = new StringBuilder();

            // Every entry is followed by a separator as well, so {1:5, 7:9} gives
            // ";LbId_1-SeqNr_5;LbId_7-SeqNr_9;" and an empty map gives ";".
            lastMarker.Append(LastUpdateMarkerSeparator);

            foreach( var kpair in m_lbIdSeqNrDict )
            {
                lastMarker.Append(LbIdKey);
                lastMarker.Append(KeyToNumberSeparator);
                lastMarker.Append(kpair.Key);
                lastMarker.Append(LbIdSeqNrSeparator);
                lastMarker.Append(SeqNrKey);
                lastMarker.Append(KeyToNumberSeparator);
                lastMarker.Append(kpair.Value);
                lastMarker.Append(LastUpdateMarkerSeparator);

            }

            return lastMarker.ToString();
        }

        public Byte[] ToBinArray()
        {
            var lastMarker = new List<Byte>();

            foreach (var kpair in m_lbIdSeqNrDict)
            {
                lastMarker.Add(kpair.Key);
                // Each entry takes 5 bytes: the id, then the number in the platform's byte order,
                // for example id 2 and number 1 give 02 01 00 00 00 on a little-endian machine.
                lastMarker.AddRange(BitConverter.GetBytes(kpair.Value));
            }

            if (0 == lastMarker.Count)
            {
                // An empty map still yields one byte, the same character the text form uses as its
                // separator.
                lastMarker.Add(0x3b );      // ascii semicolon
            }

            return lastMarker.ToArray();
        }

        /// <summary>
        /// Returns false and leaves seqNr untouched when the id has no entry.
        /// </summary>
        public bool GetSeqNr(byte lbId, ref uint seqNr)
        {
            bool foundMarker = false;

            if (m_lbIdSeqNrDict.ContainsKey(lbId))
            {
                foundMarker = true;
                seqNr = m_lbIdSeqNrDict[lbId];
            }

            return foundMarker;
        }

        public void Clear()
        {
            m_lbIdSeqNrDict.Clear();
        }

        /// <summary>
        /// "LbId_3-SeqNr_17" splits on '-' into "LbId_3" and "SeqNr_17", giving id 3 and number 17.
        /// The text before each '_' is not checked. A missing number part leaves seqNr at 0.
        /// </summary>
        private void GetLbIdAndSeqNr(string lbIdSeqNrStr, ref byte lbId, ref UInt32 seqNr)
        {
            lbId = LbIdInvalid;
            seqNr = 0;

            if (string.IsNullOrEmpty(lbIdSeqNrStr))
            {
                return;
            }

            char[] splitChar = { LbIdSeqNrSeparator };
            char[] numberChar = { KeyToNumberSeparator };

            string[] lbIdSeqNrPair = lbIdSeqNrStr.Split(splitChar);

            if (2 == lbIdSeqNrPair.Length)
            {
                string[] lbIdKeyPair = lbIdSeqNrPair[0].Split( numberChar, StringSplitOptions.None );
                if(2 == lbIdKeyPair.Length)
                {
                    // Byte.Parse throws on text that is not a number or is above 255. Nothing here
                    // catches that, so the exception propagates out of parseLastMarker.
                    lbId = Byte.Parse(lbIdKeyPair[1]);
                }
                string[] seqNrKeyPair = lbIdSeqNrPair[1].Split( numberChar, StringSplitOptions.None );
                if(2 == seqNrKeyPair.Length)
                {
                    seqNr = UInt32.Parse(seqNrKeyPair[1]);
                }
            }

        }

    }
}
