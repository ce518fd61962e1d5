using System;
using System.Collections.Generic;
using System.Reflection;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    /// <summary>
    /// Helper class for attribute operations
    /// </summary>
    public class AutomaticAttributeHelper
    {
        /// <summary>
        /// Gets query specific query
        /// </summary>
        /// <param name="obj">Object definition</param>
        /// <param name="queryKey">Requested Query Key</param>
        /// <param name="dbKey">Requested DB Key</param>
        /// <param name="name">Element Name</param>
        /// <returns>String consisting of query or NULL if not found</returns>
        public static string GetCommand(object obj, AutomaticQueryAttribute.QueryKeys queryKey, AutomaticQueryAttribute.DatabaseKeys dbKey, string name)
        {
            if (obj == null)
            {
                return null;
            }
            return GetCommand(obj.GetType(), queryKey, dbKey, name);
        }

        /// <summary>
        /// Gets command from type
        /// </summary>
        /// <param name="t">Type to get query from</param>
        /// <param name="queryKey">Requested Qeury Key</param>
        /// <param name="dbKey">Requested DB Key</param>
        /// <param name="name">Element Name</param>
        /// <returns>String containing query or NULL if not found</returns>
        public static string GetCommand(Type t, AutomaticQueryAttribute.QueryKeys queryKey, AutomaticQueryAttribute.DatabaseKeys dbKey, string name)
        {
            if (t == null || queryKey == AutomaticQueryAttribute.QueryKeys.Invalid || dbKey == AutomaticQueryAttribute.DatabaseKeys.Invalid)
            {
                return null;
            }

            object[] attrs = t.GetCustomAttributes(typeof(AutomaticQueryAttribute), false);

            // Iterate looking for requested query
            foreach (AutomaticQueryAttribute attr in attrs)
            {
                // If found, return it
                if (attr.DatabaseKey == dbKey && attr.QueryKey == queryKey && (attr.Name != null ? attr.Name.Equals(name) : name == null))
                {
                    return attr.Query;
                }
            }

            // Query Not Found, Return Null
            return null;
        }

        /// <summary>
        /// Gets Command associated with a given type from query
        /// </summary>
        /// <param name="t">Type to get query from</param>
        /// <param name="queryKey">Requested Qeury Key</param>
        /// <param name="dbKey">Requested DB Key</param>
        /// <returns>string containing SQL Query</returns>
        public static string GetCommand(Type t, AutomaticQueryAttribute.QueryKeys queryKey, AutomaticQueryAttribute.DatabaseKeys dbKey)
        {
            if (t == null || queryKey == AutomaticQueryAttribute.QueryKeys.Invalid || dbKey == AutomaticQueryAttribute.DatabaseKeys.Invalid)
            {
                return null;
            }

            object[] attrs = t.GetCustomAttributes(typeof(AutomaticQueryAttribute), false);

            // Iterate looking for requested query
            foreach (AutomaticQueryAttribute attr in attrs)
            {
                // If found, return it
                if (attr.DatabaseKey == dbKey && attr.QueryKey == queryKey)
                {
                    return attr.Query;
                }
            }

            // Query Not Found, Return Null
            return null;
        }

        /// <summary>
        /// Gets Command associated with a given object from query
        /// </summary>
        /// <param name="obj">Object to get query from</param>
        /// <param name="queryKey">Requested Qeury Key</param>
        /// <param name="dbKey">Requested DB Key</param>
        /// <returns>string containing SQL Query</returns>
        public static string GetCommand(object obj, AutomaticQueryAttribute.QueryKeys queryKey, AutomaticQueryAttribute.DatabaseKeys dbKey)
        {
            if (obj == null)
            {
                return null;
            }
            return GetCommand(obj.GetType(), queryKey, dbKey);
        }

        /// <summary>
        /// Gets parameter names from query
        /// </summary>
        /// <param name="obj">Object definition</param>
        /// <param name="queryKey">Requested QEURY Key</param>
        /// <param name="dbKey">Requested DB Key</param>
        /// <returns>List of parameter names, empty if the query is not found</returns>
        public static List<string> GetParamNames(object obj, AutomaticQueryAttribute.QueryKeys queryKey, AutomaticQueryAttribute.DatabaseKeys dbKey)
        {
            if (obj == null)
            {
                return new List<string>();
            }

            // all the params
            List<string> ret = new List<string>();
            object[] attrs = obj.GetType().GetCustomAttributes(typeof(AutomaticQueryAttribute), false);

            // Iterate looking for requested query
            foreach (AutomaticQueryAttribute attr in attrs)
            {
                // If found, return it's params
                if (attr.DatabaseKey == dbKey && attr.QueryKey == queryKey)
                {
                    ret.AddRange(attr.Params.Split(';'));
                    return ret;
                }
            }
            return new List<string>();
        }

        /// <summary>
        /// Gets key param name (Key field of database)
        /// </summary>
        /// <param name="obj">Object definition</param>
        /// <returns>NULL if not found, otherwise definition</returns>
        public static string GetKeyParamName(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            PropertyInfo[] props = obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            for (int i = 0; i < props.Length; i++)
            {
                AutomaticFieldAttribute[] attrs = (AutomaticFieldAttribute[])props[i].GetCustomAttributes(typeof(AutomaticFieldAttribute), false);
                if (attrs.Length > 0)
                {
                    // If the value is not null, and the IsKey value is set in the attribute, return it
                    object o = props[i].GetValue(obj, null);

                    if (o != null)
                    {
                        if (attrs[0].IsKey)
                        {
                            return attrs[0].Name;
                        }
                    }
                }
            }
            return null;
        }

    }
}
