using System;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Infragistics.Win.Misc;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard
{
   /// <summary>
   ///   Wraps a DefaultButton with an Infragistics Button (UltraButton)
   /// </summary>
   internal sealed class WizardDefaultButton : UltraButton
   {

      #region Private Fields

      private readonly DefaultButton m_defaultButton;
      private readonly IToolBarButtonInfo m_toolBarButton;

      #endregion

      #region Constructors

      /// <summary>
      ///   Constructs a wrapper for a DefaultButton
      /// </summary>
      /// <param name="defaultButton">the button to wrap</param>
      /// <param name="toolBarButtonInfo">Information about the button if it is on the toolbar</param>
      /// <param name="buttonImage">Image to use on the buttons</param>
      public WizardDefaultButton(DefaultButton defaultButton, IToolBarButtonInfo toolBarButtonInfo, Image buttonImage)
      {
         this.m_defaultButton = defaultButton;
         this.m_toolBarButton = toolBarButtonInfo;

         // Handle
         this.m_defaultButton.EnabledChanged += this.OnButtonEnabledChanged;
         this.m_defaultButton.VisibleChanged += this.OnButtonVisibleChanged;
         this.m_defaultButton.ButtonTextChanged += this.OnButtonTextChanged;
         this.m_defaultButton.ButtonImageChanged += this.OnButtonImageChanged;
         this.m_defaultButton.WidthChanged += this.OnButtonWidthChanged;

         // Set initial values
         this.Text = defaultButton.Text;
         this.MinimumSize = new Size(defaultButton.Width, 23);
         this.AutoSize = true;

         //Buttons in a toolbar look better with images on them.
         this.Appearance.Image = buttonImage;
      }

      #endregion

      #region Event Handling

      /// <summary>
      ///   SizeChanged
      /// </summary>
      private void OnButtonWidthChanged(object sender, EventArgs e)
      {
         var originalSize = this.Size;
         this.AutoSize = false;
         this.MinimumSize = new Size(this.m_defaultButton.Width, originalSize.Height);
         this.Size = new Size(this.m_defaultButton.Width, originalSize.Height);
         this.AutoSize = true;
      }

      /// <summary>
      ///   Image changed
      /// </summary>
      private void OnButtonImageChanged(object sender, EventArgs e)
      {
         this.Appearance.Image = this.m_defaultButton.Image;
      }

      /// <summary>
      ///   Enabled state changed
      /// </summary>
      private void OnButtonEnabledChanged(object sender, EventArgs e)
      {
         this.Enabled = this.m_defaultButton.Enabled;
         if (this.m_toolBarButton != null)
         {
            this.m_toolBarButton.Enabled = this.m_defaultButton.Enabled;
         }
      }

      /// <summary>
      ///   Visibility changed
      /// </summary>
      private void OnButtonVisibleChanged(object sender, EventArgs e)
      {
         this.Visible = this.m_defaultButton.Visible;
      }

      /// <summary>
      ///   Text changed
      /// </summary>
      private void OnButtonTextChanged(object sender, EventArgs e)
      {
         this.Text = this.m_defaultButton.Text;
      }

      /// <summary>
      ///   Click event for button
      /// </summary>
      protected override void OnClick(EventArgs e)
      {
         base.OnClick(e);

         try
         {
            this.m_defaultButton.OnButtonClick();
         }
         catch (NotImplementedException)
         {
            MessageBox.Show(this.Parent, "Not Implemented", "Not Implemented", MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, 0);
         }
      }

      #endregion
   }
}
