/*
 * Single shared store of live-room data: chat messages, gift events, per-gift totals, a gift
 * counter and a user count. The three ObservableCollections are created once and have private
 * setters, so listeners attached to them stay attached and see each Add. TotalGift raises
 * PropertyChanged only when its value really changes, while CountUserInRoom raises nothing.
 */
using System.Collections.ObjectModel;

namespace OBS_ACTION.Request
{
    public class Tiknify_Event : System.ComponentModel.INotifyPropertyChanged
    {
        private static Tiknify_Event _instance;
        /// <summary>
        /// The private constructor leaves this property as the only way to get an instance; the
        /// first read creates it, and later reads return that same object.
        /// </summary>
        public static Tiknify_Event Instance => _instance ??= new Tiknify_Event();
        private int _totalGift;
        public ObservableCollection<ChatEvent> ChatEvents { get; private set; } = new ObservableCollection<ChatEvent>();
        public ObservableCollection<GiftEvent> GiftEvents { get; private set; } = new ObservableCollection<GiftEvent>();
        public ObservableCollection<ListTotalGift> ListTotalGifts { get; private set; } = new ObservableCollection<ListTotalGift>();
        public int TotalGift
        {
            get => _totalGift;
            set
            {
                if (_totalGift != value)
                {
                    _totalGift = value;
                    OnPropertyChanged(nameof(TotalGift));
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Setting this raises no PropertyChanged, so no change notice reaches listeners.
        /// </summary>
        public int CountUserInRoom { get; set; }
        private Tiknify_Event()
        {

        }
        public class ChatEvent
        {
            public string UrlAvatar { get; set; } = string.Empty;
            public string UserName { get; set; } = string.Empty;
            public string Chat { get; set; } = string.Empty;
        }
        public class GiftEvent
        {
            public string UserName { get; set; } = string.Empty;
            public string UrlImgGift { get; set; } = string.Empty;
            public string GiftName { get; set; } = string.Empty;
            public int IdGift { get; set; }
            public int GiftType { get; set; }
            public int Total { get; set; }
            public int Coin { get; set; }
            public bool EndCombo { get; set; }
            /// <summary>
            /// HandleGiftFormSocket passes IdGift and Count to the action lookup and uses Count as
            /// the number of repeats or sound plays.
            /// </summary>
            public int Count { get; set; }
            public int Price { get; set; }

        }
        public class ListTotalGift
        {
            public string GiftName { get; set; } = string.Empty;
            public string UrlImgGift { get; set; } = string.Empty;
            public int Total { get; set; }
        }
        /// <summary>
        /// Each Add raises the collection's change event on the calling thread.
        /// </summary>
        public void AddChatEvent(ChatEvent chatEvent) => ChatEvents.Add(chatEvent);
        public void AddGiftEvent(GiftEvent giftEvent) => GiftEvents.Add(giftEvent);
        public void AddTotalGift(ListTotalGift totalGift) => ListTotalGifts.Add(totalGift);
    }
}
