namespace Jalvirio.Fdm.Automatic.WindowsService.Email
{
  public class EmailSendResult
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="EmailSendResult"/> class.
    /// </summary>
    /// <param name="state">The state.</param>
    /// <param name="errorMessage">The error message.</param>
    public EmailSendResult(EmailResultErrorState state, string errorMessage)
    {
      State = state;
      ErrorMessage = errorMessage;
    }

    /// <summary>
    /// Gets the state of send e-mail process.
    /// </summary>
    /// <value>
    /// The state of send e-mail process.
    /// </value>
    public EmailResultErrorState State { get; private set; }

    /// <summary>
    /// Gets the error message.
    /// </summary>
    /// <value>
    /// The error message.
    /// </value>
    public string ErrorMessage { get; private set; }
  }
}
