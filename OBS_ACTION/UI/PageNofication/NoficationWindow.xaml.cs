/*
 * Topmost informational popup that closes itself after five seconds, or when its yes or close
 * button is pressed, without ending the application. Unlike the prompt, it returns nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace OBS_ACTION.UI.PageNofication
{
    /// <summary>
    /// Interaction logic for NoficationWindow.xaml
    /// </summary>
    public partial class NoficationWindow : Window
    {
        private DispatcherTimer _timer;
        /// <summary>
        /// The settings page creates instances directly and shows them with the inherited instance
        /// ShowDialog, not the static helper; the timer still starts here.
        /// </summary>
        public NoficationWindow(string content)
        {
            Topmost = true;
            InitializeComponent();
            txtContent.Text = content;

            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(5);
            _timer.Tick += Timer_Tick;
            _timer.Start();
        }
        public static void ShowDialog(string content)
        {
            var dialog = new NoficationWindow(content);
            dialog.ShowDialog();
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            _timer.Stop();
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            _timer.Stop();
        }
        /// <summary>
        /// Stopping the timer after the first close keeps later ticks from calling Close again on
        /// the already closed window.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            this.Close();
            _timer.Stop();
        }
    }
}
