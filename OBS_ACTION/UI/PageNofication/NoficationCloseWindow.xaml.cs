/*
 * Topmost notice that ends the whole application when the user presses its button or five seconds
 * after it is created, whichever comes first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace OBS_ACTION.UI.PageNofication
{
    /// <summary>
    /// Interaction logic for NoficationCloseWindow.xaml
    /// </summary>
    public partial class NoficationCloseWindow : Window
    {
        private DispatcherTimer _timer;


        public NoficationCloseWindow(string content)
        {
            Topmost = true;
            InitializeComponent();
            txtContent.Text = content;

            // The timer starts in the constructor, so the five-second countdown runs from
            // creation, before ShowDialog displays the window.
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(5);
            _timer.Tick += Timer_Tick;
            _timer.Start();
        }
        /// <summary>
        /// Blocks the caller until the window closes, and either way of closing also requests
        /// Application.Current.Shutdown.
        /// </summary>
        public static void ShowDialog(string content)
        {
            var dialog = new NoficationCloseWindow(content);
            dialog.ShowDialog();
        }
        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            Application.Current.Shutdown();
            GC.Collect();
            _timer.Stop();
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            this.Close();
            Application.Current.Shutdown();
            GC.Collect();
            _timer.Stop(); // Dừng Timer
        }
    }
}
