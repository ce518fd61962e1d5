/*
 * Marked Flags with one bit per channel kind, so kinds can be OR-ed together and tested with
 * bitwise AND. None means no bits set.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
   using System;

   [Flags]
   public enum WizardChannelTypes
   {
      None = 0,
      Instantaneous = 1,
      Min = 2,
      Max = 4,
      Average = 8,
      Counter = 16,
      TotalCounter = 32,
      Status = 64,
      Measurement = 128,
      AnalysisType = 256,
      ChannelData = 512
   }
}
