using System;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Infragistics.Win.Printing;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// Default <see cref="IPrintDocument"/> implementation.
    /// </summary>
    public partial class PrintDocument : IPrintDocument, IDisposable
    {
        private readonly IPrintJobContext _printJobContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintDocument"/> class.
        /// </summary>
        /// <param name="document">The Infragistics document.</param>
        /// <param name="printJobContext">The print job context.</param>
        public PrintDocument(UltraPrintDocument document, IPrintJobContext printJobContext)
        {
            Document = document;
            _printJobContext = printJobContext;
        }

        /// <summary>
        /// Gets the document.
        /// </summary>
        public UltraPrintDocument Document { get; private set; }

        #region IDisposable implementation
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion
    }
}
