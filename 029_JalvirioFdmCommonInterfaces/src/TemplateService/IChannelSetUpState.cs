/*
 * Per-channel display setup with get-only formatting and scale objects, plus a visibility flag and
 * display text.
 */
namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System;

	public interface IChannelSetUpState : ISetUpState, ICloneable, ITransferable<IChannelSetUpState>
	{
		IChannelFormatting Formatting { get; }
		IChannelScale Scale { get; }
		bool Visible { get; set; }
		string ChannelDisplayText { get; set; }
	}
}
