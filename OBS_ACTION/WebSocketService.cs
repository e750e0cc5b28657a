/*
 * Connects to a WebSocket server at a configured address, reads each whole message and turns text
 * messages into chat and gift entries in shared UI collections. StartConnection retries until a
 * connection opens and then awaits the receive loop. When the server closes or a receive fails,
 * the loop calls StartConnection again from inside itself, so each reconnect nests inside the
 * previous call. _isStopped, set by StopConnection, stops that reconnecting. Gift events are also
 * passed to the gift form handler and, when the UpdateGift:Update setting is true, gift ids not
 * seen before are stored through the gift service and the local context.
 */
using Newtonsoft.Json;
using OBS_ACTION.Request;
using OBS_ACTION.Service;
using OBS_ACTION.SERVICE.DbLocal;
using OBS_ACTION.SERVICE.IService;
using static OBS_ACTION.Request.Tiknify_Event;
using OBS_ACTION.UI.PageNofication;
using System.Net.WebSockets;
using System.Text;
using System.Windows;
using OBS_ACTION.CORE.Models;

public class WebSocketService
{
    /// <summary>
    /// Replaced by a new client on each connect attempt, and the previous one is disposed first.
    /// </summary>
    private ClientWebSocket _webSocket;
    private readonly HandleGiftFormSocket _handleGiftForm;
    private Uri _serverUri;
    private ContextLocal _contextLocal;
    private Microsoft.Extensions.Configuration.IConfiguration _configuration;
    private readonly IGiftAvalibleService _giftAvalibleService;
    public LogApp _logApp { get; private set; }
    /// <summary>
    /// Set true only after ConnectAsync succeeds; the receive loop runs while it stays true, and
    /// StopConnection does nothing while it is false.
    /// </summary>
    private bool _isConnected = false;
    /// <summary>
    /// Set by StopConnection, so the receive loop ends instead of reconnecting; StartConnection
    /// clears it.
    /// </summary>
    private bool _isStopped = false;
    private readonly bool _updateGift;
    /// <summary>
    /// Reused for every message and cleared before each one; once doubled it keeps its larger size
    /// for later messages.
    /// </summary>
    private byte[] buffer = new byte[20480];
    /// <summary>
    /// In milliseconds; the retry log divides by 1000, so it reads "Retrying in 5s".
    /// </summary>
    private const int ReconnectDelay = 5000;
    public string url;
    public WebSocketService(Microsoft.Extensions.Configuration.IConfiguration configuration, IGiftAvalibleService giftAvalibleService, LogApp logApp, ContextLocal contextLocal, HandleGiftFormSocket handleGiftForm)
    {
        //Inject
        _contextLocal = contextLocal;
        _giftAvalibleService = giftAvalibleService;
        _handleGiftForm = handleGiftForm;
        //Log
        _logApp = logApp;

        _configuration = configuration;

        url = _configuration["ConfigObs:Url"] ?? "ws://localhost:21213/";

        // Only a value that bool.TryParse accepts turns gift storing on, for example "true" or
        // "True"; "yes" or "1" leave it off.
        var updateGift = _configuration["UpdateGift:Update"] ?? "false";

        // An unparsable value leaves result false, so gift storing stays off unless the setting
        // reads as a valid true.
        bool.TryParse(updateGift, out var result);

        _updateGift = result;

    }
    /// <summary>
    /// Retries without limit, waiting ReconnectDelay between failed attempts; it returns only after
    /// a receive loop ends, or at once if already connected.
    /// </summary>
    public async Task StartConnection()
    {
        _isStopped = false;

        while (true)
        {
            try
            {

                if (!_isConnected)
                {
                    _logApp.AddLog(LogApp.LogType.Action, "Attempting to connect to WebSocket server...");
                    // Kept inside the try, so an invalid configured address is logged and retried
                    // like a failed connect.
                    _serverUri = new Uri(url);
                    _webSocket?.Dispose();
                    _webSocket = new ClientWebSocket();
                    await _webSocket.ConnectAsync(_serverUri, CancellationToken.None);
                    _isConnected = true;
                    _logApp.AddLog(LogApp.LogType.Event, "Connected to WebSocket server.");
                    // Awaited, so StartConnection stays pending for as long as messages are being
                    // read.
                    await ListenForMessages();
                }

                break;
            }
            catch (Exception ex)
            {
                _logApp.AddLog(LogApp.LogType.Error, $"Connection failed: {ex.Message}. Retrying in {ReconnectDelay / 1000}s...");
                await Task.Delay(ReconnectDelay);
            }
        }
    }
    private async Task ListenForMessages()
    {
        while (_isConnected)
        {
            try
            {
                Array.Clear(buffer, 0, buffer.Length);
                // A message may arrive in several receives; they are gathered until its end, and
                // the buffer doubles when a message outgrows it.
                WebSocketReceiveResult result;
                var count = 0;
                do
                {
                    // Grows only when a message has filled the buffer and is not yet complete; for
                    // example, 20480 bytes received without EndOfMessage doubles it to 40960, and
                    // the next receive writes from offset 20480.
                    if (count == buffer.Length)
                        Array.Resize(ref buffer, buffer.Length * 2);
                    result = await _webSocket.ReceiveAsync(new ArraySegment<byte>(buffer, count, buffer.Length - count), CancellationToken.None);
                    count += result.Count;
                } while (!result.EndOfMessage);
                if (result.MessageType == WebSocketMessageType.Text)
                {

                    // Decoding waits for the final fragment, so a multi-byte UTF-8 character split
                    // across two receives still decodes correctly.
                    var message = Encoding.UTF8.GetString(buffer, 0, count);

                    if (message != "")
                    {
                        HandledataWebsocket(message);
                    }
                }
                else if (result.MessageType == WebSocketMessageType.Close)
                {
                    // The close that StopConnection asked for ends the loop.
                    if (_isStopped)
                        break;
                    _logApp.AddLog(LogApp.LogType.Error, "Server closed the connection.");
                    // Closes this side, then reconnects; when that nested StartConnection returns,
                    // the while condition reads whatever _isConnected the newer connection left.
                    await _webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", CancellationToken.None);
                    _isConnected = false;
                    await StartConnection();
                }
            }
            catch (Exception ex)
            {

                _isConnected = false;

                // Reconnecting happens inside this catch, unless StopConnection was called, so
                // control returns here only after the new connection ends; the error is logged
                // after that and the loop then stops.
                if (!_isStopped)
                    await StartConnection();

                _logApp.AddLog(LogApp.LogType.Error, "receiving message error: " + ex.Message);

                break;
            }
        }
    }

    public void HandledataWebsocket(string message)
    {
        // A payload that is not valid JSON throws here, and ListenForMessages catches it, which
        // drops and reopens the connection; the JSON literal null gives null and is only logged.
        dynamic jsonData = JsonConvert.DeserializeObject(message);

        if (jsonData != null)
        {
            // The verbatim @ is needed because event is a C# keyword; a missing field gives null,
            // which falls to the default case.
            string eventName = jsonData.@event;

            switch (eventName)
            {
                case "chat":
                    HandleChatEvent(jsonData);
                    break;
                case "gift":
                    HandleGiftEvent(jsonData);
                    break;
                case "member":

                    break;
                case "roomUser":

                    break;
                default:

                    break;
            }

        }
        else
        {
            _logApp.AddLog(LogApp.LogType.Error, "Error: Can not Convert type event !!!");
        }
    }

    //Chat
    private void HandleChatEvent(dynamic jsonData)
    {
        var chatEvent = new ChatEvent();

        chatEvent.UrlAvatar = jsonData.data.profilePictureUrl;
        chatEvent.UserName = jsonData.data.nickname;
        chatEvent.Chat = jsonData.data.comment;

        // Invoke runs the add on the UI thread and blocks the receive loop until it finishes.
        Application.Current.Dispatcher.Invoke(() =>
        {
            Instance.ChatEvents.Add(chatEvent);
        });
    }
    //Tất cả Gift Events
    private void HandleGiftEvent(dynamic jsonData)
    {
        // With gift_type 1, only the event whose repeat_end is 1 is recorded, so one combo gives
        // one entry with its final count; other gift types are recorded on every event. For
        // example, diamondCount 5 and repeat_count 3 give Price 15.
        GiftEvent giftEvent;
        //Xử lý gift Combo
        if (jsonData.data.gift.repeat_end == 1 && jsonData.data.gift.gift_type == 1)
        {
            giftEvent = new GiftEvent
            {
                UserName = jsonData.data.nickname,
                IdGift = jsonData.data.giftId,
                UrlImgGift = jsonData.data.giftPictureUrl,
                GiftName = jsonData.data.giftName,
                GiftType = jsonData.data.giftType,
                Coin = jsonData.data.diamondCount,
                Price = jsonData.data.diamondCount * jsonData.data.gift.repeat_count,
                Count = jsonData.data.gift.repeat_count,
                EndCombo = jsonData.data.repeatEnd

            };
            LogicGift(giftEvent);
            return;
        }

        if (jsonData.data.gift.gift_type != 1)
        {
            //Xử lý gift Single
            giftEvent = new GiftEvent
            {
                UserName = jsonData.data.nickname,
                IdGift = jsonData.data.giftId,
                UrlImgGift = jsonData.data.giftPictureUrl,
                GiftName = jsonData.data.giftName,
                GiftType = jsonData.data.giftType,
                Coin = jsonData.data.diamondCount,
                Price = jsonData.data.diamondCount * jsonData.data.gift.repeat_count,
                Count = jsonData.data.gift.repeat_count,
                EndCombo = true
            };

            LogicGift(giftEvent);
        }
    }
    private void LogicGift(GiftEvent giftEvent)
    {

        // TotalGift grows by Price, which is the coin value times the count, not by Coin alone.
        Application.Current.Dispatcher.Invoke(() =>
        {
            Instance.GiftEvents.Add(giftEvent);
            Instance.TotalGift += giftEvent.Price;
        });

        _logApp.AddLog(LogApp.LogType.Event, $"Gift : {giftEvent.GiftName} Count : {giftEvent.Count}");

        // Called after the UI update, on the receive loop's thread.
        _handleGiftForm.HandeleData(giftEvent);

        if (_updateGift)
        {
            // Looks up the local cache by GiftId, so a gift id is stored once; a later event with
            // the same id finds the cached entry and is skipped.
            var existingGift = _contextLocal.GiftAvalibles.Values.Where(e => e.GiftId == giftEvent.IdGift).FirstOrDefault();

            if (existingGift == null)
            {
                var giftAvalible = new GiftAvalible
                {
                    GiftId = giftEvent.IdGift,
                    GiftUrl = giftEvent.UrlImgGift,
                    Name = giftEvent.GiftName,
                    Tpye = giftEvent.GiftType,
                    Coin = giftEvent.Coin
                };

                // Adding to the service and then to the context keeps the cache in step, so the
                // lookup above catches the next event with this id.
                _giftAvalibleService.Add(giftAvalible);

                _contextLocal.AddGift(giftAvalible);

            }

        }

    }

    /// <summary>
    /// Sets _isStopped before CloseAsync, so however the pending receive ends, with a close message
    /// or an exception, the loop ends instead of reconnecting. A notification window reports the
    /// result whether closing succeeds or throws.
    /// </summary>
    public async Task StopConnection()
    {
        if (_isConnected)
        {

            try
            {
                _isStopped = true;
                await _webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", CancellationToken.None);
                _isConnected = false;

                NoficationWindow noficationWindow = new NoficationWindow("Connection Webbsocket Closed !!!");
                noficationWindow.Show();
            }
            catch (Exception)
            {
                NoficationWindow noficationWindow = new NoficationWindow("Error Stopping Connection !!!");
                noficationWindow.Show();
            }

        }
    }
}
