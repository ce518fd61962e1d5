/*
 * Provides a wizard header whose designer-built layout holds a title image, a title label, a logo
 * and two extended labels. Setting ExtendedText or ExtendedTitle stores the text and calls
 * UpdateHeader, which swaps the plain title for the two extended labels whenever either text is
 * non-empty. Double-clicks on the child controls are raised again as the panel's own DoubleClick.
 * Tooltip infos created along the way are kept and disposed with the control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolTip;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard
{
   public partial class HeaderPanel : UserControl
   {

      /// <summary>
      /// Holds each tooltip info UpdateHeader creates so Dispose can release them; entries are only
      /// added, so every update with long text adds one more.
      /// </summary>
      private readonly IList<IDisposable> _disposables = new List<IDisposable>();

      public HeaderPanel()
      {
         this.InitializeComponent();
      }

      public string ExtendedText
      {
         get { return this._extendedText.Text; }
         set
         {
            this._extendedText.Text = value;
            this.UpdateHeader();
         }
      }

      public string ExtendedTitle
      {
         get { return this._extendedHeader.Text; }
         set
         {
            this._extendedHeader.Text = value;
            this.UpdateHeader();
         }
      }

      public object Logo
      {
         get { return this._logoPictureBox.Image; }
         set { this._logoPictureBox.Image = value; }
      }

      public string TitleText
      {
         get { return this._title.Text; }
         set { this._title.Text = value; }
      }

      public Image Image
      {
         get { return this._titleImage.Image; }
         set { this._titleImage.Image = value; }
      }

      /// <summary>
      /// Either text alone switches modes, e.g. ExtendedTitle "Step 2" with empty ExtendedText
      /// hides the title and shows both extended labels.
      /// </summary>
      private void UpdateHeader()
      {
         var extendedHeader = !string.IsNullOrEmpty(this.ExtendedText) || !string.IsNullOrEmpty(this.ExtendedTitle);

         if (extendedHeader)
         {
            this._title.Visible = false;
            this._extendedHeader.Visible = true;
            this._extendedText.Visible = true;

            // A 250-character text gets a tooltip with the full text, because the label trims its
            // display at word boundaries.
            if (this.ExtendedText.Length > 200)
            {
               var toolTipInfo =
                  new UltraToolTipInfo(this.ExtendedText, ToolTipImage.Default, null, DefaultableBoolean.Default);
               this._disposables.Add(toolTipInfo);
               this._toolTipManager.SetUltraToolTip(this._extendedText, toolTipInfo);
            }
         }
         else
         {
            this._title.Visible = true;
            this._extendedHeader.Visible = false;
            this._extendedText.Visible = false;
            // Removing the tooltip on leaving extended mode stops an old long text from still
            // showing.
            this._toolTipManager.SetUltraToolTip(this._extendedText, null);
         }
      }

      private void HandlerHeaderPanelDoubleClick(object sender, EventArgs e)
      {
         // Raising it on the panel lets one handler fire whichever child was double-clicked.
         this.OnDoubleClick(EventArgs.Empty);
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (this.components != null)
            {
               this.components.Dispose();
            }

            foreach (var disposable in this._disposables)
            {
               disposable.Dispose();
            }
         }
         base.Dispose(disposing);
      }
   }
}
