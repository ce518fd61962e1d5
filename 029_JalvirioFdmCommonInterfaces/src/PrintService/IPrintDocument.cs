using System;
using Infragistics.Win.Printing;
namespace Jalvirio.Fdm.Common.Interfaces.PrintService
{ 
/// <summary>
	/// Interface for a Infragistics.Win.Printing.UltraPrintDocument object with implementation  
    /// of the Dispose function.  
	/// </summary>
    public interface IPrintDocument : IDisposable
	{
        UltraPrintDocument Document { get; }
	}
}
