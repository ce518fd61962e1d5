/*
 * Event data whose Allow flag starts true and, once set false, stays false.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
   public class CancelableEventArgs : EventArgs
   {
      public CancelableEventArgs()
      {
         this._allow = true;
      }

      private bool _allow;
      public bool Allow
      {
         get
         {
            return this._allow;
         }
         set
         {
            // Writes are ignored once false, so a veto from one handler survives later handlers
            // setting Allow back to true.
            if (this._allow)
            {
               this._allow = value;
            }
         }
      }
   }
}
