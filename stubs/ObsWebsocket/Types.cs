// Stand-in for the obs-websocket-dotnet package, which the registry here does not serve: the
// result types and disconnection info that OBS_ACTION reads, with only the members it reads.
using Newtonsoft.Json.Linq;

namespace OBSWebsocketDotNet.Communication
{
    public class ObsDisconnectionInfo : EventArgs
    {
    }
}

namespace OBSWebsocketDotNet.Types
{
    public class SceneItemDetails
    {
        public string SourceName { get; set; } = string.Empty;
        public int ItemId { get; set; }
    }

    public class SceneBasicInfo
    {
        public string Name { get; set; } = string.Empty;
    }

    public class VirtualCamStatus
    {
        public bool IsActive { get; set; }
    }

    public class InputSettings
    {
        public JObject Settings { get; set; } = new();
    }
}
