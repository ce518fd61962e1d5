namespace Jalvirio.Fdm.Common.BusinessEntities.Linq
{
    /// <summary>
    ///     Holds a shared empty sequence per element type.
    /// </summary>
    /// <typeparam name = "TElement">Element type.</typeparam>
    internal class EmptyEnumerable<TElement>
    {
        /// <summary>
        ///     The empty sequence instance.
        /// </summary>
        public static readonly TElement[] Instance = new TElement[0];
    }
}
