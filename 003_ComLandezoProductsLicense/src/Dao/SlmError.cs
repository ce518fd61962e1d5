/*
 * Wraps a CodeMeter error code and message with a one-way handled flag. Handle returns false on
 * its first call and marks the error, then returns true on every later call, so a caller can tell
 * whether it came first.
 */
namespace Com.Landezo.License.Dao
{
    public class SlmError
    {
        public SlmError(CodeMeter.ErrorCodes2 code, string message)
        {
            ErrorCode = code;
            ErrorMessage = message;
        }
        public CodeMeter.ErrorCodes2 ErrorCode { get; private set; }
        public string ErrorMessage { get; private set; }
        public bool IsHandled { get; private set; }
        public bool Handle()
        {
            if (IsHandled)
            {
                return true;
            }

            MarkHandled();
            return false;
        }
        public void MarkHandled()
        {
            IsHandled = true;
        }
    }
}
