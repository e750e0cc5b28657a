/*
 * Wraps an OBS WebSocket connection. The constructor starts a background retry loop, and a
 * disconnect starts another. Each operation first checks IsConnected and returns false, an empty
 * list or a fixed message when offline. Scene and source calls act on the current program scene
 * and find sources by name. OpenSoureCountDonw, used by SourceManager, combines hide, settings
 * reset and show into a timed display.
 */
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
    public class ObsService
    {
        private readonly OBSWebsocket _obsWebsocket;
        private readonly string urlHost = "ws://localhost:4455/";
        private readonly string pass = "<obs-websocket-password>";
        /// <summary>
        /// True while a TryConnect loop is running; only OnConnected sets it back to false.
        /// </summary>
        private bool _isReconnecting;
        private LogApp _logApp;
        public ObsService(LogApp logApp)
        {
            _logApp = logApp;
            _obsWebsocket = new OBSWebsocket();
            _obsWebsocket.Connected += OnConnected;
            _obsWebsocket.Disconnected += OnDisconnected;
            // The returned task is not awaited, so construction finishes at once while the loop
            // keeps retrying in the background.
            TryConnect();
        }
        private void OnDisconnected(object? sender, ObsDisconnectionInfo e)
        {
            // The flag stops a second retry loop from starting while one is already running.
            if(_isReconnecting == false)
                TryConnect();
        }
        /// <summary>
        /// Each pass logs an attempt, starts ConnectAsync without awaiting it, and checks
        /// IsConnected after 2 seconds. If still offline it waits 3 more seconds, so attempts come
        /// about 5 seconds apart. The loop ends once IsConnected turns true; exceptions are logged
        /// and the loop tries again.
        /// </summary>
        private async Task TryConnect()
        {
            _isReconnecting = true;
            while (!_obsWebsocket.IsConnected) 
            {
                try
                {
                    // Log entries are added through the application's dispatcher, so the
                    // collection is changed on its UI thread.
                    Application.Current.Dispatcher.Invoke(() => { _logApp.AddLog(LogApp.LogType.Action, "Attempting to connect to OBS ..."); });
                    _obsWebsocket.ConnectAsync(urlHost, pass);
                    await Task.Delay(2000);
                    if (!_obsWebsocket.IsConnected)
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
        /// <summary>
        /// Clearing the flag lets the next disconnect start a fresh retry loop.
        /// </summary>
        private void OnConnected(object? sender, EventArgs e)
        {
            _isReconnecting = false;
            Application.Current.Dispatcher.Invoke(() => { _logApp.AddLog(LogApp.LogType.Event, "Connected to OBS !!! "); });
        }
        /// <summary>
        /// Uses the given host and password rather than the fixed fields. It reports IsConnected as
        /// it stands right after ConnectAsync is started, so a connection that completes later is
        /// signalled only by the Connected event.
        /// </summary>
        public bool Connect(string host,string password)
        {
            if(_obsWebsocket.IsConnected)
            {
                return true;
            }
            try
            {
                _obsWebsocket.ConnectAsync(host, password);
                return _obsWebsocket.IsConnected;
            }
            catch(Exception) 
            {
                return false;
            }
        }
        public void Disconnect()
        {
            if(_obsWebsocket.IsConnected)
            {
                _obsWebsocket.Disconnect();
            }
        }
        public bool IsConnected()
        {
            return _obsWebsocket.IsConnected;
        }
        public bool ChangeScene(string scene)
        {
            if(_obsWebsocket.IsConnected)
            {
                _obsWebsocket.SetCurrentProgramScene(scene);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true only when it actually starts the virtual camera; a camera already running
        /// or no connection gives false.
        /// </summary>
        public bool OpenCamera()
        {
            if(_obsWebsocket.IsConnected == true)
            {
                var status = _obsWebsocket.GetVirtualCamStatus();
                if(status.IsActive == false)
                {
                    Application.Current.Dispatcher.Invoke(() => { _logApp.AddLog(LogApp.LogType.Event, "Will Open Camera !!! "); });
                    _obsWebsocket.StartVirtualCam();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Profiles here are OBS scene collections: the list, switch and read calls below all use
        /// scene-collection requests.
        /// </summary>
        public List<string> GetListProfile()
        {
            if(_obsWebsocket.IsConnected == true)
            {
                return _obsWebsocket.GetSceneCollectionList();
            }
            return new List<string>();
        }
        public bool ChangeProfile(string nameProfile)
        {
            if(_obsWebsocket.IsConnected == true)
            {
                _obsWebsocket.SetCurrentSceneCollection(nameProfile);
                return true;
            }
            return false;
        }
        public string GetProfileCurren()
        {
            if(_obsWebsocket.IsConnected == true)
            {
                return _obsWebsocket.GetCurrentSceneCollection();
            }
            return "Error !!!";
        }
        public List<string> GetListScene()
        {
            if(_obsWebsocket.IsConnected == true)
            {
                return _obsWebsocket.ListScenes().Select(e => e.Name).ToList();
            }
            return new List<string>();
        }
        /// <summary>
        /// Enables the first item in the current program scene whose source name matches. A missing
        /// item, a failed request or no connection gives false.
        /// </summary>
        public bool OpenSoure(string soure)
        {
            if (_obsWebsocket.IsConnected == false)
                return false;
            try
            {
                string scene = _obsWebsocket.GetCurrentProgramScene();
                var sceneItem = _obsWebsocket.GetSceneItemList(scene).Where(e => e.SourceName == soure).FirstOrDefault();
                if (sceneItem == null)
                    return false;
                _obsWebsocket.SetSceneItemEnabled(scene, sceneItem.ItemId, true);
                return true;
            }
            catch(Exception) 
            {
                return false;
            }
        }
        public bool CloseSoure(string soure)
        {
            if (_obsWebsocket.IsConnected == false)
                return false;
            try
            {
                string scene = _obsWebsocket.GetCurrentProgramScene();
                var sceneItem = _obsWebsocket.GetSceneItemList(scene).Where(e => e.SourceName == soure).FirstOrDefault();
                if (sceneItem == null)
                    return false;
                _obsWebsocket.SetSceneItemEnabled(scene, sceneItem.ItemId, false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public string GetSceneCurren()
        {
            if (_obsWebsocket.IsConnected == false)
                return "Can't Not Get Scene Curren !!!";
            return _obsWebsocket.GetCurrentProgramScene();
        }
        /// <summary>
        /// The scene parameter holds a source name, used both to find the scene item and as the
        /// input name. The order is: hide the source, write its settings, wait 100 ms, show it,
        /// then wait time seconds floored to milliseconds (2.5 gives 2500 ms) and hide it. The
        /// result is that last hide. If the first hide or the show fails, false is returned without
        /// the long wait.
        /// </summary>
        public async Task<bool> OpenSoureCountDonw(string scene, float time)
        {
            if (_obsWebsocket.IsConnected == false)
                return false;
            if (CloseSoure(scene))
            {
                // A source that is not an input, or a connection that drops here, gives false.
                try
                {
                    // Settings are read and sent back whole. With overlay false, OBS resets the
                    // input to its defaults before applying them, so the other fetched values
                    // survive only because they are sent again.
                    var setting = _obsWebsocket.GetInputSettings(scene);
                    setting.Settings["playback_position"] = 0;
                    setting.Settings["looping"] = true;
                    setting.Settings["is_local_file"] = true;
                    setting.Settings["close_file_when_inactive"] = true;
                    setting.Settings["restart_on_activate"] = true;
                    _obsWebsocket.SetInputSettings(scene, setting.Settings, false);
                }
                catch (Exception)
                {
                    return false;
                }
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
        /// <summary>
        /// Returns the items of the current program scene. SourceManager treats an empty list as
        /// having nothing to act on and drops the task.
        /// </summary>
        public List<OBSWebsocketDotNet.Types.SceneItemDetails> GetListSoureCurrenScene()
        {
            if (_obsWebsocket.IsConnected == false)
                return new List<OBSWebsocketDotNet.Types.SceneItemDetails>();
            string getCurrenScene = GetSceneCurren();
            if (getCurrenScene == null)
                return new List<OBSWebsocketDotNet.Types.SceneItemDetails>();
            var listSource = _obsWebsocket.GetSceneItemList(getCurrenScene);
            if(listSource != null) 
            {
                return listSource;
            }
            return new List<OBSWebsocketDotNet.Types.SceneItemDetails>();
        }
    }
}
