/*
 * Holds a wizard toolbar button's display state and raises ButtonStateChanged when setters run.
 * OnButtonClick and ResetCheckStateButton relay requests as their own events with empty arguments,
 * doing nothing without subscribers.
 */
using System;
using System.Drawing;

namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
  public class ToolBarButtonInfo : IToolBarButtonInfo
  {
    public ToolBarButtonInfo(string tooltipText, Image image)
    {
      _tooltipText = tooltipText;
      _image = image;
      // Buttons start visible but disabled, since _isEnabled keeps its default false.
      _isVisible = true;
    }

    public event EventHandler<ToolBarButtonChangedEventArgs> ButtonStateChanged;
    public event EventHandler<EventArgs> ResetCheckStateButtonRaised;
    public event EventHandler<EventArgs> ButtonClick;

    #region IToolBarButtonInfo Members
    public bool Enabled
    {
      get
      {
        return _isEnabled;
      }
      // Raises ButtonStateChanged on every assignment, even when unchanged, unlike Visible, Image
      // and ShowCheckState.
      set
      {
        _isEnabled = value;
        OnButtonStateChanged();
      }
    }

    public bool Visible
    {
      get
      {
        return _isVisible;
      }
      set
      {
        if (_isVisible != value)
        {
          _isVisible = value;
          OnButtonStateChanged();
        }
      }
    }

    public string TooltipText
    {
      get
      {
        return _tooltipText;
      }
      // Like Enabled, notifies on every assignment without comparing.
      set
      {
        _tooltipText = value;
        OnButtonStateChanged();
      }
    }

    public Image Image
    {
      get
      {
        return _image;
      }
      set
      {
        // Image has no equality overload, so this compares references; a different object with
        // identical pixels still notifies.
        if (_image != value)
        {
          _image = value;
          OnButtonStateChanged();
        }
      }
    }

    public bool ShowCheckState
    {
      get
      {
        return _showCheckState;
      }
      set
      {
        if (_showCheckState != value)
        {
          _showCheckState = value;
          OnButtonStateChanged();
        }
      }
    }

    public void OnButtonClick()
    {
      if (ButtonClick != null)
      {
        ButtonClick(this, EventArgs.Empty);
      }
    }


    public void ResetCheckStateButton()
    {
      // Copying to a local means an unsubscribe between the check and the call cannot leave a null
      // delegate to invoke.
      var handler = ResetCheckStateButtonRaised;
      if (handler == null)
      {
        return;
      }

      handler(this, EventArgs.Empty);
    }

    #endregion

    private void OnButtonStateChanged()
    {
      EventHandler<ToolBarButtonChangedEventArgs> handler = ButtonStateChanged;
      if (handler != null)
      {
        handler(this, new ToolBarButtonChangedEventArgs());
      }
    }

    #region private declarations
    private bool _isEnabled;
    private bool _isVisible;
    private Image _image;
    private string _tooltipText;
    private bool _showCheckState;
    #endregion
  }
}
