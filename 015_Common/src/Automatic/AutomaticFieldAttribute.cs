/*
 * Declares a property attribute that maps an entity property to a database column by name and
 * DbType, with flags for auto, reference, save-reference and key handling.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    using System;
    using System.Data;


    /// <summary>
    /// AllowMultiple lets a single property carry several of these mappings.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class AutomaticFieldAttribute : System.Attribute
    {
        /// <summary>
        /// Every chained constructor runs this first: only SaveRef starts true, while IsRef, IsAuto
        /// and IsKey start false.
        /// </summary>
        public AutomaticFieldAttribute()
        {
            IsRef = false;
            SaveRef = true;
            IsAuto = false;
            IsKey = false;
        }

        public AutomaticFieldAttribute(string name, DbType dbType)
            : this()
        {
            Name = name;
            DbType = dbType;
        }

        /// <summary>
        /// IsAuto is set after the chained constructors have applied Name, DbType and the false
        /// default.
        /// </summary>
        public AutomaticFieldAttribute(string name, DbType dbType, bool isAuto)
            : this(name, dbType)
        {
            IsAuto = isAuto;
        }

        /// <summary>
        /// Gets or sets the automatic field name.
        /// </summary>
        /// <value>
        /// The automatic field name.
        /// </value>
        public string Name
        {
            get;
            set;
        }
        public string Alias
        {
            set;
            get;
        }
        public bool IsAuto
        {
            get;
            set;
        }
        public bool IsRef
        {
            set;
            get;
        }
        public bool SaveRef
        {
            set;
            get;
        }
        public bool IsKey
        {
            set;
            get;
        }
        public DbType DbType
        {
            set;
            get;
        }



    }
}
