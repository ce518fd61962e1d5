/*
 * Adds a search bar above the inherited panel content: a timestamp picker with its own Search
 * button and, when the constructor gets true, batch name and batch number boxes, each with a
 * Search button. Each button raises SearchClickHandler with a SearchRecordEventArgs holding only
 * the value that button searches on. Visibility depends on two flags set once in the constructor.
 * HideFiltersOnTitle consults them, so hiding and showing the filters never reveals batch fields
 * that were turned off.
 */
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Resources.SharedUserInterface;
using System;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.GenericSplitter
{
   /// <summary>
   /// User control displaying some search filters and buttons. This is an extension of the GenericSplitterPanel.
   /// </summary>
   public partial class ValuesSplitterPanel : GenericSplitterPanel
   {
      /// <summary>
      /// Raised when one of the search buttons is clicked.
      /// </summary>
      public event EventHandler<SearchRecordEventArgs> SearchClickHandler;

      /// <summary>
      /// Stays false until the end of the constructor, so any HideFiltersOnTitle call made before
      /// the controls are created and labelled is ignored.
      /// </summary>
      private readonly bool m_isIntialized;
      /// <summary>
      /// Remembers the constructor choice; HideFiltersOnTitle only touches the batch controls when
      /// this is true.
      /// </summary>
      private bool m_showBatchSearch;

      /// <summary>
      /// Default constructor
      /// </summary>
      public ValuesSplitterPanel()
         : this(false)
      {
      }

      /// <summary>
      /// The class construtor.
      /// </summary>
      public ValuesSplitterPanel(bool showBatchSearch)
         : base()
      {
         InitializeComponent();

         // Initializes controls' labels and their visibility
         m_batchNameSearch.Text = Resources.SharedUserInterface.Resources.Str_Search;
         m_batchNumberSearch.Text = Resources.SharedUserInterface.Resources.Str_Search;
         m_Search.Text = Resources.SharedUserInterface.Resources.Str_Search;

         m_batchNameLabel.Text = Resources.SharedUserInterface.Resources.Str_BatchName;
         m_batchNumberLabel.Text = Resources.SharedUserInterface.Resources.Str_BatchNumber;

         // Runs after InitializeComponent, so the running culture and the full timestamp format
         // replace the designer's "G" format.
         this.m_Date.CultureInfo = DateTimeFormatter.RunningCulture;
         this.m_Date.CustomFormat = DateTimeFormatter.FullTimestampFormat;

         m_isIntialized = true;
         m_showBatchSearch = showBatchSearch;
         // Sets the visibility of the six batch controls once; later changes go through
         // HideFiltersOnTitle.
         ShowBatchSearchFields(showBatchSearch);

      }

      /// <summary>
      ///  Treat the initial dateTime
      /// </summary>
      public DateTime InitialDateTime
      {
         get
         {
            // An empty picker yields the current time instead of failing the cast.
            object dateObj = m_Date.Value;
            return dateObj == null ? DateTime.Now : (DateTime) dateObj;
         }

         set
         {
            m_Date.Value = value;
         }
      }

      /// <summary>
      /// Show/Hide Google like filters on Title.
      /// </summary>
      /// <param name="hide">If true, hide titles, else show titles.</param>
      public override void HideFiltersOnTitle(bool hide)
      {
         if (m_isIntialized)
         {
            m_Search.Visible = !hide;
            m_Date.Visible = !hide;

            // Without this check, showing the filters again would reveal batch controls that the
            // constructor hid.
            if (m_showBatchSearch)
            {
               m_batchNameLabel.Visible = !hide;
               m_batchNumberLabel.Visible = !hide;
               m_batchName.Visible = !hide;
               m_batchNameSearch.Visible = !hide;
               m_batchNumber.Visible = !hide;
               m_batchNumberSearch.Visible = !hide;
            }
         }
      }

      private void SearchTimeStampButtonClick(object sender, EventArgs args)
      {
         // Only the timestamp is sent. The batch searches below send the trimmed text of their own
         // box and null for the other field, so each search fills exactly one value.
         SearchClickHandler(sender, new SearchRecordEventArgs((DateTime) m_Date.Value));
      }      
      
      private void SearchBatchNameButtonClick(object sender, EventArgs e)
      {
         SearchClickHandler(sender, new SearchRecordEventArgs(m_batchName.Text.Trim(), null));
      }

      private void SearchBatchNumberButtonClick(object sender, EventArgs e)
      {
         SearchClickHandler(sender, new SearchRecordEventArgs(null, m_batchNumber.Text.Trim()));
      }
      
      private void ShowBatchSearchFields(bool showFields)
      {
         m_batchNameLabel.Visible = showFields;
         m_batchNumberLabel.Visible = showFields;
         m_batchName.Visible = showFields;
         m_batchNameSearch.Visible = showFields;
         m_batchNumber.Visible = showFields;
         m_batchNumberSearch.Visible = showFields;
      }
   }
}
