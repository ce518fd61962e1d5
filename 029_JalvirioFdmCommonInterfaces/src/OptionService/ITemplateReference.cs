/*
 * Pairs a menu entry text with a 64-bit template identifier.
 */
using System;
namespace Jalvirio.Fdm.Common.Interfaces.OptionService
{ 
	public interface ITemplateReference
	{
		string MenuEntry { get; }
		

		Int64 TemplateId { get; }
	}
}
