/*
 * Wraps a window-type string behind a private constructor, so callers only get the predefined
 * instances, and ToString returns that string unchanged.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
    // See: http://support.microsoft.com/kb/196316
    public class ChildWindowType
    {
        readonly string _windowsType;

        private ChildWindowType(string windowsType)
        {
            _windowsType = windowsType;
        }

        public static ChildWindowType WindowsDialog
        {
            // Each read builds a new instance, so two reads are different objects.
            get { return new ChildWindowType("#32770"); }
        }

        public override string ToString()
        {
            return _windowsType;
        }
    }
}
