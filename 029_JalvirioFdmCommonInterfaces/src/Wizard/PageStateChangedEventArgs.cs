using System;

namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
    public class PageStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="allowNext">If true, the Next button will be enabled when current page is visible.  If false, the Next button will be disabled.</param>
        public PageStateChangedEventArgs(bool allowNext)
        {
            AllowNext = allowNext;
            AllowPrevious = true;
            AllowCancel = true;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="allowNext">If true, the next button will be enabled when current page is visible.  If false, the next button will
        /// be disabled</param>
        /// <param name="allowPrevious">If true, the previous button will be enabled while the current page is visible.  If false, the previous
        /// button will be disabled</param>
        /// <param name="allowCancel">If true, the cancel button will be enabled while the current page is visible.  If false, the cancel
        /// button will be disabled</param>
        public PageStateChangedEventArgs(bool allowNext, bool allowPrevious, bool allowCancel)
        {
            AllowNext = allowNext;
            AllowPrevious = allowPrevious;
            AllowCancel = allowCancel;
        }

        public bool AllowNext {get; private set; }

        public bool AllowPrevious {get; private set; }

        public bool AllowCancel {get; private set; }
    }
}
