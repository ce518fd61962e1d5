/*
 * Narrows the culture list offered by the base culture converter to specific cultures: each
 * culture whose IsNeutralCulture is true is dropped, and the rest keep their original order.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace RenbeTra.SmartFieldPackEditor
{
    public class CultureInfoConverter : System.ComponentModel.CultureInfoConverter
    {
        /// <summary>
        /// Starts from the base list, so the cultures it supplies for this context are the only
        /// candidates.
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            TypeConverter.StandardValuesCollection cultures = base.GetStandardValues(context);
            List<CultureInfo> neutralCultures = new List<CultureInfo>();

            foreach (CultureInfo culture in cultures)
            {
                if (!culture.IsNeutralCulture)
                {
                    neutralCultures.Add(culture);
                }
            }
            return new TypeConverter.StandardValuesCollection(neutralCultures);
        }     
    }
}
