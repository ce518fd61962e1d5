/*
 * Carries a minimum and maximum date plus a chosen export kind as event data; the constructor sets
 * all three, and code outside the class can only read them.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
   public class ChartContextMenuExportEventArgs : EventArgs
   {
      public ChartContextMenuExportEventArgs(DateTime minimum, DateTime maximum, ExportKeys exportKey)
      {
         Minimum = minimum;
         Maximum = maximum;
         ExportKey = exportKey;
      }

      public ExportKeys ExportKey { get; private set; }
      public DateTime Minimum { get; private set; }
      public DateTime Maximum { get; private set; }

      public enum ExportKeys
      {
         /// <summary>
         /// None is the enum's default value.
         /// </summary>
         None,
         ToXls,
         ToCsv,
         Visualization
      }
   }
}
