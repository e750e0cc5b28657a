/*
 * Shows the shared LogApp through the page's DataContext, assigned before InitializeComponent, and
 * empties its log when Clear is clicked.
 */
using OBS_ACTION.Request;
using System.Windows;
using System.Windows.Controls;

namespace OBS_ACTION.UI.PageUI
{
    public partial class LogAppPage : Page
    {
        private readonly LogApp _logApp;

        public LogAppPage(LogApp logApp)
        {
            _logApp = logApp;
            this.DataContext = _logApp;
            InitializeComponent();

        }

        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            _logApp.ClearLog();
        }
    }
}
