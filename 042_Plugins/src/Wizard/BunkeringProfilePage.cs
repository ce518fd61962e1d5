/*
 * A wizard page that lets the user edit the bunkering settings of a visualization template kept in
 * the shared wizard state. On activation it loads the template's bunkering into the hosted
 * settings control, or a new Bunkering when there is none. When entered backward, it first clears
 * the chosen time slots and batches and marks the template unsaved. When the host reads IsValid,
 * it builds a template if the state holds none, selecting every available child of each selected
 * configuration. It then writes the control's bunkering back into the template.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    public class BunkeringProfilePage : UserControl, IWizardPage
    {
        #region Private fields

        /// <summary>
        /// Shared with the rest of the wizard; this page may replace its template and clear its
        /// selections.
        /// </summary>
        private readonly VisuWizardState _visuWizardState;
        /// <summary>
        /// Stays empty, so the page offers no toolbar items.
        /// </summary>
        private readonly IToolBarItemCollection _toolBarItems = new ToolBarItemCollection( );
        private BunkeringSettingsControl _bunkeringSettings;
        private IContainer components;
        #endregion

        public BunkeringProfilePage( VisuWizardState visuWizardState )
        {
            InitializeComponent( );
            _visuWizardState = visuWizardState;
        }

        #region Implementation of IWizardPage

        public IToolBarItemCollection ToolBarItems
        {
            get
            {
                return _toolBarItems;
            }
        }

        /// <summary>
        /// Raises PageStateChanged with all three flags true once the control holds settings.
        /// </summary>
        public void Activate( System.Collections.Generic.ICollection<IDefaultButton> defaultButtons, bool forward )
        {
            if( !forward )
            {
                ClearSelectedTimeSlots( );
                ClearSelectedBatches( );
                _visuWizardState.TemplateNotSavedYet = true;
            }

            IBunkering bunkeringSettings = null;
            if( _visuWizardState.VisualizationTemplate is IVisualizationTemplate )
            {
                bunkeringSettings = ( (IVisualizationTemplate)_visuWizardState.VisualizationTemplate ).Bunkering;
            }

            // The fallback means the control never receives null, whether the template is missing,
            // of another type, or has no bunkering.
            _bunkeringSettings.Bunkering = bunkeringSettings ?? new Bunkering( );

            OnPageStateChanged( new PageStateChangedEventArgs( true, true, true ) );
        }

        public void Deactivate( )
        {}

        public string HeaderString
        {
            get
            {
                return Resources.BunkeringProfilePage_SelectBunkeringProfile;
            }
        }

        public UserControl Page
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Has side effects despite being a property: it may create and store a template, and it
        /// pushes the control's bunkering into any IVisualizationTemplate. It returns true in every
        /// case, so this page never blocks the wizard.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if( _visuWizardState.VisualizationTemplate == null )
                {
                    // The template is built from the current configuration selections.
                    var template = CreateTemplate( );
                    _visuWizardState.VisualizationTemplate = template;
                    _visuWizardState.TemplateNotSavedYet = true;
                }

                if( _visuWizardState.VisualizationTemplate is IVisualizationTemplate )
                {
                    var visuTemplate = (IVisualizationTemplate)_visuWizardState.VisualizationTemplate;
                    var bunkering = _bunkeringSettings.Bunkering;
                    BunkeringInformation.ApplyBunkeringSettingsToTemplate( bunkering, visuTemplate );
                }

                return true;
            }
        }

        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;
        #endregion

        #region Private method
        protected virtual void OnPageStateChanged( PageStateChangedEventArgs e )
        {
            // Copying to a local means a handler removed between the null check and the call
            // cannot cause a null invocation.
            var handler = PageStateChanged;
            if( handler != null )
            {
                handler( this, e );
            }
        }

        private void ClearSelectedTimeSlots( )
        {
            _visuWizardState.TimeSlots.Clear( );
        }

        private void ClearSelectedBatches( )
        {
            foreach( var configurationSelection in _visuWizardState.SelectedConfigurations )
            {
                configurationSelection.SelectedBatches.Clear( );
            }
        }

        /// <summary>
        /// The template gets an empty name, font, logo, print and PDF settings from the option
        /// service, and the control's current bunkering.
        /// </summary>
        private IVisualizationTemplate CreateTemplate()
        {
            // Must run first, because it rewrites the report type and the selected children that
            // CreateVisualizationTemplate reads.
            SelectAllChannelsAndBatches();
            
            var optionService = _visuWizardState.OptionService;
            var template = ConfigurationSelection.CreateVisualizationTemplate( string.Empty, _visuWizardState.SelectedConfigurations, _visuWizardState.SelectedReportType, new ChartSetUpState( ), new VisualizationZoomPosition( ) );
            template.CustomFont = optionService.CustomFont;
            template.CustomLogo = optionService.CustomLogo;
            template.PrintCustomLogo = optionService.PrintCustomLogo;
            template.PrintQualityAssuranceFields = optionService.PrintQualityAssuranceFields;
            template.PrinterSetting = optionService.PrinterSetting;
            template.PdfSetting = optionService.PdfExportSettings;
            template.Bunkering = _bunkeringSettings.Bunkering;

            return template;
        }

        /// <summary>
        /// Selects all available channels for visualization (sets all "SelectedChildren" in "_visuWizardState.SelectedConfigurations")
        /// </summary>
        private void SelectAllChannelsAndBatches()
        {
            // The same cast value goes to the report type and to the analysis type of every
            // configuration.
            _visuWizardState.SelectedReportType = (AnalysisType)(-1);
            foreach( var configurationSelection in _visuWizardState.SelectedConfigurations )
            {
                configurationSelection.AnalysisType = (AnalysisType)(-1);
                // Clearing before re-adding keeps children from appearing twice.
                configurationSelection.SelectedChildren.Clear();
                foreach( var childSelection in configurationSelection.AvailableChildren )
                {
                    // Only analog and digital channels get the instantaneous flag, but every
                    // available child is added to the selection.
                    if( childSelection.DeviceType == DisplayDeviceTypes.AnalogChannel ||
                        childSelection.DeviceType == DisplayDeviceTypes.DigitalChannel )
                    {
                        childSelection.IsInstantaneousSelected = true;
                    }
                    configurationSelection.SelectedChildren.Add(childSelection);
                }
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Designer components are released only on an explicit Dispose, not from the finalizer
        /// path.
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
        private void InitializeComponent( )
        {
            this._bunkeringSettings = new BunkeringSettingsControl( );
            this.SuspendLayout( );
            // 
            // _bunkeringSettings
            // 
            this._bunkeringSettings.AutoScroll = true;
            this._bunkeringSettings.AutoScrollMinSize = new System.Drawing.Size( 390, 200 );
            this._bunkeringSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this._bunkeringSettings.Location = new System.Drawing.Point( 0, 0 );
            this._bunkeringSettings.Name = "_bunkeringSettings";
            this._bunkeringSettings.Size = new System.Drawing.Size( 400, 220 );
            this._bunkeringSettings.TabIndex = 0;
            // 
            // BunkeringProfilePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );		
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size( 390, 200 );
            this.Controls.Add( this._bunkeringSettings );
            this.Name = "BunkeringProfilePage";
            this.Size = new System.Drawing.Size( 400, 220 );
            this.ResumeLayout( false );

        }
        #endregion
    }
}
