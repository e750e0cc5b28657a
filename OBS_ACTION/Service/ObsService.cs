using Newtonsoft.Json.Linq;
using OBS_ACTION.Request;
using OBSWebsocketDotNet;
using OBSWebsocketDotNet.Communication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OBS_ACTION.Service
{
    /// <summary>
    /// Wraps one obs-websocket connection. Calls check IsConnected first and return false, an empty
    /// list or a message string instead of throwing.
    /// </summary>
    public class ObsService
    {
        private readonly OBSWebsocket _oBSWebsocket;
        /// <summary>
        /// 4455 is the obs-websocket 5 default port on the local machine.
        /// </summary>
        private readonly string urlHost = "ws://localhost:4455/";
        private readonly string pass = "<obs-websocket-password>";
        private bool _isReconnecting;
        private LogApp _logApp;
        public ObsService(LogApp logApp)
        {
            _logApp = logApp;
            _oBSWebsocket = new OBSWebsocket();
            _oBSWebsocket.Connected += OnConnected;
            _oBSWebsocket.Disconnected += OnDisconnected;
            // The connect loop is not awaited, so the constructor returns while connecting
            // continues in the background.
            TryConnect();
        }
        /// <summary>
        /// A drop starts a new loop only if none is running. OnConnected clears _isReconnecting.
        /// </summary>
        private void OnDisconnected(object? sender, ObsDisconnectionInfo e)
        {
            if(_isReconnecting == false)
                TryConnect();
        }
        private async Task TryConnect()
        {
            _isReconnecting = true;
            // ConnectAsync returns before the handshake finishes, hence the wait before checking.
            // Each pass takes 2 s, plus 3 s more if still unconnected, so attempts come about
            // every 5 s.
            while (!_oBSWebsocket.IsConnected) 
            {
                try
                {
                    // Log writes go through the UI dispatcher because AddLog changes an
                    // ObservableCollection.
                    Application.Current.Dispatcher.Invoke(() => { _logApp.AddLog(LogApp.LogType.Action, "Attempting to connect to OBS ..."); });
                    _oBSWebsocket.ConnectAsync(urlHost, pass);
                    await Task.Delay(2000);
                    if (!_oBSWebsocket.IsConnected)
                    {
                        await Task.Delay(3000);
                    }

                }
                catch (Exception ex)
                {
                    Application.Current.Dispatcher.Invoke(() => { _logApp.AddLog(LogApp.LogType.Error, $"Error While Try connect to OBS : {ex}"); });
                }
            }
        }
        private void OnConnected(object? sender, EventArgs e)
        {
            _isReconnecting = false;
            Application.Current.Dispatcher.Invoke(() => { _logApp.AddLog(LogApp.LogType.Event, "Connected to OBS !!! "); });
        }
        /// <summary>
        /// Reports the state right after the connect starts. Because the handshake is not awaited,
        /// this can be false even though OnConnected later fires.
        /// </summary>
        public bool Connect(string host,string password)
        {
            if(_oBSWebsocket.IsConnected)
            {
                return true;
            }
            try
            {
                _oBSWebsocket.ConnectAsync(host, password);
                return _oBSWebsocket.IsConnected;
            }
            catch(Exception) 
            {
                return false;
            }
        }
        public void Disconnect()
        {
            if(_oBSWebsocket.IsConnected)
            {
                _oBSWebsocket.Disconnect();
            }
        }
        public bool IsConnected()
        {
            return _oBSWebsocket.IsConnected;
        }
        public bool ChangeScene(string scene)
        {
            if(_oBSWebsocket.IsConnected)
            {
                _oBSWebsocket.SetCurrentProgramScene(scene);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true only when it issued a start. An already active virtual camera gives false.
        /// </summary>
        public bool OpenCamera()
        {
            if(_oBSWebsocket.IsConnected == true)
            {
                var status = _oBSWebsocket.GetVirtualCamStatus();
                if(status.IsActive == false)
                {
                    Application.Current.Dispatcher.Invoke(() => { _logApp.AddLog(LogApp.LogType.Event, "Will Open Camera !!! "); });
                    _oBSWebsocket.StartVirtualCam();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// "Profile" here means an OBS scene collection.
        /// </summary>
        public List<string> GetListProfile()
        {
            if(_oBSWebsocket.IsConnected == true)
            {
                return _oBSWebsocket.GetSceneCollectionList();
            }
            return new List<string>();
        }
        public bool ChangeProfile(string nameProfile)
        {
            if(_oBSWebsocket.IsConnected == true)
            {
                _oBSWebsocket.SetCurrentSceneCollection(nameProfile);
                return true;
            }
            return false;
        }
        /// <summary>
        /// When disconnected, returns the literal text "Error !!!" in place of a name.
        /// </summary>
        public string GetProfileCurren()
        {
            if(_oBSWebsocket.IsConnected == true)
            {
                return _oBSWebsocket.GetCurrentSceneCollection();
            }
            return "Error !!!";
        }
        public List<string> GetListScene()
        {
            if(_oBSWebsocket.IsConnected == true)
            {
                return _oBSWebsocket.ListScenes().Select(e => e.Name).ToList();
            }
            return new List<string>();
        }
        /// <summary>
        /// Searches only the current program scene and takes the first item whose source name
        /// matches. Returns false if nothing matches or a request throws.
        /// </summary>
        public bool OpenSoure(string soure)
        {
            if (_oBSWebsocket.IsConnected == false)
                return false;
            try
            {
                string scene = _oBSWebsocket.GetCurrentProgramScene();
                var get = _oBSWebsocket.GetSceneItemList(scene).Where(e => e.SourceName == soure).FirstOrDefault();
                if (get == null)
                    return false;
                _oBSWebsocket.SetSceneItemEnabled(scene, get.ItemId, true);
                return true;
            }
            catch(Exception) 
            {
                return false;
            }
        }
        public bool CloseSoure(string soure)
        {
            if (_oBSWebsocket.IsConnected == false)
                return false;
            try
            {
                string scene = _oBSWebsocket.GetCurrentProgramScene();
                var get = _oBSWebsocket.GetSceneItemList(scene).Where(e => e.SourceName == soure).FirstOrDefault();
                if (get == null)
                    return false;
                _oBSWebsocket.SetSceneItemEnabled(scene, get.ItemId, false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public string GetSceneCurren()
        {
            // When disconnected, returns this message text in place of a scene name.
            if (_oBSWebsocket.IsConnected == false)
                return "Can't Not Get Scene Curren !!!";
            return _oBSWebsocket.GetCurrentProgramScene();
        }
        /// <summary>
        /// The scene argument is used as the source and input name throughout. The item is hidden,
        /// its media is reset, it is shown for time seconds, then hidden again; 2.5 gives 2500 ms
        /// visible. If the first hide fails, nothing else runs.
        /// </summary>
        public async Task<bool> OpenSoureCountDonw(string scene, float time)
        {
            if (_oBSWebsocket.IsConnected == false)
                return false;
            if (CloseSoure(scene))
            {
                // A source that is not an input, or a connection that drops here, gives false.
                try
                {
                    var setting = _oBSWebsocket.GetInputSettings(scene);
                    setting.Settings["playback_position"] = 0;
                    setting.Settings["looping"] = true;
                    setting.Settings["is_local_file"] = true;
                    setting.Settings["close_file_when_inactive"] = true;
                    setting.Settings["restart_on_activate"] = true;
                    // Overlay false replaces the whole settings object. Writing back the fetched
                    // settings keeps the other keys.
                    _oBSWebsocket.SetInputSettings(scene, setting.Settings, false);
                }
                catch (Exception)
                {
                    return false;
                }
                // Short pause between writing the settings and showing the item.
                await Task.Delay(100);
                var open = OpenSoure(scene);
                if(open)
                {
                    await Task.Delay((int)Math.Floor(time * 1000));
                    return CloseSoure(scene);
                }
            }
            return false;
        }
        public List<OBSWebsocketDotNet.Types.SceneItemDetails> GetListSoureCurrenScene()
        {
            if (_oBSWebsocket.IsConnected == false)
                return new List<OBSWebsocketDotNet.Types.SceneItemDetails>();
            string getCurrenScene = GetSceneCurren();
            if (getCurrenScene == null)
                return new List<OBSWebsocketDotNet.Types.SceneItemDetails>();
            var listSource = _oBSWebsocket.GetSceneItemList(getCurrenScene);
            if(listSource != null) 
            {
                return listSource;
            }
            return new List<OBSWebsocketDotNet.Types.SceneItemDetails>();
        }
    }
}
