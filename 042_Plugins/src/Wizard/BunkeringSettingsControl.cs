/*
 * Presents a bunkering settings object as a WinForms user control built from three Infragistics
 * editors: a profile option set, a mass-flow combo and an operation option set. Assigning the
 * Bunkering property moves its values into the editors by item index. Reading the property builds
 * a new object from the selected indices, so both directions depend on the item order that
 * InitializeComponent creates. Changing the profile shows the operation choice only for the second
 * profile item. After the designer code builds the items, localized resource captions replace its
 * default texts.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;

using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Resources.Visualization;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    public class BunkeringSettingsControl : UserControl
    {
        #region Private fields

        private IContainer components;
        private Infragistics.Win.Misc.UltraLabel _massFlowLabel;
        private Infragistics.Win.Misc.UltraGroupBox _profileGroupBox;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet _operationOptionSet;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor _massFlowComboEditor;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet _profileOptionSet;

        #endregion

        public BunkeringSettingsControl( )
        {
            InitializeComponent( );
            // This call must follow InitializeComponent because it indexes into the Items
            // collections that the designer code creates; earlier, the fields would still be null.
            InitializeLocalization();
        }

        /// <summary>
        /// The designer neither shows nor serializes this property. Each get builds a new Bunkering
        /// from the current selections, so edits to a returned instance reach the UI only when the
        /// instance is assigned back.
        /// </summary>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public IBunkering Bunkering
        {
            get
            {
                return GetBunkeringFromUi();
            }
            set
            {
                // A null assignment is ignored and keeps the current selections.
                if( value != null )
                {
                    UpdateUi( value );
                }
            }
        }

        #region Event Handlers
        private void ProfileOptionSetOnValueChanged( object sender, EventArgs e )
        {
            // Index 1 is the Barge / Tanker item. Any other index, including no checked item,
            // hides the operation choice.
            bool isBargeTankerSelected = ( _profileOptionSet.CheckedIndex == 1 );
            _operationOptionSet.Visible = isBargeTankerSelected;
        }
        #endregion

        #region Private methods

        private void InitializeLocalization()
        {
            _profileGroupBox.Text = Resources.BunkeringProfilePage_BunkerMeteringProfile;
            _profileOptionSet.Items[0].DisplayText = Resources.BunkeringProfilePage_ShipBunkering;
            _profileOptionSet.Items[1].DisplayText = Resources.BunkeringProfilePage_BargeAndTanker;
            
            _massFlowLabel.Text = Resources.BunkeringProfilePage_MassFlowLabel;    
            _massFlowComboEditor.Items[0].DisplayText = Resources.BunkeringProfilePage_Max1500tonsPerHour;
            _massFlowComboEditor.Items[1].DisplayText = Resources.BunkeringProfilePage_Max1000tonsPerHour;
            _massFlowComboEditor.Items[2].DisplayText = Resources.BunkeringProfilePage_Max500tonsPerHour;
            _massFlowComboEditor.Items[3].DisplayText = Resources.BunkeringProfilePage_Max200tonsPerHour;
            
            _operationOptionSet.Items[0].DisplayText = Resources.BunkeringProfilePage_Delivery;
            _operationOptionSet.Items[1].DisplayText = Resources.BunkeringProfilePage_Loading;
        }

        /// <summary>
        /// The case-to-index mappings here must mirror GetBunkeringFromUi and the item order in
        /// InitializeComponent. A profile or operation value that matches no case leaves the
        /// previous check in place.
        /// </summary>
        private void UpdateUi( IBunkering bunkering )
        {
            switch( bunkering.Profile )
            {
                case BunkeringProfile.ShipBunkering:
                    _profileOptionSet.CheckedIndex = 0;
                    break;
                case BunkeringProfile.BargeAndTanker:
                    _profileOptionSet.CheckedIndex = 1;
                    break;
            }

            // Unlisted rates fall back to index 0. For example, 800 selects "<1500 t/h", and
            // reading the property back then yields 1500 instead of 800.
            switch( bunkering.MaxTonsPerHour )
            {
                case 1500:
                    _massFlowComboEditor.SelectedIndex = 0;
                    break;
                case 1000:
                    _massFlowComboEditor.SelectedIndex = 1;
                    break;
                case 500:
                    _massFlowComboEditor.SelectedIndex = 2;
                    break;
                case 200:
                    _massFlowComboEditor.SelectedIndex = 3;
                    break;
                default:
                    _massFlowComboEditor.SelectedIndex = 0;
                    break;
            }

            switch( bunkering.Operation )
            {
                // None shares Delivery's index because GetBunkeringFromUi writes None for ship
                // bunkering, where the operation set is hidden, so a round trip still shows a
                // valid choice.
                case BunkeringOperation.None:
                case BunkeringOperation.Delivery:
                    _operationOptionSet.CheckedIndex = 0;
                    break;
                case BunkeringOperation.Loading:
                    _operationOptionSet.CheckedIndex = 1;
                    break;
            }
        }

        private IBunkering GetBunkeringFromUi()
        {
            // If a selected index matches no case below, that property keeps the value the
            // Bunkering constructor gave it.
            var bunkering = new Bunkering();
            var profile = _profileOptionSet.CheckedIndex;
            switch( profile )
            {
                case 0:
                    bunkering.Profile = BunkeringProfile.ShipBunkering;
                    break;
                case 1:
                    bunkering.Profile = BunkeringProfile.BargeAndTanker;
                    break;
            }

            // This reverses the mapping in UpdateUi: index 0 gives 1500, 1 gives 1000, 2 gives 500
            // and 3 gives 200 t/h.
            var massFlow = _massFlowComboEditor.SelectedIndex;
            switch( massFlow )
            {
                case 0:
                    bunkering.MaxTonsPerHour = 1500;
                    break;
                case 1:
                    bunkering.MaxTonsPerHour = 1000;
                    break;
                case 2:
                    bunkering.MaxTonsPerHour = 500;
                    break;
                case 3:
                    bunkering.MaxTonsPerHour = 200;
                    break;
            }

            // The operation is read even when its option set is hidden. For ship bunkering, the
            // check below overwrites it.
            switch( _operationOptionSet.CheckedIndex )
            {
                case 0:
                    bunkering.Operation = BunkeringOperation.Delivery;
                    break;
                case 1:
                    bunkering.Operation = BunkeringOperation.Loading;
                    break;
            }

            // If Ship Bunkering is selected no selection of operation is done in the GUI and "None" has to be set
            if( bunkering.Profile == BunkeringProfile.ShipBunkering )
            {
                bunkering.Operation = BunkeringOperation.None;
            }

            return bunkering;
        }
        #endregion

        #region Dispose

        /// <summary>
        /// The designer container is disposed only on an explicit dispose. The base call runs in
        /// both paths and releases the child controls added to this control.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose( );
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent( )
        {
            Infragistics.Win.Appearance appearance38 = new Infragistics.Win.Appearance( );
            Infragistics.Win.ValueListItem valueListItem45 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem46 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem41 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem42 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem43 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem44 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance37 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem51 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem52 = new Infragistics.Win.ValueListItem();
            this._massFlowLabel = new Infragistics.Win.Misc.UltraLabel( );
            this._profileGroupBox = new Infragistics.Win.Misc.UltraGroupBox( );
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel( );
            this._operationOptionSet = new Infragistics.Win.UltraWinEditors.UltraOptionSet( );
            this._massFlowComboEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor( );
            this._profileOptionSet = new Infragistics.Win.UltraWinEditors.UltraOptionSet( );
            ( (ISupportInitialize)( this._profileGroupBox ) ).BeginInit();
            this._profileGroupBox.SuspendLayout( );
            this._tableLayoutPanel.SuspendLayout( );
            ( (ISupportInitialize)( this._operationOptionSet ) ).BeginInit();
            ( (ISupportInitialize)( this._massFlowComboEditor ) ).BeginInit();
            ( (ISupportInitialize)( this._profileOptionSet ) ).BeginInit();
            this.SuspendLayout( );
            // 
            // _massFlowLabel
            // 
            this._massFlowLabel.AutoSize = true;
            this._massFlowLabel.Location = new System.Drawing.Point( 0, 7 );
            this._massFlowLabel.Margin = new System.Windows.Forms.Padding(0, 7, 3, 3);
            this._massFlowLabel.Name = "_massFlowLabel";
            this._massFlowLabel.Size = new System.Drawing.Size( 61, 14 );
            this._massFlowLabel.TabIndex = 0;
            this._massFlowLabel.Text = "Mass Flow:";
            // 
            // _profileGroupBox
            // 
            this._profileGroupBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this._profileGroupBox.Controls.Add( this._tableLayoutPanel );
            this._profileGroupBox.Controls.Add( this._profileOptionSet );
            this._profileGroupBox.Location = new System.Drawing.Point( 3, 3 );
            this._profileGroupBox.Name = "_profileGroupBox";
            this._profileGroupBox.Size = new System.Drawing.Size( 424, 133 );
            this._profileGroupBox.TabIndex = 1;
            this._profileGroupBox.Text = "Bunker Metering Profile";
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this._tableLayoutPanel.ColumnCount = 3;
            this._tableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( ) );
            this._tableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( ) );
            this._tableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this._tableLayoutPanel.Controls.Add( this._massFlowLabel, 0, 0 );
            this._tableLayoutPanel.Controls.Add( this._operationOptionSet, 2, 0 );
            this._tableLayoutPanel.Controls.Add( this._massFlowComboEditor, 1, 0 );
            this._tableLayoutPanel.Location = new System.Drawing.Point( 16, 66 );
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 1;
            this._tableLayoutPanel.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this._tableLayoutPanel.Size = new System.Drawing.Size( 402, 53 );
            this._tableLayoutPanel.TabIndex = 1;
            // 
            // _operationOptionSet
            // 
            appearance38.BackColorDisabled = System.Drawing.Color.Transparent;
            this._operationOptionSet.Appearance = appearance38;
            this._operationOptionSet.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this._operationOptionSet.Dock = System.Windows.Forms.DockStyle.Fill;
            valueListItem45.DataValue = "Delivery";
            valueListItem45.DisplayText = "Delivery";
            valueListItem46.DataValue = "Loading";
            valueListItem46.DisplayText = "Loading";
            this._operationOptionSet.Items.AddRange( new Infragistics.Win.ValueListItem[] {
            valueListItem45,
            valueListItem46} );
            this._operationOptionSet.ItemSpacingHorizontal = 10;
            this._operationOptionSet.ItemSpacingVertical = 5;
            this._operationOptionSet.Location = new System.Drawing.Point( 261, 3 );
            this._operationOptionSet.Name = "_operationOptionSet";
            this._operationOptionSet.Size = new System.Drawing.Size( 138, 47 );
            this._operationOptionSet.TabIndex = 2;
            // 
            // _massFlowComboEditor
            // 
            this._massFlowComboEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            valueListItem41.DataValue = "1500";
            valueListItem41.DisplayText = "<1500 t/h";
            valueListItem42.DataValue = "1000";
            valueListItem42.DisplayText = "<1000 t/h";
            valueListItem43.DataValue = "500";
            valueListItem43.DisplayText = "< 500 t/h";
            valueListItem44.DataValue = "200";
            valueListItem44.DisplayText = "< 200 t/h";
            this._massFlowComboEditor.Items.AddRange( new Infragistics.Win.ValueListItem[] {
            valueListItem41,
            valueListItem42,
            valueListItem43,
            valueListItem44} );
            this._massFlowComboEditor.Location = new System.Drawing.Point( 74, 3 );
            this._massFlowComboEditor.Margin = new System.Windows.Forms.Padding( 10, 3, 40, 3 );
            this._massFlowComboEditor.Name = "_massFlowComboEditor";
            this._massFlowComboEditor.Nullable = false;
            this._massFlowComboEditor.Size = new System.Drawing.Size( 144, 21 );
            this._massFlowComboEditor.TabIndex = 1;
            // 
            // _profileOptionSet
            // 
            this._profileOptionSet.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            appearance37.BackColorDisabled = System.Drawing.Color.Transparent;
            this._profileOptionSet.Appearance = appearance37;
            this._profileOptionSet.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            valueListItem51.DataValue = "ShipBunkering";
            valueListItem51.DisplayText = "Ship Bunkering";
            valueListItem52.DataValue = "BargeAndTanker";
            valueListItem52.DisplayText = "Barge / Tanker";
            this._profileOptionSet.Items.AddRange( new Infragistics.Win.ValueListItem[] {
            valueListItem51,
            valueListItem52} );
            this._profileOptionSet.ItemSpacingHorizontal = 10;
            this._profileOptionSet.ItemSpacingVertical = 5;
            this._profileOptionSet.Location = new System.Drawing.Point( 16, 34 );
            this._profileOptionSet.Name = "_profileOptionSet";
            this._profileOptionSet.Size = new System.Drawing.Size( 402, 23 );
            this._profileOptionSet.TabIndex = 0;
            this._profileOptionSet.ValueChanged += new System.EventHandler( this.ProfileOptionSetOnValueChanged );
            // 
            // BunkeringSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );		
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this._profileGroupBox );
            this.Name = "BunkeringSettingsControl";
            this.Size = new System.Drawing.Size( 430, 150 );
            ( (ISupportInitialize)( this._profileGroupBox ) ).EndInit();
            this._profileGroupBox.ResumeLayout( false );
            this._tableLayoutPanel.ResumeLayout( false );
            this._tableLayoutPanel.PerformLayout( );
            ( (ISupportInitialize)( this._operationOptionSet ) ).EndInit();
            ( (ISupportInitialize)( this._massFlowComboEditor ) ).EndInit();
            ( (ISupportInitialize)( this._profileOptionSet ) ).EndInit();
            this.ResumeLayout( false );

        }
        #endregion
    }
}
