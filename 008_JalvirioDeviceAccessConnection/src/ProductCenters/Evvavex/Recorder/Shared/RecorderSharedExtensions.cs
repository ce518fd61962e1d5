using System;
using System.Collections.Generic;
using System.Linq;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared
{
    public static class RecorderSharedExtensions
    {        
        /// <summary>
        /// Reverse,the byte array should has lower order byte first.  
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public static Byte[] Reverse(this Byte[] array)
        {
            List<byte> byteList = new List<byte>(array);
            byteList.Reverse();
            return byteList.ToArray();
        }

        /// <summary>
        /// Find the Channel by its channel number
        /// </summary> 
        /// <param name="val"></param>
        /// <param name="chNr">Channel Number</param>
        /// <returns></returns>
        public static IDeviceChannel GetByNr(this List<IDeviceChannel> val, Int16 chNr)
        {
            for (int i = 0; i < val.Count; i++)
            {
                if (val[i].Number == chNr)
                {
                    return val[i];
                }
            }

            return null;
        }
        
        /// <summary>
        /// Find the Channel by its channel number and Type,
        /// this is to avoid error for if reports with same channel numbers but different types 
        /// </summary>
        public static IDeviceChannel GetByTypeAndNr(this List<IDeviceChannel> val, Type t, Int16 chNr)
        {
            for (int i = 0; i < val.Count; i++)
            {
                if (val[i].GetType() == t && val[i].Number == chNr)
                {
                    return val[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Set the Time Range of the reports, start: begin, end: end
        /// </summary> 
        /// <param name="reports"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns>true,if reports support this function, false: others</returns>
        public static bool SetTimeRange(this List<IDeviceReport> reports, DateTime begin, DateTime end)
        {
            bool bRet = true;
            for (int i = 0; i < reports.Count; i++)
            {
                if (!(reports[i] is DeviceReportBase))
                {
                    bRet = false;
                    continue;
                }

                ((DeviceReportBase)reports[i]).Begin = begin;
                ((DeviceReportBase)reports[i]).End = end;
            }
            return bRet;
        } 

        /// <summary>
        /// Get Channel Count by given type
        /// </summary> 
        public static Byte GetChannelCount(this List<IDeviceChannel> reports, Type type)
        { 
            Byte byteCount = 0;
            for (int i = 0; i < reports.Count; i++)
            {
                if (reports[i].GetType() == type)
                {
                    byteCount++;
                }
            }

            return byteCount;
        } 

        /// <summary>
        /// Find the group by its number
        /// </summary>
        public static MemographMGroup GetGroupById(this List<MemographMGroup> groups, int id)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].Number == id)
                {
                    return groups[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Find the group by its number
        /// </summary>
        public static EcographAGroup GetGroupById(this List<EcographAGroup> groups, int id)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].Number == id)
                {
                    return groups[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Find the group by its number
        /// </summary>
        public static EcographGroup GetGroupById(this List<EcographGroup> groups, int id)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].Number == id)
                {
                    return groups[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Find the group by its number
        /// </summary>
        public static MemographGroup GetGroupById(this List<MemographGroup> groups, int id)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].Number == id)
                {
                    return groups[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Find the group by its number
        /// </summary>
        public static MemographSGroup GetGroupById(this List<MemographSGroup> groups, int id)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].Number == id)
                {
                    return groups[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Find the group by its number
        /// </summary>
        public static EcographTGroup GetGroupById(this List<EcographTGroup> groups, int id)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].Number == id)
                {
                    return groups[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Find the group by its number
        /// </summary>
        public static EcographT_RSG35Group GetGroupById(this List<EcographT_RSG35Group> groups, int id)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].Number == id)
                {
                    return groups[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Find the group by its number
        /// </summary>
        public static MemographM_RSG45Group GetGroupById(this List<MemographM_RSG45Group> groups, int id)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].Number == id)
                {
                    return groups[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Find the group by its number
        /// </summary>
        public static EcographCGroup GetGroupById(this List<EcographCGroup> groups, int id)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].Number == id)
                {
                    return groups[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Find the data block by its number
        /// </summary>
        public static IDeviceDataBlock GetBlockByNumber(this List<IDeviceDataBlock> dataBlocks, uint number)
        {
            for (int i = 0; i < dataBlocks.Count; i++)
            {
                if (dataBlocks[i].Number == number)
                {
                    return dataBlocks[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Find the data block by the id of its device configuration
        /// </summary>
        public static IDeviceDataBlock GetBlockByConfig(this List<IDeviceDataBlock> dataBlocks, uint configId)
        {
            for (int i = 0; i < dataBlocks.Count; i++)
            {
                if (dataBlocks[i].DeviceConfiguration != null && dataBlocks[i].DeviceConfiguration.Id == configId)
                {
                    return dataBlocks[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Add all items whose keys are not yet contained
        /// </summary>
        public static Dictionary<string, DeviceClientException> AddRange(this Dictionary<string, DeviceClientException> dict, Dictionary<string, DeviceClientException> addItems)
        {
            if (dict == null || addItems == null)
            {
                return dict;
            }

            foreach (KeyValuePair<string, DeviceClientException> item in addItems)
            {
                if (!dict.ContainsKey(item.Key))
                {
                    dict.Add(item.Key, item.Value);
                }
            }

            return dict;
        }
    } // RecorderSharedExtensions
}
