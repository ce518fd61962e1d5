using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
    /// <summary>
    /// Provides functionality to 'Cancel', 'Back' and 'Next' buttons in wizard related screens.
    /// </summary>
    public class DefaultButton : IDefaultButton
    {
        private readonly DefaultButtonType _buttonType;
        private bool _isEnabled;
        private bool _isVisible;
        private string _buttonText;
        private Image _image;
        private int _width = 105;

		/// <summary>
		/// Constructor 
		/// </summary>
		/// <param name="type">The type of default button to create</param>
		/// <param name="buttonText">The text for the button</param>
		public DefaultButton(DefaultButtonType type, string buttonText)
        {
            _buttonType = type;
            _buttonText = buttonText;
        }

        /// <summary>
        /// Fires when the Enabled property of the button has changed.
        /// </summary>
        public event EventHandler<EventArgs> EnabledChanged;

        /// <summary>
        /// Fires when the Visible property of the button has changed.
        /// </summary>
        public event EventHandler<EventArgs> VisibleChanged;

        /// <summary>
        /// Fires when the ButtonText property of the button has changed.
        /// </summary>
        public event EventHandler<EventArgs> ButtonTextChanged;

        /// <summary>
        /// Fires when the button has been clicked.
        /// </summary>
        public event EventHandler<EventArgs> ButtonClick;

		/// <summary>
		/// Fires when the ButtonImage has been changed.
		/// </summary>
		public event EventHandler<EventArgs> ButtonImageChanged;

        /// <summary>
        /// Fires when the Width of the button has been changed.
        /// </summary>
        public event EventHandler<EventArgs> WidthChanged;

		/// <summary>
		/// True if the button is enabled, otherwise false.
		/// </summary>
		public bool Enabled
		{
			get { return _isEnabled; }
			set
			{
				_isEnabled = value;

				if (EnabledChanged != null)
				{
					EnabledChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// True if the button is visible, otherwise false.
		/// </summary>
		public bool Visible
		{
			get { return _isVisible; }
			set
			{
				_isVisible = value;

				if (VisibleChanged != null)
				{
					VisibleChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The text of the button.
		/// </summary>
		public string Text
		{
			get { return _buttonText; }
			set
			{
			    _buttonText = value ?? string.Empty;

				if (ButtonTextChanged != null)
				{
					ButtonTextChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The background image of the button.
		/// </summary>
		public Image Image
		{
			get { return _image; }
			set
			{
				_image = value;

				if (ButtonImageChanged != null)
				{
					ButtonImageChanged(this, EventArgs.Empty);
				}
			}
		}

        /// <summary>
        /// The width of the button.
        /// </summary>
        public int Width 
        {
            get { return _width; }
            set
            {
                _width = value;

                if (WidthChanged != null)
                {
                    WidthChanged(this, EventArgs.Empty);
                }
            }
        }

		/// <summary>
		/// The type of default button.
		/// </summary>
		public DefaultButtonType ButtonType { get { return _buttonType; } }

		/// <summary>
		/// Implementors should call this event when the button's Click event has been
		/// fired.
		/// </summary>
		public void OnButtonClick()
		{
			if (ButtonClick != null)
			{
				ButtonClick(this,EventArgs.Empty);
			}
		}
    }

    /// <summary>
    /// A collection of default buttons supporting on demand enumeration.
    /// </summary>
    public class DefaultButtonCollection : ICollection<IDefaultButton>
    {
        private readonly List<IDefaultButton> m_defaultButtons = new List<IDefaultButton>();

        #region Implementation of IEnumerable

        public IEnumerator<IDefaultButton> GetEnumerator()
        {
            foreach (var defaultButton in m_defaultButtons)
            {
                yield return defaultButton;
            }

        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Implementation of ICollection<IDefaultButton>

        public void Add(IDefaultButton item)
        {
            m_defaultButtons.Add(item);
        }

        public void Clear()
        {
            m_defaultButtons.Clear();
        }

        public bool Contains(IDefaultButton item)
        {
            return m_defaultButtons.Contains(item);
        }

        public void CopyTo(IDefaultButton[] array, int arrayIndex)
        {
            m_defaultButtons.CopyTo(array, arrayIndex);
        }

        public bool Remove(IDefaultButton item)
        {
            return m_defaultButtons.Remove(item);
        }

        public int Count
        {
            get { return m_defaultButtons.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        #endregion

        public IDefaultButton this[int index]
        {
            get { return m_defaultButtons[index]; }
            set { m_defaultButtons[index] = value; }
        }
    }
}
