namespace Jalvirio.Fdm.Common.PrintService
{
    /// <summary>
    /// Implements the <see cref="IDocumentHeader"/> for simple text based header.
    /// </summary>
    internal class SimpleDocumentHeader : IDocumentHeader
    {
        //--------------------------------------------------------------------------------
        // construction
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleDocumentHeader"/> class.
        /// </summary>
        /// <param name="headerText">The header text.</param>
        public SimpleDocumentHeader(string headerText)
        {
            HeaderText = headerText ?? string.Empty;

            int numberOfRows = 1;
            for (int i = 0; i < HeaderText.Length; i++)
            {
                int spaceIndex = HeaderText.IndexOf('\n', i);
                if (spaceIndex == -1)
                {
                    i = HeaderText.Length;
                }
                else
                {
                    numberOfRows++;
                    i = spaceIndex;
                }
            }

            RowCount = numberOfRows;
        }

        //--------------------------------------------------------------------------------
        // public properties
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Gets the header text.
        /// </summary>
        /// <value>The header text.</value>
        public string HeaderText
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets number of header rows to be rendered.
        /// </summary>
        /// <value>The row count.</value>
        public int RowCount
        {
            get;
            private set;
        }
    }
}
