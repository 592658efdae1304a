/*
 * Builds the login screen's server list from a JSON reply: zones come from "ret.z", servers from
 * "ret.l", and login history from "ret.h" when that key is present. Reset first rebuilds the zone
 * tables, then fills ServerInfos, an id-to-index map and the per-zone lists, and picks a default
 * server. History entries then override that choice. FindRealServer follows RealId links through
 * the id map to resolve redirected servers.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.UI.Login
{
    public class ServerContext
    {
        private ServerInfo _currentServerInfo;

        public List<ServerInfo> ServerInfos;

        /// <summary>
        /// Maps ServerId to its position in ServerInfos; it is filled in step with the list, so
        /// FindServerIndex and FindRealServer can look servers up by id.
        /// </summary>
        private Dictionary<int, int> _serverIdCache;

        /// <summary>
        /// Holds indexes into ServerInfos, not server ids.
        /// </summary>
        public int[] LoginHistory;

        public List<int> ZoneKey;

        public Dictionary<int, string> ZoneNameDictionary;

        public Dictionary<int, List<ServerInfo>> ZoneServer;

        public ServerContext(JsonData jsonData)
        {
            Reset(jsonData);
        }

        public void Reset(JsonData jsonData)
        {
            // Must run before the server loop, because each kept server is appended to
            // ZoneServer[ZoneId]; a server whose zone is not listed in "z" throws
            // KeyNotFoundException.
            InitZone(jsonData["ret"]["z"]);

            JsonData tmpServerData = jsonData["ret"]["l"];
            if (null == ServerInfos)
            {
                ServerInfos = new List<ServerInfo>(tmpServerData.Count);
                _serverIdCache = new Dictionary<int, int>(tmpServerData.Count);
            }
            else
            {
                ServerInfos.Clear();
                _serverIdCache.Clear();
            }


            for (int i = 0; i < tmpServerData.Count; i++)
            {
                int status = (int)tmpServerData[i]["status"];
                // Servers with status 2 are left out unless the account is on the white or green
                // list.
                if (status != 2 || UseJsonData.Status == AccountStatus.WhiteList || UseJsonData.Status == AccountStatus.GreenList)
                {
                    ServerInfo serverInfo = new ServerInfo(tmpServerData[i]);
                    ServerInfos.Add(serverInfo);
                    // Dictionary.Add throws on a duplicate ServerId.
                    _serverIdCache.Add(serverInfo.ServerId, ServerInfos.Count - 1);
                    ZoneServer[serverInfo.ZoneId].Add(serverInfo);
                }
            }

            // Defaults to the last kept server; if no server was kept, index -1 throws
            // ArgumentOutOfRangeException.
            SetChooseServer(ServerInfos[ServerInfos.Count - 1]);

            if (jsonData["ret"].Keys.Contains("h"))
            {
                InitHistory(jsonData["ret"]["h"]);
            }
            else
            {
                FillHistory();
            }
        }

        private void InitZone(JsonData zoneData)
        {
            ZoneNameDictionary = new Dictionary<int, string>();
            ZoneKey = new List<int>(zoneData.Count);
            ZoneServer = new Dictionary<int, List<ServerInfo>>(zoneData.Count);
            for (int i = 0; i < zoneData.Count; i++)
            {
                ZoneKey.Add((int)zoneData[i]["id"]);
                ZoneNameDictionary.Add(ZoneKey[i], (string)zoneData[i]["name"]);
                ZoneServer.Add(ZoneKey[i], new List<ServerInfo>());
            }
        }

        private void InitHistory(JsonData jsonData)
        {
            if (null != jsonData)
            {
                LoginHistory = new int[jsonData.Count];
                for (int i = 0; i < LoginHistory.Length; i++)
                {
                    // For example, history ids [7, 3] among 10 kept servers, with id 7 at index 4
                    // and id 3 absent, give [4, 9].
                    LoginHistory[i] = FindServerIndex((int)jsonData[i]);
                }
                if (LoginHistory.Length > 0)
                {
                    // The first history entry replaces the default server chosen in Reset.
                    SetChooseServer(GetServerInfo(LoginHistory[0]));
                }
            }
            else
            {
                FillHistory();
            }
        }

        private void FillHistory()
        {
            LoginHistory = new int[0];
        }

        private int FindServerIndex(int serverId)
        {
            if (_serverIdCache.ContainsKey(serverId))
            {
                return _serverIdCache[serverId];
            }

            // An unknown id falls back to the last server instead of failing.
            return ServerInfos.Count - 1;
        }

        public void SetChooseServer(ServerInfo serverInfo)
        {
            _currentServerInfo = serverInfo;
        }

        public void FindRealServer(ServerInfo serverInfo)
        {
            if (!serverInfo.HasRedirected())
            {
                ServerInfo tmpServerInfo = serverInfo;
                try
                {
                    // Walks the chain until it reaches an entry whose RealId is 0 or below. For
                    // example, if RealId is 5 and server 5 has RealId 0, server 5 is used.
                    while (tmpServerInfo.RealId > 0)
                    {
                        tmpServerInfo = ServerInfos[_serverIdCache[tmpServerInfo.RealId]];
                    }
                }
                catch (System.Exception e)
                {
                    // A missing id ends the chain at the last entry reached, and that entry's
                    // RealId is cleared to 0.
                    Debug.LogError("server list not contains serverId:" + tmpServerInfo.RealId + e);
                    tmpServerInfo.RealId = 0;
                }
                serverInfo.SetRealServerInfo(tmpServerInfo);
            }
        }

        public ServerInfo GetCurrentServer()
        {
            return _currentServerInfo;
        }

        public ServerInfo GetServerInfo(int serverIndex)
        {
            // An out-of-range index returns null instead of throwing.
            if (serverIndex < ServerInfos.Count && serverIndex > -1)
            {
                return ServerInfos[serverIndex];
            }
            
            return null;
        }

        public int GetRealCurrnetId()
        {
            return _currentServerInfo.GetRealId();
        }
    }
}
