using System.Collections.Generic;
using System.Linq;

namespace Jalvirio.Fdm.Common.BusinessEntities.Linq
{
    /// <summary>
    ///     Grouped elements.
    /// </summary>
    /// <typeparam name = "TKey">Key type.</typeparam>
    /// <typeparam name = "TElement">Element type.</typeparam>
    internal class Grouping<TKey, TElement> : List<TElement>, IGrouping<TKey, TElement>
    {
        #region Properties

        /// <summary>
        ///     Gets the grouped key.
        /// </summary>
        public TKey Key { get; set; }

        #endregion
    }
}
