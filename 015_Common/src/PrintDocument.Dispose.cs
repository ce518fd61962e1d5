namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// Disposal half of <see cref="PrintDocument"/>.
    /// </summary>
    public partial class PrintDocument
    {
        /// <summary>
        /// Releases the Infragistics document.
        /// </summary>
        /// <param name="disposing"><c>true</c> when called from <see cref="Dispose()"/>.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && Document != null)
            {
                Document.Dispose();
                Document = null;
            }
        }
    }
}
