using System;
using System.Globalization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.CodeDom.Compiler;

using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;

using Infragistics.Win.UltraWinExplorerBar;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
	/// <summary>
	/// Dialogbox für den modularen Settings-Dialog
	/// </summary>
	/// <remarks>
	/// Dieses Fenster stellt eine Kontrolle zur Verfügung, in der Plug-Ins ihre Settings-Dialoge
	/// darstellen können.
	/// Die grundlegende Datenverwaltung wird hierbei durch diesen Container übernommen.
	/// </remarks>
	public partial class ProgramSettingsDialog : Form
	{
		/// <summary>
		/// Key der Gruppe in der ExplorerBar, die die einzelnen Options-Seiten enthält
		/// </summary>
		private const string EXBAR_GROUP = "MainGroup";

		/// <summary>
		/// Interne Variable, um die Keys vom Explorer zu erzeugen
		/// </summary>
		private int _keyCount;

		/// <summary>
		/// Dictionary mit den Informationen zu den einzelnen Seiten
		/// </summary>
		private readonly Dictionary<string, InternalPageInfo> _pageInfos;

		/// <summary>
		/// aktuelle Seite
		/// </summary>
		private InternalPageInfo _currentPage;

		/// <summary>
		/// Flag, ob die Menü-Events behandelt werden sollen oder nicht (wird nur behandelt, wenn der Dialog bereits sichtbar ist)
		/// </summary>
		private bool _handleMenuEvents;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public ProgramSettingsDialog()
		{
			InitializeComponent();

			// Wegen eines Fehlers im Infragistics-Layout werden bei der Navigation mit der
			// Tastatur Aktionen durchgeführt, die nicht ausgelöst werden sollen. Daher muss
			// zunächst das Standardverhalten unterdrückt werden.
			for (int i = m_Explorer.KeyActionMappings.Count - 1; i >= 0; i--)
			{
				UltraExplorerBarKeyActionMapping key = m_Explorer.KeyActionMappings[i];
				if ((key.KeyCode & Keys.Tab) == Keys.Tab)
				{
					m_Explorer.KeyActionMappings.Remove(key);
				}
			}

			// Die Gruppe im Infragistics-Explorer wird angelegt
			UltraExplorerBarGroup group = new UltraExplorerBarGroup(EXBAR_GROUP);
			m_Explorer.Groups.Add(group);
			_pageInfos = new Dictionary<string, InternalPageInfo>();

			HelpRequested += OnHelpRequested;
		}

		/// <summary>
		/// Hinzufügen einer Seite des Settings-Dialogs
		/// </summary>
		/// <param name="info">Das Info-Objekt, das von der Seite zur Verfügung gestellt wird</param>
		/// <param name="image">Zugehöriges Bild für den Infragistics-UltraExplorer</param>
		public void AddPage(ISettingsPageInfo info, Image image)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// Die Items für den Infragistics-Explorer werden mit den zugehörigen Namen angelegt und hinzugefügt
			string key = String.Format(CultureInfo.InvariantCulture, "Key{0}", ++_keyCount);
			var item = new UltraExplorerBarItem(key) { Text = info.PageName };
			item.Settings.Style = ItemStyle.Button;
			item.Settings.AppearancesSmall.Appearance.Image = image;
			item.Settings.AppearancesLarge.Appearance.Image = image;
			item.Settings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;

			m_Explorer.Groups[EXBAR_GROUP].Items.Add(item);

			// Die interne PageInfo-Datenstruktur wird angelegt
			InternalPageInfo pageInfo = new InternalPageInfo
			{
				Info = info,
				Control = null,
				Key = key,
			};
			_pageInfos.Add(key, pageInfo);
		}

		/// <summary>
		/// OnShown-Event Handler
		/// </summary>
		/// <param name="e">Event-Argumente</param>
		protected override void OnShown(EventArgs e)
		{
			if (_pageInfos.Count > 0)
			{
				// Welche Seite zuerst angezeigt wird, ist nicht vorherzusehen, also zunächst alle zurücksetzen
				foreach (InternalPageInfo info in _pageInfos.Values)
				{
					info.Control = null;
				}

				// Die erste Seite wird aktiviert
				_handleMenuEvents = false;
				UltraExplorerBarItem firstItem = m_Explorer.Groups[EXBAR_GROUP].Items[0];
				foreach (UltraExplorerBarItem item in m_Explorer.Groups[EXBAR_GROUP].Items)
				{
					item.Active = (item == firstItem);
					item.Checked = (item == firstItem);
				}
				ChangeCurrentPage(_pageInfos[firstItem.Key]);
				_handleMenuEvents = true;
			}

			base.OnShown(e);
		}

		/// <summary>
		/// OnClosed-Event Handler
		/// </summary>
		/// <param name="e">Event-Argumente</param>
		protected override void OnClosed(EventArgs e)
		{
			foreach (InternalPageInfo info in _pageInfos.Values)
			{
				info.Info.OnDialogClosed();
			}

			base.OnClosed(e);
		}

		/// <summary>
		/// Aktivieren der übergebenen Seite
		/// </summary>
		/// <param name="pageInfo">die Seite, die aktiviert werden soll</param>
		private void ChangeCurrentPage(InternalPageInfo pageInfo)
		{
			// Das alte Control wird aus dem Panel entfernt
			m_PageHost.Controls.Clear();

			// Die Seite wird bei Bedarf initialisiert
			if (pageInfo.Control == null)
			{
				pageInfo.Control = pageInfo.Info.Initialize();
				Trace.Assert(pageInfo.Control != null, "pageInfo.Control != null");
			}
			
			if (pageInfo.Control != null)
			{
				// Den GroupBox-Titel neu setzen, das Panel neu einfügen
				m_pageHostGroupBox.Text = pageInfo.Info.PageName;
				pageInfo.Control.Dock = DockStyle.Fill;

				m_PageHost.Controls.Add(pageInfo.Control);
				_currentPage = pageInfo;

				// Explorer-Bar aktualisieren
				UltraExplorerBarItem item = m_Explorer.Groups[EXBAR_GROUP].Items[pageInfo.Key];
				if (m_Explorer.ActiveItem != item)
				{
					_handleMenuEvents = false;
					m_Explorer.ActiveItem = item;
					_handleMenuEvents = true;
				}
			}
		}

		/// <summary>
		/// OK-Button-Eventhandler
		/// </summary>
		/// <param name="sender">Objekt, das das Event ausgelöst hat</param>
		/// <param name="e">Event-Argumente</param>
		private void OnOkButtonClick(object sender, EventArgs e)
		{
			// Bevor wir den Dialog schließen, evtl. notwendige Prüfungen ausführen
			if (_currentPage != null && !_currentPage.Info.ValidateSettings())
			{
				return;
			}

			// Alle Einstellungen auf den internen Objekten werden gespeichert
			foreach (InternalPageInfo info in _pageInfos.Values)
			{
				info.Info.OnOK();
			}

			// Der Dialog wird geschlossen
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Cancel-Button-Eventhandler
		/// </summary>
		/// <param name="sender">Objekt, das das Event ausgelöst hat</param>
		/// <param name="e">Event-Argumente</param>
		private void OnCancelButtonClick(object sender, EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// ActiveItemChanging-Eventhandler
		/// </summary>
		/// <param name="sender">Objekt, das das Event ausgelöst hat</param>
		/// <param name="e">Event-Argumente</param>
		private void OnExplorerActiveItemChanging(object sender, CancelableItemEventArgs e)
		{
			if (!_handleMenuEvents)
			{
				return;
			}

			if (_currentPage != null && !_currentPage.Info.ValidateSettings())
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// ActiveItemChanged-Eventhandler
		/// </summary>
		/// <param name="sender">Objekt, das das Event ausgelöst hat</param>
		/// <param name="e">Event-Argumente</param>
		private void OnExplorerActiveItemChanged(object sender, ItemEventArgs e)
		{
			if (!_handleMenuEvents)
			{
				return;
			}

			string key = e.Item.Key;
			InternalPageInfo info = _pageInfos[key];
			ChangeCurrentPage(info);
		}

		/// <summary>
		/// HelpRequested-Eventhandler
		/// </summary>
		/// <param name="sender">Objekt, das dieses Event geworfen hat</param>
		/// <param name="hlpevent">die Hilfeereignisargmuente</param>
		private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
		{
			if (_currentPage != null)
			{
				_currentPage.Info.OnHelp();
			}
			else
			{
				// Wenn es noch keine Seite gibt, wird die Basisseite der Hilfe aufgerufen
				OnlineHelp.OpenHelp(this, OnlineHelpKey.SettingsOverview);
			}
			hlpevent.Handled = true;
		}

		/// <summary>
		/// Click-Handler des Hilfe-Buttons
		/// </summary>
		/// <param name="sender">Objekt, das das Event ausgelöst hat</param>
		/// <param name="e">Event-Argumente</param>
		private void OnHelpButtonClick(object sender, EventArgs e)
		{
			if(_currentPage != null)
			{
				_currentPage.Info.OnHelp();
			}
			else
			{
				OnlineHelp.OpenHelp(this, OnlineHelpKey.SettingsOverview);
			}
		}

		/// <summary>
		/// Load-Eventhandler des Forms (nachträgliches Setzen des Designer-Eintrags nach der Übersetzung)
		/// </summary>
		/// <param name="sender">Objekt, das das Event ausgelöst hat</param>
		/// <param name="e">Event-Argumente</param>
		private void OnProgramSettingsDialogLoad(object sender, EventArgs e)
		{
			m_Explorer.Groups[0].Text = Text;
		}

		/// <summary>
		/// Die verschachtelte private Klasse beschreibt Informationen zu den einzelnen Seiten.
		/// </summary>
		private class InternalPageInfo
		{
			/// <summary>
			/// Die Informationen der Seite, die vom Entwickler als Parameter eingefügt wurden
			/// </summary>
			public ISettingsPageInfo Info;

			/// <summary>
			/// Die Seite wird bei Bedarf initialisiert
			/// </summary>
			public Control Control;

			/// <summary>
			/// Key für den Infragistics-Explorer
			/// </summary>
			public string Key;
        }
	}
}
