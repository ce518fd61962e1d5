using System;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>Receives the messages a <see cref="MessageHook"/> watches.</summary>
	public interface IMessageHookClient
	{
		bool OnMessageHooked(Control control, uint message, IntPtr wParam, IntPtr lParam);
	}

	/// <summary>
	/// Watches the loss of focus of a control and of all its children, and tells the client
	/// (as WM_KILLFOCUS, wParam being the handle of the control that took the focus).
	/// Built on the controls' own LostFocus events.
	/// </summary>
	public class MessageHook
	{
		private const uint WM_KILLFOCUS = 0x0008;

		private Control _control;
		private IMessageHookClient _client;
		private bool _hookMessages;

		public MessageHook(Control control, IMessageHookClient client)
		{
			_control = control;
			_client = client;
		}

		public bool HookMessages
		{
			get { return _hookMessages; }
			set
			{
				if (_hookMessages == value)
					return;

				_hookMessages = value;
				Watch(_control, value);
			}
		}

		private void Watch(Control control, bool watch)
		{
			if (watch)
			{
				control.LostFocus += new EventHandler(OnLostFocus);
				control.ControlAdded += new ControlEventHandler(OnControlAdded);
			}
			else
			{
				control.LostFocus -= new EventHandler(OnLostFocus);
				control.ControlAdded -= new ControlEventHandler(OnControlAdded);
			}

			foreach (Control child in control.Controls)
				Watch(child, watch);
		}

		private void OnControlAdded(object sender, ControlEventArgs e)
		{
			Watch(e.Control, true);
		}

		private void OnLostFocus(object sender, EventArgs e)
		{
			Control control = (Control)sender;
			if (control.IsHandleCreated)
				control.BeginInvoke(new EventHandler(TellClient), control, EventArgs.Empty);
		}

		/// <summary>Called once the focus has moved: finds the control that has it now.</summary>
		private void TellClient(object sender, EventArgs e)
		{
			if (!_hookMessages)
				return;

			Control focused = null;
			foreach (Form form in Application.OpenForms)
			{
				focused = FindFocused(form);
				if (focused != null)
					break;
			}

			_client.OnMessageHooked((Control)sender, WM_KILLFOCUS,
				focused != null ? focused.Handle : IntPtr.Zero, IntPtr.Zero);
		}

		private static Control FindFocused(Control control)
		{
			if (control.Focused)
				return control;

			foreach (Control child in control.Controls)
			{
				if (child.ContainsFocus)
					return FindFocused(child);
			}
			return null;
		}
	}
}
