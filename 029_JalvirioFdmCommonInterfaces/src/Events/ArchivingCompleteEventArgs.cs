/*
 * Carries the outcome of an archiving run: its result state, the requested period and the file
 * names it produced. The names are copied into a list owned by the event, so a null argument
 * yields an empty list. ResultInfo is the only value that can be set after construction.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Wizard;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    public class ArchivingCompleteEventArgs : EventArgs
    {
        private readonly List<string> _fileNames = new List<string>();

        public ArchivingCompleteEventArgs(ActivityResultState resultState, IPeriod requestedPeriod,
            IEnumerable<string> fileNames = null)
        {
            ResultState = resultState;
            RequestedPeriod = requestedPeriod;
            if (fileNames != null)
            {
                _fileNames.AddRange(fileNames);
            }
        }

        public ActivityResultState ResultState { get; private set; }

        public IPeriod RequestedPeriod { get; private set; }

        public IList<string> FileNames
        {
            get { return _fileNames; }
        }

        public ResultInfo ResultInfo { get; set; }
    }
}
