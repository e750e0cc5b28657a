using OBS_ACTION.Request;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace OBS_ACTION.UI.PageUI
{
    /// <summary>
    /// Interaction logic for ViewLivePage.xaml
    /// </summary>
    public partial class ViewLivePage : Page
    {
        /// <summary>
        /// Each list has its own flag. True means the list follows its newest item.
        /// </summary>
        private bool _chatAutoScroll = true;
        private bool _giftAutoScroll = true;
        public ViewLivePage()
        {
            InitializeComponent();
            GetLogoImg();
            // TotalGift, Like, GiftEvents and ChatEvents all bind to this shared instance.
            DataContext = Tiknify_Event.Instance;
        }
        public void GetLogoImg()
        {
            var imagePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IMG/logoCoin.png");
            imgLogoCoin.Source = new BitmapImage(new Uri(imagePath));
        }

        // Khi di chuột vào ListView của chat, tạm dừng auto scroll
        private void ChatListView_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering stops auto-scroll, so a reader is not pulled to the bottom while new
            // comments arrive.
            _chatAutoScroll = false;
        }

        // Khi rời chuột khỏi ListView của chat, kích hoạt lại auto scroll
        private void ChatListView_MouseLeave(object sender, MouseEventArgs e)
        {
            _chatAutoScroll = true;
        }

        // Event khi ListView của chat thay đổi nội dung
        private void ChatListView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // ScrollChanged fires when items are added as well as on manual scrolls.
            // ScrollToBottom raises it again, but once the list is at the bottom the offset stops
            // changing.
            if (e.OriginalSource is ScrollViewer scrollViewer && _chatAutoScroll)
            {
                scrollViewer.ScrollToBottom();
            }
        }

        // Tương tự, xử lý cho ListView của gift
        private void GiftListView_MouseEnter(object sender, MouseEventArgs e)
        {
            _giftAutoScroll = false;
        }

        private void GiftListView_MouseLeave(object sender, MouseEventArgs e)
        {
            _giftAutoScroll = true;
        }

        private void GiftListView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // This works the same as the chat list, using the gift flag.
            if (e.OriginalSource is ScrollViewer scrollViewer && _giftAutoScroll)
            {
                scrollViewer.ScrollToBottom();
            }
        }
    }
}
