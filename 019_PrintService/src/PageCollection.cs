using System.Collections.Generic;
using System.Drawing.Printing;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Infragistics.Documents.Reports.Graphics;
using Infragistics.Documents.Reports.Report.Projection;

namespace Jalvirio.Fdm.Common.PrintService
{
	/// <summary>
	/// Provides a method for sending a set of pages to a printer
	/// </summary>
	public class PageCollection : IPrintJobContext
	{
		private readonly List<IProjectionPage> _pages = new List<IProjectionPage>();
		private int _currentPageNumber;

		/// <summary>
		/// Creates a new instance
		/// </summary>
		public PageCollection()
		{
		}

		/// <summary>
		/// Creates a new instance
		/// </summary>
		public PageCollection(IProjectionPageCollection collection)
		{
			AddRange(collection);
		}

		/// <summary>
		/// Adds a number of pages to this collection.
		/// </summary>
		/// <param name="collection">The collection of pages to be added</param>
		public void AddRange(IProjectionPageCollection collection)
		{
			if (collection != null)
			{
				_pages.AddRange(collection);
			}
		}

		/// <summary>
		/// Gets the pages collection
		/// </summary>
		public ICollection<IProjectionPage> Pages
		{
			get { return _pages; }
		}

		/// <summary>
		/// Prints the current page.
		/// </summary>
		/// <remarks>Intended to hook up ourselves to the PrintPage event.</remarks>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">the printpage event data</param>
		public void OnPrintPage(object sender, PrintPageEventArgs e)
		{
			if (_pages.Count == 0)
			{
				e.Cancel = true;
				e.HasMorePages = false;
				return;
			}

			if (_currentPageNumber >= _pages.Count)
			{
				_currentPageNumber = 0;
			}

			if ((_currentPageNumber + 1) < Pages.Count)
			{
				//switch portrait/ landscape if new page has other orientation.
				var nextPage = _pages[_currentPageNumber +1];
				if (nextPage.Width > nextPage.Height)
				{
					e.PageSettings.Landscape = true;
				}
				else
				{
					e.PageSettings.Landscape = false;
				}
			}
			var page = _pages[_currentPageNumber];

			Graphics pageGraphics = new Graphics(e.Graphics);
			pageGraphics.SaveState();
			page.Draw(pageGraphics);
			pageGraphics.RestoreState();

			_currentPageNumber += 1;
			e.HasMorePages = _currentPageNumber < _pages.Count;
		}
	}
}
