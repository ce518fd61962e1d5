using System.Threading;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Progress
{
    /// <summary>
    ///     Shows an indeterminate progress dialog.
    /// </summary>
    public class IndeterminateProgress
    {
        private readonly string _text;

        /// <summary>
        ///     Initializes a new instance of the IndeterminateProgress class.
        /// </summary>
        /// <param name="text"> Text. </param>
        public IndeterminateProgress(string text)
        {
            _text = text;
        }

        /// <summary>
        ///     Executes the action specified.
        /// </summary>
        /// <param name="parent"> Parent. </param>
        /// <param name="action"> Action. </param>
        public void ExecuteAsync(IWin32Window parent, Action action)
        {
            // using-Block is necessary to dispose the Dialog after it is closed!
            using (var progressDialog = new IndeterminateProgressDialog())
            {
                progressDialog.Text = _text;
                System.Exception error = null;

                var executeThread = new Thread(() =>
                    {
                        try
                        {
                            action();
                        }
                        catch (System.Exception ex)
                        {
                            error = ex;
                        }
                        // check this in case progressDialog isn't visible because .ShowDialog() wasn't being called
                        if (progressDialog.IsHandleCreated && !progressDialog.IsDisposed)
                        {
                            progressDialog.Invoke(new MethodInvoker(() =>
                            {
                                progressDialog.Close();
                            }));
                        }
                    })
                {
                    CurrentCulture = Thread.CurrentThread.CurrentCulture,
                    CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
                    Name = "ExecuteIndeterminateAction"
                };

                // started once the dialog stands, so that the action's end always finds a window to close
                progressDialog.Shown += (sender, e) => executeThread.Start();

                progressDialog.StartPosition = parent == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                progressDialog.ShowDialog(parent);
                if (error != null)
                {
                    throw error;
                }
            }
        }

        #region Nested type: Action

        /// <summary>
        ///     Represents a delegate of the action to be executed.
        /// </summary>
        public delegate void Action();

        #endregion
    }
}
