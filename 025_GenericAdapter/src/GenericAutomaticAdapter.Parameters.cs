using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

namespace Jalvirio.Fdm.Database.GenericAdapter
{
    /// <summary>
    /// Automatic Adapter: the parameter values of an entity.
    /// </summary>
    public sealed partial class GenericAutomaticAdapter
    {
        /// <summary>
        /// Gets the values of the entity fields named by the query parameters.
        /// A reference field gives the id of the referenced object, an enumeration its number.
        /// </summary>
        /// <param name="obj">Entity Object</param>
        /// <param name="paramNames">Parameter names of the query</param>
        /// <param name="dbKey">Database Type</param>
        /// <returns>Parameter name and value, in the order of the parameter names</returns>
        private static IDictionary<string, object> GetParamValuesByName(IAutomaticEntity obj, List<string> paramNames, AutomaticQueryAttribute.DatabaseKeys dbKey)
        {
            var fields = new Dictionary<string, KeyValuePair<AutomaticFieldAttribute, object>>();
            foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                var atts = (AutomaticFieldAttribute[])property.GetCustomAttributes(typeof(AutomaticFieldAttribute), true);
                if (atts.Length > 0 && atts[0].Name != null && !fields.ContainsKey(atts[0].Name))
                    fields.Add(atts[0].Name, new KeyValuePair<AutomaticFieldAttribute, object>(atts[0], property.GetValue(obj, null)));
            }

            var values = new Dictionary<string, object>();
            foreach (string name in paramNames)
            {
                KeyValuePair<AutomaticFieldAttribute, object> field;
                if (values.ContainsKey(name) || !fields.TryGetValue(name, out field))
                    continue;

                object value = field.Value;
                if (value != null && field.Key.IsRef)
                {
                    PropertyInfo idProperty = value.GetType().GetProperty("Id") ?? value.GetType().GetProperty("DatabaseId");
                    value = idProperty != null ? idProperty.GetValue(value, null) : null;
                }
                else if (value is Enum)
                    value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
                else if (value is bool && dbKey == AutomaticQueryAttribute.DatabaseKeys.Oracle)
                    value = (bool)value ? 1 : 0;

                if (value != null && field.Key.DbType == DbType.Int16 && !(value is bool))
                    value = Convert.ToInt16(value);
                values.Add(name, value ?? DBNull.Value);
            }
            return values;
        }
    }
}
