using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.IO;
using System.Reflection;

namespace Model903.Diagnostics.Dynamic
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            //Ideally we should be logging issues in all threads.  But since this main thread is running mostly all the time
            //we may only need to catch exceptions in the main thread.
            Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            this.KeyUp += MainWindow_KeyUp;
            this.Loaded += MainWindow_Loaded;
        }

        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = this.Title + "  [v" + new AssemblyName(Assembly.GetExecutingAssembly().FullName).Version.ToString() + "]";
        }

        void MainWindow_KeyUp(object sender, KeyEventArgs e)
        {
            //Toggle Full Screen Mode on and off  (Alt + Enter)
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.Return)
            {
                ToggleFullScreenMode();
                return;
            }

            //Escape will restore from full screen
            if (e.Key == Key.Escape)
            {
                RestoreWindow();
                return;
            }
        }

        private void ToggleFullScreenMode()
        {
            if (this.WindowState != WindowState.Maximized || this.WindowStyle != WindowStyle.None)
                ResizeWindowFullScreen();
            else
                RestoreWindow();
        }

        private void ResizeWindowFullScreen()
        {
            this.WindowStyle = WindowStyle.None;
            this.WindowState = WindowState.Maximized;
        }

        private void RestoreWindow()
        {
            this.WindowStyle = WindowStyle.SingleBorderWindow;
            this.WindowState = WindowState.Normal;
        }

        //Handle Full Screen Mode toggling from the context menu
        private void FullScreenContextMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ToggleFullScreenMode();
        }

        /// <summary>
        /// Marks every UI-thread exception as handled so the window stays open; a failure that
        /// repeats on each dispatch will show a new message box every time.
        /// </summary>
        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            LogException(e.Exception.Message, e.Exception.ToString());
            e.Handled = true; //Abort shutting down
        }

        /// <summary>
        /// The CLR ends the process after this handler when IsTerminating is true, so the log write
        /// and message box must finish here.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string summary = "Unexpected AppDomain exception." + (e.IsTerminating == true ? Environment.NewLine + "The application will now be closed." : string.Empty);
            LogException(summary, e.ExceptionObject.ToString());
            //Do not handle or we'll lose the closing of the app
        }

        private bool LogException(string summary, string details)
        {
            bool loggedToFile;

            //Error message to log to a file
            string path = string.Empty;
            try
            {
                // The log goes in the current working directory, not the executable's folder, so
                // where it ends up depends on how the app was launched.
                path = Environment.CurrentDirectory + System.IO.Path.DirectorySeparatorChar + Model903.Diagnostics.Dynamic.Properties.Settings.Default.ExceptionLogFileName;
                // AppendText creates the file if it is absent and adds to it otherwise, so entries
                // from earlier runs are kept.
                using (StreamWriter file = File.AppendText(path))
                {
                    file.WriteLine();
                    file.WriteLine(DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss") + "\t" + details);
                }
                // The message box sits inside the try, so if showing it throws, a second box
                // reports that logging failed even though the file was already written.
                MessageBox.Show("An unexpected exception occurred.\nThe error details have been logged to [" + path + "]" + "\n\n" + summary, "Unexpected Exception", MessageBoxButton.OK);
                loggedToFile = true;
            }
            catch (Exception)
            { //Catch all exceptions that may occur while attempting to log the exception to a file
                MessageBox.Show("An unexpected exception occurred.\nThe application was unable to log the error details." + "\n\n" + summary, "Unexpected Exception", MessageBoxButton.OK);
                loggedToFile = false;
            }
            return loggedToFile;
        }
    }
}
