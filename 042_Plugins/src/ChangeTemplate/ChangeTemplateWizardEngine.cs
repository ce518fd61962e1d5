/*
 * Builds and runs a template-editing wizard in which every page and activity shares one
 * ChangeTemplateWizardState. Initialize creates each page once, hooks its help event, merges its
 * toolbar items and stores it under its full type name. It must run before navigation, because
 * both directions are refused while no page is current. NextPage and PreviousPage choose the next
 * page from the current page's exact type, plus the kind of template in the state and its
 * bunkering condition. Dispose releases the pages and activities collected during Initialize.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Plugin.Visualization.Properties;
using Jalvirio.Fdm.Plugin.Visualization.Wizard;

namespace Jalvirio.Fdm.Plugin.Visualization.ChangeTemplate
{
   internal class ChangeTemplateWizardEngine : IExtendedWizardEngine, IDisposable
   {
      /// <summary>
      /// Every page and activity receives this same object, so values a page writes are seen by
      /// later pages, and navigation reads VisualizationTemplate and IsBunkeringConditionFulfilled
      /// from it.
      /// </summary>
      private readonly ChangeTemplateWizardState _wizardState;

      /// <summary>
      /// Stays null until Initialize returns, which disables Next, Previous and HelpRequest.
      /// </summary>
      private IWizardPage _currentPage;
      
      /// <summary>
      /// Keyed by the page's full type name, so there is one instance per page type; adding a key a
      /// second time throws, so Initialize can succeed only once per engine.
      /// </summary>
      private readonly IDictionary<string, IWizardPage> _pages = new Dictionary<string, IWizardPage>();
      /// <summary>
      /// Holds the toolbar items of all pages in the order the pages are created.
      /// </summary>
      private readonly ToolBarItemCollection _customButtons = new ToolBarItemCollection();
      /// <summary>
      /// Released in insertion order by Dispose.
      /// </summary>
      private readonly List<IDisposable> _disposables = new List<IDisposable>();

      public ChangeTemplateWizardEngine(IServiceManager serviceManager)
      {
         _wizardState = new ChangeTemplateWizardState(serviceManager);
      }

      #region IExtendedWizardEngine Members

      public IToolBarItemCollection ToolBarItems
      {
         get { return _customButtons; }
      }

      public Image HeaderImage
      {
         get { return Resources.EditTemplate; }
      }

      public bool NextPageAvailable
      {
         // Next is offered on every page, including WorkingPageWindow, whose successor is the
         // first page again.
         get { return _currentPage != null; }
      }

      public bool PreviousPageAvailable
      {
         get
         {
            if ( _currentPage == null )
            {
               return false;
            }

            // The comparison is on the exact runtime type, so a subclass of EditTemplateWindow
            // would not be treated as the first page.
            if ( _currentPage.GetType() == typeof ( EditTemplateWindow ) )
            {
               return false;
            }
            else
            {
               return true;
            }
         }
      }

      public Size MaxPageSize
      {
         get
         {
            return new Size(600, 400);
         }
      }

      /// <summary>
      /// Builds the pages in a fixed order and returns EditTemplateWindow as the first page. The
      /// locals sit outside the try so that the catch block can reach whatever had been created
      /// before a failure.
      /// </summary>
      public IWizardPage Initialize(IWizardHost wizardHost)
      {
         EditTemplateWindow editTemplateWindow = null;
         SelectDevicesWindow selectDevicesWindow = null;
         SelectChannelsWindow selectChannelsWindow = null;
         ChangeBunkeringProfilePage bunkeringPage = null;
         WorkingPageWindow workingWindow = null;
         SelectLiveChannelsWindow selectLiveChannelsWindow = null;
         ReadingChannelsWindow readingChannelsWindow = null;
         ReadingChannelsActivity readingChannelsActivity = null;

         try
         {
            editTemplateWindow = new EditTemplateWindow();
            editTemplateWindow.Dock = DockStyle.Fill;
            editTemplateWindow.Initialize(_wizardState);
            editTemplateWindow.HelpRequested += OnHelpRequested;
            // Takes a snapshot of the page's toolbar items into the shared collection.
            _customButtons.AddRange(editTemplateWindow.ToolBarItems.ToArray());
            _pages.Add(typeof (EditTemplateWindow).FullName, editTemplateWindow);
            _disposables.Add(editTemplateWindow);

            selectDevicesWindow = new SelectDevicesWindow();
            selectDevicesWindow.Dock = DockStyle.Fill;
            selectDevicesWindow.Initialize(_wizardState);
            selectDevicesWindow.HelpRequested += OnHelpRequested;
            _customButtons.AddRange(selectDevicesWindow.ToolBarItems.ToArray());
            _pages.Add(typeof (SelectDevicesWindow).FullName, selectDevicesWindow);
            _disposables.Add(selectDevicesWindow);

            selectChannelsWindow = new SelectChannelsWindow();
            selectChannelsWindow.Dock = DockStyle.Fill;
            selectChannelsWindow.Initialize(_wizardState);
            selectChannelsWindow.HelpRequested += OnHelpRequested;
            _customButtons.AddRange(selectChannelsWindow.ToolBarItems.ToArray());
            _pages.Add(typeof (SelectChannelsWindow).FullName, selectChannelsWindow);
            _disposables.Add(selectChannelsWindow);

            bunkeringPage = new ChangeBunkeringProfilePage(_wizardState);
            bunkeringPage.Dock = DockStyle.Fill;
            bunkeringPage.HelpRequested += OnHelpRequested;
            _customButtons.AddRange(bunkeringPage.ToolBarItems.ToArray());
            _pages.Add(typeof (ChangeBunkeringProfilePage).FullName, bunkeringPage);
            _disposables.Add(bunkeringPage);

            //Page SelectLiveChannels
            readingChannelsActivity = new ReadingChannelsActivity(_wizardState);
            // The reading window runs the activity; both are tracked, and the activity is added
            // first, so Dispose releases it before its window.
            readingChannelsWindow = new ReadingChannelsWindow(readingChannelsActivity);
            readingChannelsWindow.Dock = DockStyle.Fill;
            readingChannelsWindow.HelpRequested += OnHelpRequested;
            _customButtons.AddRange(readingChannelsWindow.ToolBarItems.ToArray());
            _pages.Add(typeof(ReadingChannelsWindow).FullName, readingChannelsWindow);
            _disposables.Add(readingChannelsActivity);
            _disposables.Add(readingChannelsWindow);

            selectLiveChannelsWindow = new SelectLiveChannelsWindow(_wizardState);
            selectLiveChannelsWindow.Dock = DockStyle.Fill;
            selectLiveChannelsWindow.HelpRequested += OnHelpRequested;
            _customButtons.AddRange(selectLiveChannelsWindow.ToolBarItems.ToArray());
            _pages.Add(typeof(SelectLiveChannelsWindow).FullName, selectLiveChannelsWindow);
            _disposables.Add(selectLiveChannelsWindow);

            UpdateTemplateActivity updateTemplateActivity = new UpdateTemplateActivity(_wizardState);
            workingWindow = new WorkingPageWindow(updateTemplateActivity);
            workingWindow.Dock = DockStyle.Fill;
            workingWindow.HelpRequested += OnHelpRequested;
            _customButtons.AddRange(workingWindow.ToolBarItems.ToArray());
            _pages.Add(typeof (WorkingPageWindow).FullName, workingWindow);
            _disposables.Add(workingWindow);

            // The wizard starts on the template editing page.
            _currentPage = editTemplateWindow;

            return _currentPage;
         }
         catch
         {
            // Any page or activity constructed before the failure is disposed here; the bare throw
            // then rethrows the original exception with its stack trace.
            if (editTemplateWindow != null)
            {
               editTemplateWindow.Dispose();
            }
            if (selectDevicesWindow != null)
            {
               selectDevicesWindow.Dispose();
            }
            if (selectChannelsWindow != null)
            {
               selectChannelsWindow.Dispose();
            }
            if (bunkeringPage != null)
            {
               bunkeringPage.Dispose();
            }
            if (workingWindow != null)
            {
               workingWindow.Dispose();
            }
            if (selectLiveChannelsWindow != null)
            {
               selectLiveChannelsWindow.Dispose();
            }
            if (readingChannelsWindow != null)
            {
               readingChannelsWindow.Dispose();
            }
            if (readingChannelsActivity != null)
            {
               readingChannelsActivity.Dispose();
            }
            throw;
         }
      }

      public IWizardPage NextPage()
      {
         // Returns null when no page is current or when the current type matches none of the
         // branches below.
         if (NextPageAvailable)
         {
            if ( _currentPage.GetType() == typeof ( EditTemplateWindow ) )
            {
               _currentPage = _pages[typeof (SelectDevicesWindow).FullName];
               return _currentPage;
            }

            if ( _currentPage.GetType() == typeof ( SelectDevicesWindow ))
            {
               // Only a non-null IVisualizationTemplate takes the channel-selection path; any
               // other template, including null, goes through ReadingChannelsWindow and
               // SelectLiveChannelsWindow.
               if (_wizardState.VisualizationTemplate is IVisualizationTemplate)
               {
                  // With the bunkering condition true the bunkering profile page replaces channel
                  // selection; with it false, SelectChannelsWindow is shown.
                  _currentPage = _wizardState.IsBunkeringConditionFulfilled 
                                 ? _pages[typeof (ChangeBunkeringProfilePage).FullName] 
                                 : _pages[typeof (SelectChannelsWindow).FullName];
               }
               else
               {
                  _currentPage = _pages[typeof(ReadingChannelsWindow).FullName];
               }

               return _currentPage;
            }

            // The live path always runs reading first, then live channel selection.
            if (_currentPage.GetType() == typeof(ReadingChannelsWindow))
            {
               _currentPage = _pages[typeof(SelectLiveChannelsWindow).FullName];
               return _currentPage;
            }

            // All three branches end in the working page, which runs the UpdateTemplateActivity.
            if (_currentPage.GetType() == typeof(SelectChannelsWindow) || _currentPage.GetType() == typeof(SelectLiveChannelsWindow) || _currentPage.GetType() == typeof(ChangeBunkeringProfilePage))
            {
               _currentPage = _pages[typeof (WorkingPageWindow).FullName];
               return _currentPage;
            }

            if ( _currentPage.GetType() == typeof ( WorkingPageWindow ))
            {
               // Next on the working page wraps back to the editing page, so the sequence forms a
               // loop.
               _currentPage = _pages[typeof (EditTemplateWindow).FullName];
               return _currentPage;
            }
         }

         return null;
      }

      public IWizardPage PreviousPage()
      {
         if (PreviousPageAvailable)
         {
            if ( _currentPage.GetType() == typeof ( EditTemplateWindow ) )
            {
               return null;
            }

            // Previous from device selection returns to the first page.
            if ( _currentPage.GetType() == typeof (SelectDevicesWindow) )
            {
               _currentPage = _pages[typeof (EditTemplateWindow).FullName];
               return _currentPage;
            }

            if (_currentPage.GetType() == typeof(SelectChannelsWindow) || _currentPage.GetType() == typeof(ChangeBunkeringProfilePage))
            {
               _currentPage = _pages[typeof (SelectDevicesWindow).FullName];
               return _currentPage;
            }

            // Both pages of the live path go back to device selection, so stepping back from
            // SelectLiveChannelsWindow skips the reading page.
            if (_currentPage.GetType() == typeof(ReadingChannelsWindow))
            {
               _currentPage = _pages[typeof(SelectDevicesWindow).FullName];
               return _currentPage;
            }

            if (_currentPage.GetType() == typeof(SelectLiveChannelsWindow))
            {
               _currentPage = _pages[typeof(SelectDevicesWindow).FullName];
               return _currentPage;
            }

            if ( _currentPage.GetType() == typeof ( WorkingPageWindow ))
            {
               // Repeats the forward decision, so Back from the working page returns to the page
               // that led there, provided the template and bunkering condition have not changed in
               // between.
               if (_wizardState.VisualizationTemplate is IVisualizationTemplate)
               {
                  _currentPage = _wizardState.IsBunkeringConditionFulfilled 
                                 ? _pages[typeof (ChangeBunkeringProfilePage).FullName] 
                                 : _pages[typeof (SelectChannelsWindow).FullName];
               }
               else
               {
                  _currentPage = _pages[typeof(SelectLiveChannelsWindow).FullName];
               }
               return _currentPage;
            }
         }
         
         return null;
      }

      public void HelpRequest()
      {
         if ( _currentPage == null )
         {
            return;
         }
 
         // Default key, kept for pages without a branch below: the bunkering, reading and live
         // channel pages.
         OnlineHelpKey helpKey = OnlineHelpKey.TemplateManagement;

         if (_currentPage is EditTemplateWindow)
         {
            helpKey = OnlineHelpKey.TemplateManagement;
         }
         else if ( _currentPage is SelectDevicesWindow )
         {
            helpKey = OnlineHelpKey.TemplateManagementSelectDevice;
         }
         else if ( _currentPage is SelectChannelsWindow )
         {
            helpKey = OnlineHelpKey.TemplateManagementSelectChannels;
         }
         else if ( _currentPage is WorkingPageWindow )
         {
            helpKey = OnlineHelpKey.TemplateManagementWorkingPage;
         }

         // Opens help relative to the current page's control with the chosen key.
         OnlineHelp.OpenHelp(_currentPage.Page, helpKey);
      }

      public IWizardPageExtendedInfo CurrentPageExtendedInfo
      {
         get 
         {
            // Null when the current page does not implement IWizardPageExtendedInfo.
            return _currentPage as IWizardPageExtendedInfo;
         }
      }

      #endregion

      public ChangeTemplateWizardState WizardState
      {
         get { return _wizardState; }
      }

      /// <summary>
      /// Releases the collected items only when called from Dispose(); with disposing false nothing
      /// is done.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
         if (disposing)
         {
            foreach (var disposable in _disposables)
            {
               disposable.Dispose();
            }
         }
      }

      public void Dispose()
      {
         Dispose(true);
         // Stops the runtime from calling a finalizer for this instance after it has been
         // disposed.
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Every page's HelpRequested lands here; the key follows _currentPage rather than sender,
      /// and setting Handled stops further handling of the event.
      /// </summary>
      private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
      {
         HelpRequest();
         hlpevent.Handled = true;
      }
   }
}
