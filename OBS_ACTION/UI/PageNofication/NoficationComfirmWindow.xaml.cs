/*
 * Topmost yes/no prompt whose static ShowDialog blocks until the window closes. It returns true
 * only when the yes button set _result; the no and close buttons, or closing the window any other
 * way, give false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OBS_ACTION.UI.PageNofication
{
    /// <summary>
    /// Interaction logic for NoficationComfirmWindow.xaml
    /// </summary>
    public partial class NoficationComfirmWindow : Window
    {
        /// <summary>
        /// Stays null when the window is closed without a button, which ShowDialog reads as false.
        /// </summary>
        private bool? _result;
        public NoficationComfirmWindow(string content)
        {
            Topmost = true;
            InitializeComponent();
            txtContent.Text = content;
        }
        public static bool ShowDialog(string content)
        {
            var dialog = new NoficationComfirmWindow(content);
            dialog.ShowDialog();
            return dialog._result == true;
        }       

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            _result = true;
            this.Close();
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            _result = false;
            this.Close();
        }

        /// <summary>
        /// Lets the window be dragged by pressing the left mouse button anywhere on it.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            _result = false;
            this.Close();
        }
    }
}
