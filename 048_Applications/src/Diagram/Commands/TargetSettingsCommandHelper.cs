using System;
using System.Windows.Forms;
using System.Diagnostics;
using Jalvirio.Diagramer.Common;
using Jalvirio.Diagramer.Resources;


namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  /// <summary>
  /// A supporting helper for <see cref="ValidateTargetSettingsCommand">ValidateTargetSettingsCommand</see> and <see cref="ImportTargetSettingsCommand">ImportTargetSettingsCommand</see>.
  /// This is helper class to:
  /// <para>1. ask the user for a directory or a file path, </para>
  /// <para>2. open a file with the system's default program and </para>
  /// <para>3. publish a warning in case of error.</para>
  /// </summary>
  public class TargetSettingsCommandHelper
  {
    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="document">The document corresponding to a project. This implements the project</param>
    /// <param name="view">The drawing view of our application.</param>
    public TargetSettingsCommandHelper(DrawingDocument document, DrawingView view)
    {
      Publisher = Jalvirio.Diagramer.Common.EventHandler.Instance;
      Document = document;
      View = view;
    }

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="document">The document corresponding to a project. This implements the project</param>
    public TargetSettingsCommandHelper(DrawingDocument document)
      : this(document, null)
    {

    }

    public void UpdateDocument(object document)
    {
      Document = document as DrawingDocument;
    }

    /// <summary>
    /// The event handler.
    /// </summary>
    public Jalvirio.Diagramer.Common.EventHandler Publisher
    {
      get; private set;
    }


    /// <summary>
    /// The drawing document.
    /// </summary>
    public DrawingDocument Document
    {
      get; private set;
    }

    /// <summary>
    /// The drawing view.
    /// </summary>
    public DrawingView View
    {
      get; private set;
    }

    /// <summary>
    /// This dialog asks the user for a source or a destination directory, according to the <paramref name="description"/>.
    /// </summary>
    /// <param name="defaultDir">By default, the path of the directory for the source or destination.</param>
    /// <param name="description">The description for the question.</param>
    /// <returns>Null if the dialog was canceld.</returns>
    public string GetDirectoryExplorer(string defaultDir, string description)
    {
      FolderBrowserDialog browser = new FolderBrowserDialog()
      {
        Description = description,
        ShowNewFolderButton = false
      };

      if (string.IsNullOrEmpty(browser.SelectedPath))
      {
        browser.SelectedPath = defaultDir;
      }

      DialogResult dr = browser.ShowDialog();
      if (dr != DialogResult.OK)
        return null;

      return browser.SelectedPath;

    }



    /// <summary>
    /// This dialog lets the user search the default file.
    /// </summary>
    /// <param name="defaultDir">By default, the path of the directory being searched for the file. </param>
    /// <param name="description">The description for the question.</param>
    /// <param name="filter">The filter, which defines which file has to be searched.</param>
    /// <returns>A valid string, if the file exists, else null, if the file couldn't be found.</returns>
    public string GetFilePathExplorer(string defaultDir, string description, string filter)
    {
      OpenFileDialog openDialog = new OpenFileDialog()
      {
        Filter = filter,
        Title = description,
        InitialDirectory = defaultDir
      };


      if (DialogResult.OK == openDialog.ShowDialog() && !string.IsNullOrEmpty(openDialog.FileName))
        return openDialog.FileName;

      return null;
    }


    /// <summary>
    /// This method opens the file <paramref name="filePath"/> with the system's default editor.
    /// </summary>
    /// <param name="filePath">A valid string representing the path of the file to be opened.</param>
    public void OpenFilePathDefaultEditor(string filePath)
    {
      if (string.IsNullOrEmpty(filePath))
        return;

      try
      {
        ProcessStartInfo startInfo = new ProcessStartInfo()
        {
          FileName = "explorer",
          Arguments = "\"" + filePath.Replace("\"", string.Empty) + "\"",
          UseShellExecute = true
        };

        Process process = new Process()
        {
          StartInfo = startInfo
        };
        process.Start();
      }
      catch (Exception)
      {
        Publisher.Publish(this, string.Format(Strings.TargetSettingsExportOpnFileError, filePath), PublishLevels.Warning);
      }
    }


  }
}
