/*
 * Holds one server entry parsed from the server list JSON and answers display and connection
 * questions for it. When RealId is positive the server redirects: its sprite, maintenance state,
 * URL and real ID all come from the target. That target is resolved lazily through the shared
 * ServerContext the first time it is needed.
 */
using LitJson;
using UnityEngine;

namespace Assets.Scripts.UI.Login
{
    public class ServerInfo
    {
        private int _zoneId;

        private int _serverId;

        private string _name;

        private string _ip;

        private int _port;

        private int _status;

        private int _title;

        public int RealId;

        private ServerInfo _realServerInfo;

        public ServerInfo(JsonData serverJsonData)
        {
            _zoneId = (int)serverJsonData["zoneId"];
            _serverId = (int)serverJsonData["serverId"];
            _name = (string)serverJsonData["name"];
            _ip = (string)serverJsonData["ip"];
            _port = (int)serverJsonData["port"];
            _status = (int)serverJsonData["status"];
            _title = (int)serverJsonData["title"];
            RealId = (int)serverJsonData["realId"];
        }

        public int ServerId { get { return _serverId; } }

        public int ZoneId { get { return _zoneId; } }

        public string GetServerDiscribe()
        {
            return _name;
        }

        public int GetSpriteId()
        {
            // Without a redirect, status 0 uses the title value and any other status is offset by
            // two; for example, status 1 gives sprite 3.
            return 0 < RealId ? GetRealServerInfo().GetSpriteId() : (0 == _status ? _title : _status + 2);
        }

        public bool IsMaintainece()
        {
            // White- and green-listed accounts never see a server as under maintenance; for other
            // accounts any positive status counts.
            if (UseJsonData.Status == AccountStatus.WhiteList || UseJsonData.Status == AccountStatus.GreenList)
                return false;
            else
                return 0 < RealId ? GetRealServerInfo().IsMaintainece() : 0 < _status;
        }

        public string GetServerUrl()
        {
            return 0 < RealId ? GetRealServerInfo().GetServerUrl() : "http://" + _ip + ":" + _port;
        }

        public void SetRealServerInfo(ServerInfo serverInfo)
        {
            _realServerInfo = serverInfo;
        }

        public bool HasRedirected()
        {
            // True when there is nothing to resolve (RealId 0) or the target is already stored.
            return 0 == RealId || null != _realServerInfo;
        }

        private ServerInfo GetRealServerInfo()
        {
            if (null == _realServerInfo)
            {
                UseJsonData.Instance._ServerContext.FindRealServer(this);
            }
            return _realServerInfo;
        }

        public int GetRealId()
        {
            return 0 < RealId ? GetRealServerInfo().GetRealId() : ServerId;
        }
    }
}
