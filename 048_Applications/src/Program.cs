using System;
using Jalvirio.Diagramer.Application.Model;
using Jalvirio.Diagramer.Application.View;
using Jalvirio.Diagramer.Common;

namespace Jalvirio.Diagramer.Application
{
    /// <summary>
    /// Starts the Diagramer: loads the settings (Settings.xml in the working directory), builds the main form,
    /// the view model and the controller, and runs the form.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

            var modelAdapter = new ModelAdapterBase();
            var model = modelAdapter.Load<ViewModel>() ?? new ViewModel();
            var mainForm = new MainForm();
            new Controller(mainForm, model, modelAdapter);
            System.Windows.Forms.Application.Run(mainForm);
        }
    }
}
