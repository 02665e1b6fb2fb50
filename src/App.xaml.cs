/*
 * Sets up the phone application. The constructor loads the App markup and creates the navigation
 * frame. When a debugger is attached, it also turns on the frame-rate counter and stops the phone
 * from idling. The frame becomes the root visual only after its first navigation completes. Failed
 * navigations and unhandled exceptions break into an attached debugger.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;

namespace _4_In_A_Row_SL
{
    public class App : Application
    {
        public PhoneApplicationFrame RootFrame { get; private set; }

        private bool phoneApplicationInitialized = false;
        private bool _contentLoaded;

        public App()
        {
            UnhandledException += Application_UnhandledException;

            InitializeComponent();

            InitializePhoneApplication();

            if (System.Diagnostics.Debugger.IsAttached)
            {
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
                // Turning off idle detection keeps the screen from locking during a debugging
                // session.
                Microsoft.Phone.Shell.PhoneApplicationService.Current.UserIdleDetectionMode = Microsoft.Phone.Shell.IdleDetectionMode.Disabled;
            }
        }

        private void Application_Launching(object sender, Microsoft.Phone.Shell.LaunchingEventArgs e)
        {
        }

        private void Application_Activated(object sender, Microsoft.Phone.Shell.ActivatedEventArgs e)
        {
        }

        private void Application_Deactivated(object sender, Microsoft.Phone.Shell.DeactivatedEventArgs e)
        {
        }

        private void Application_Closing(object sender, Microsoft.Phone.Shell.ClosingEventArgs e)
        {
        }

        private void RootFrame_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        private void InitializePhoneApplication()
        {
            // Stops a second frame from being built if this is called again.
            if (phoneApplicationInitialized)
                return;

            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        private void CompleteInitializePhoneApplication(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // This waits for the first Navigated event, so the frame is shown only once it holds a
            // page. The handler then unhooks itself, so later navigations do not run it.
            if (RootVisual != RootFrame)
            RootVisual = RootFrame;

            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        /// <summary>
        /// _contentLoaded turns repeat calls into no-ops, so App.xaml is loaded at most once.
        /// </summary>
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            Application.LoadComponent(this, new Uri("/4_In_A_Row_SL;component/App.xaml", UriKind.Relative));
        }
    }
}
