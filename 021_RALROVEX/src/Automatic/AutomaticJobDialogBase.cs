/*
 * Provides a base dialog form for automatic jobs that holds a database service, an option service
 * and two access flags, all set by the parameterized constructor. Its helper methods check whether
 * a job exists, save a job and save service settings through
 * DatabaseService.AutomaticDatabaseLayer. Each helper logs database exceptions and returns false
 * rather than rethrowing. A dialog built with the parameterless constructor has no
 * DatabaseService, so the job helpers and SaveAutomaticSettings with non-null settings log a fatal
 * entry and return false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    public class AutomaticJobDialogBase : Form
    {
        /// <summary>
        /// Shared logger instance, also exposed to derived dialogs through the Logger property.
        /// </summary>
        private readonly EventLogger logger = EventLogger.Instance;

        #region [ Properties ]

        /// <summary>
        /// The private setter means only the parameterized constructor assigns this flag.
        /// </summary>
        protected bool IsModifyAccessAllowed { get; private set; }

        /// <summary>
        /// Unlike the modify flag, derived dialogs can change this flag after construction.
        /// </summary>
        protected bool IsStartStopAccessAllowed { get; set; }
        
        protected EventLogger Logger { get { return logger; } }

        /// <summary>
        /// Null when the parameterless constructor is used, so every helper checks it before
        /// touching the database.
        /// </summary>
        protected IDatabaseService DatabaseService { get; private set; }

        protected IOptionService OptionService { get; private set; }

        #endregion

        /************************************************
        * <constructor>
        ***********************************************/
        public AutomaticJobDialogBase()
        {
            // Runs before the parameterized constructor body because of the this() chaining.
            InitializeComponent();
        }

        public AutomaticJobDialogBase(IDatabaseService databaseService, IOptionService optionService,
            bool isModifyAccessAllowed, bool isStartStopAccessAllowed)
            : this()
        {
            DatabaseService = databaseService;
            OptionService = optionService;
            IsModifyAccessAllowed = isModifyAccessAllowed;
            IsStartStopAccessAllowed = isStartStopAccessAllowed;
        }

        /************************************************
        * <methods>
        ***********************************************/

        protected bool ExistsAutomaticJob(IAutomaticJob job)
        {
            // A null job or missing database service is logged as fatal and reported as not
            // existing.
            if (job == null || DatabaseService == null)
            {
                logger.Fatal("AutomaticJobDialogBase ExistsAutomaticJob Error.");
                return false;
            }

            try
            {
                IAutomaticDatabaseLayer layer = DatabaseService.AutomaticDatabaseLayer;

                // The runtime type of the job chooses the generic argument for the query; a job of
                // any other type matches no branch and the method returns false without querying.
                if (job is AutomaticBinaryExportJob)
                {
                    return layer.ExistsAutomaticJob<AutomaticBinaryExportJob>(job.Id);
                }
                if (job is AutomaticDeleteValuesJob)
                {
                    return layer.ExistsAutomaticJob<AutomaticDeleteValuesJob>(job.Id);
                }
                if (job is AutomaticExcelExportJob)
                {
                    return layer.ExistsAutomaticJob<AutomaticExcelExportJob>(job.Id);
                }
                if (job is AutomaticPdfExportJob)
                {
                    return layer.ExistsAutomaticJob<AutomaticPdfExportJob>(job.Id);
                }
                if (job is AutomaticWebExportJob)
                {
                    return layer.ExistsAutomaticJob<AutomaticWebExportJob>(job.Id);
                }
                if (job is AutomaticPrintJob)
                {
                    return layer.ExistsAutomaticJob<AutomaticPrintJob>(job.Id);
                }
                if (job is AutomaticReadJob)
                {
                    return layer.ExistsAutomaticJob<AutomaticReadJob>(job.Id);
                }
                if (job is AutomaticTimeSynchronizeJob)
                {
                    return layer.ExistsAutomaticJob<AutomaticTimeSynchronizeJob>(job.Id);
                }
                if (job is AutomaticCertificationExportJob)
                {
                    return layer.ExistsAutomaticJob<AutomaticCertificationExportJob>(job.Id);
                }
            }
            catch (Exception e)
            {
                // Database errors are logged and the job is then reported as not existing.
                logger.Error(e, "AutomaticJobDialogBase ExistsAutomaticJob Database Error");
            }
            return false;
        }

        protected bool SaveAutomaticJob(IAutomaticJob job)
        {
            if (job == null || DatabaseService == null)
            {
                logger.Fatal("AutomaticJobDialogBase SaveAutomaticJob Error. Job or DatabaseService == null");
                return false;
            }
            
            try
            {
                // A job with a negative Id that is also inactive counts as saved without a
                // database write; for example Id -1 with Activ false returns true.
                if (job.Id < 0 && !job.Activ)
                {
                    return true;
                }

                IAutomaticDatabaseLayer layer = DatabaseService.AutomaticDatabaseLayer;

                // The single job is wrapped in a one-element list because the layer takes a batch
                // of jobs.
                layer.InsertOrUpdateAutomaticJobs(new List<IAutomaticJob> { job });

                return true;
            }
            catch (Exception e)
            {
                logger.Error(e, "AutomaticJobDialogBase SaveAutomaticJob Database Error");
            }
            return false;
        }

        protected bool SaveAutomaticSettings(IAutomaticServiceSettings settings)
        {
            if (settings == null)
            {
                // Null settings mean there is nothing to save, which counts as success.
                return true;
            }
            if (DatabaseService == null)
            {
                logger.Fatal("AutomaticJobDialogBase v Error. Job or DatabaseService == null");
                return false;
            }

            try
            {
                // Settings with a negative Id are skipped and reported as saved.
                if (settings.Id < 0)
                {
                    return true;
                }

                IAutomaticDatabaseLayer layer = DatabaseService.AutomaticDatabaseLayer;

                // Success depends only on the update returning a non-null result.
                return layer.UpdateAutomaticSettings(settings) != null;
            }
            catch (Exception e)
            {
                logger.Error(e, "AutomaticJobDialogBase SaveAutomaticSettings Database Error");
            }
            return false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            // Designer components are released only during an explicit Dispose, not from a
            // finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ClientSize = new System.Drawing.Size(931, 488);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutomaticJobDialogBase";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Automatic Job Base Dialog ";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
