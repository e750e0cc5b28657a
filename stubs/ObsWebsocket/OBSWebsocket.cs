// Stand-in for the obs-websocket-dotnet package, which the registry here does not serve: a client
// of the obs-websocket 5 protocol over System.Net.WebSockets with only the members OBS_ACTION
// calls. Hello, Identify (with the authentication string when Hello asks for it), Identified,
// then each request is matched to its response by requestId.
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using OBSWebsocketDotNet.Communication;
using OBSWebsocketDotNet.Types;

namespace OBSWebsocketDotNet;

public class OBSWebsocket
{
    private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(10);
    private readonly ConcurrentDictionary<string, TaskCompletionSource<JObject>> _pending = new();
    private readonly SemaphoreSlim _sendLock = new(1, 1);
    private ClientWebSocket? _socket;

    public event EventHandler? Connected;
    public event EventHandler<ObsDisconnectionInfo>? Disconnected;

    public bool IsConnected { get; private set; }

    /// <summary>
    /// Starts connecting and returns at once; Connected is raised once OBS has identified the
    /// client, Disconnected when the attempt fails or the socket closes.
    /// </summary>
    public void ConnectAsync(string url, string password)
    {
        var socket = new ClientWebSocket();
        socket.Options.AddSubProtocol("obswebsocket.json");
        Interlocked.Exchange(ref _socket, socket)?.Abort();
        _ = Task.Run(() => Run(socket, url, password));
    }

    public void Disconnect()
    {
        _socket?.Abort();
    }

    private async Task Run(ClientWebSocket socket, string url, string password)
    {
        try
        {
            await socket.ConnectAsync(new Uri(url), CancellationToken.None);
            while (socket.State == WebSocketState.Open)
            {
                var message = await Receive(socket);
                if (message == null)
                    break;
                var data = (JObject?)message["d"] ?? new JObject();
                switch ((int?)message["op"])
                {
                    case 0:
                        await Send(socket, 1, Identify(data, password));
                        break;
                    case 2:
                        IsConnected = true;
                        Connected?.Invoke(this, EventArgs.Empty);
                        break;
                    case 7:
                        if (_pending.TryRemove((string?)data["requestId"] ?? string.Empty, out var response))
                            response.TrySetResult(data);
                        break;
                }
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            socket.Dispose();
        }
        // A socket replaced by a newer ConnectAsync ends silently.
        if (Interlocked.CompareExchange(ref _socket, null, socket) != socket)
            return;
        IsConnected = false;
        foreach (var id in _pending.Keys)
        {
            if (_pending.TryRemove(id, out var response))
                response.TrySetException(new WebSocketException("The connection to OBS closed."));
        }
        Disconnected?.Invoke(this, new ObsDisconnectionInfo());
    }

    private static JObject Identify(JObject hello, string password)
    {
        var identify = new JObject { ["rpcVersion"] = 1, ["eventSubscriptions"] = 0 };
        if (hello["authentication"] is JObject auth)
        {
            var secret = Sha256Base64(password + (string?)auth["salt"]);
            identify["authentication"] = Sha256Base64(secret + (string?)auth["challenge"]);
        }
        return identify;
    }

    private static string Sha256Base64(string text)
    {
        return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
    }

    private static async Task<JObject?> Receive(ClientWebSocket socket)
    {
        var buffer = new byte[8192];
        using var text = new MemoryStream();
        WebSocketReceiveResult result;
        do
        {
            result = await socket.ReceiveAsync(buffer, CancellationToken.None);
            if (result.MessageType == WebSocketMessageType.Close)
                return null;
            text.Write(buffer, 0, result.Count);
        } while (!result.EndOfMessage);
        return JObject.Parse(Encoding.UTF8.GetString(text.ToArray()));
    }

    private async Task Send(ClientWebSocket socket, int op, JObject data)
    {
        var bytes = Encoding.UTF8.GetBytes(new JObject { ["op"] = op, ["d"] = data }.ToString(Newtonsoft.Json.Formatting.None));
        await _sendLock.WaitAsync();
        try
        {
            await socket.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None);
        }
        finally
        {
            _sendLock.Release();
        }
    }

    /// <summary>
    /// Sends one request and waits for its response data; a failed request throws.
    /// </summary>
    private JObject Request(string requestType, JObject? requestData = null)
    {
        var socket = _socket;
        if (socket == null || !IsConnected)
            throw new InvalidOperationException("Not connected to OBS.");
        var requestId = Guid.NewGuid().ToString();
        var response = new TaskCompletionSource<JObject>(TaskCreationOptions.RunContinuationsAsynchronously);
        _pending[requestId] = response;
        var request = new JObject { ["requestType"] = requestType, ["requestId"] = requestId };
        if (requestData != null)
            request["requestData"] = requestData;
        try
        {
            Task.Run(() => Send(socket, 6, request)).Wait(RequestTimeout);
            if (!response.Task.Wait(RequestTimeout))
                throw new TimeoutException($"OBS did not answer {requestType}.");
        }
        catch (AggregateException e)
        {
            throw e.InnerException!;
        }
        finally
        {
            _pending.TryRemove(requestId, out _);
        }
        var data = response.Task.Result;
        if ((bool?)data["requestStatus"]?["result"] != true)
            throw new InvalidOperationException($"{requestType} failed: {data["requestStatus"]?["code"]} {data["requestStatus"]?["comment"]}");
        return (JObject?)data["responseData"] ?? new JObject();
    }

    public void SetCurrentProgramScene(string sceneName)
    {
        Request("SetCurrentProgramScene", new JObject { ["sceneName"] = sceneName });
    }

    public VirtualCamStatus GetVirtualCamStatus()
    {
        return new VirtualCamStatus { IsActive = (bool?)Request("GetVirtualCamStatus")["outputActive"] ?? false };
    }

    public void StartVirtualCam()
    {
        Request("StartVirtualCam");
    }

    public List<string> GetSceneCollectionList()
    {
        return Request("GetSceneCollectionList")["sceneCollections"]?.Values<string>().OfType<string>().ToList() ?? new();
    }

    public void SetCurrentSceneCollection(string sceneCollectionName)
    {
        Request("SetCurrentSceneCollection", new JObject { ["sceneCollectionName"] = sceneCollectionName });
    }

    public string GetCurrentSceneCollection()
    {
        return (string?)Request("GetSceneCollectionList")["currentSceneCollectionName"] ?? string.Empty;
    }

    public List<SceneBasicInfo> ListScenes()
    {
        return Request("GetSceneList")["scenes"]?.Select(s => new SceneBasicInfo { Name = (string?)s["sceneName"] ?? string.Empty }).ToList() ?? new();
    }

    public string GetCurrentProgramScene()
    {
        return (string?)Request("GetCurrentProgramScene")["currentProgramSceneName"] ?? string.Empty;
    }

    public List<SceneItemDetails> GetSceneItemList(string sceneName)
    {
        return Request("GetSceneItemList", new JObject { ["sceneName"] = sceneName })["sceneItems"]?
            .Select(i => new SceneItemDetails { SourceName = (string?)i["sourceName"] ?? string.Empty, ItemId = (int?)i["sceneItemId"] ?? 0 })
            .ToList() ?? new();
    }

    public void SetSceneItemEnabled(string sceneName, int sceneItemId, bool sceneItemEnabled)
    {
        Request("SetSceneItemEnabled", new JObject { ["sceneName"] = sceneName, ["sceneItemId"] = sceneItemId, ["sceneItemEnabled"] = sceneItemEnabled });
    }

    public InputSettings GetInputSettings(string inputName)
    {
        return new InputSettings { Settings = (JObject?)Request("GetInputSettings", new JObject { ["inputName"] = inputName })["inputSettings"] ?? new JObject() };
    }

    public void SetInputSettings(string inputName, JObject inputSettings, bool overlay)
    {
        Request("SetInputSettings", new JObject { ["inputName"] = inputName, ["inputSettings"] = inputSettings, ["overlay"] = overlay });
    }
}
