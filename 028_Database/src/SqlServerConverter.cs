using System;

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    public static class SqlServerConverter
    {
        /// <summary>
        /// Converts -0 to 0
        /// </summary>
        /// <param name="inputValue"></param>
        /// <returns></returns>
        public static float ConvertFloat(float inputValue)
        {
            if (inputValue == -0)
            {
                return 0;
            }

            return inputValue;
        }

        /// <summary>
        /// Converts -0 to 0
        /// </summary>
        /// <param name="inputValue"></param>
        /// <returns></returns>
        public static double ConvertDouble(double inputValue)
        {
            if (inputValue == -0)
            {
                return 0;
            }

            return inputValue;
        }

        /// <summary>
        /// Converts null to System.DBNull.Value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static object ConvertNullString(string value)
        {
            if (null == value)
            {
                return System.DBNull.Value;
            }

            return value;
        }
    }
}
