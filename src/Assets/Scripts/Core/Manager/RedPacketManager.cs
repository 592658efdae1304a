/*
 * Polls the server for the red packet list, keeps only unexpired packets, and drives the packet
 * button form and the pop-up form. The repeating request feeds OnServerBack, which rebuilds
 * AllPacketDatas and queues each claimable packet in canRecievePackets, showing the button form
 * whenever one is queued. PopRedPacketForm takes queued packets one at a time, records them in
 * hasPopPacketIds so they are never queued again, and shows the pop-up. RemoveCanOpenPacket hides
 * the button once no unpopped, unexpired packet remains. Claim, finish and removal calls update
 * states, resort the list and fire RefreshPacketDatas for listening views.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.PopUp.RedPacket;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RedPacketManager : MonoBehaviourSingleton<RedPacketManager>
{
    public Action RefreshPacketDatas;


    [HideInInspector]
    public List<RedPacketData> AllPacketDatas = new List<RedPacketData>();
    [HideInInspector]
    public bool IsRequred = false;

    private Dictionary<long, RedPacketData> canRecievePackets = new Dictionary<long, RedPacketData>();

    private UIRedPacketForm redPacketForm;

    private List<long> hasPopPacketIds = new List<long>();

    [SerializeField]
    private float reqDataInterval = 30;
    void Start()
    {
        hasPopPacketIds.Clear();
        // Polling starts 2 seconds after Start and repeats every reqDataInterval seconds, a
        // serialized value the inspector can override. The method is found by name, so renaming
        // RequestPacketDatas stops polling.
        InvokeRepeating("RequestPacketDatas", 2f, reqDataInterval);
    }

    //请求红包列表
    public void RequestPacketDatas()
    {
        if (SingletonObject<UIGotoManager>.Instance.CheckLvOpenOnly(UnlockCheckType.RedPacket))
            ConnectServer.Instance.GetRedPacketList(1, OnServerBack);
    }
    //回调
    private void OnServerBack(int code, JsonData data)
    {
        // On an error code only a tip is shown, and the previous list and queue stay as they were.
        if (code != 0)
        {
            ErrorCode.RedPacketErrorTips(code);
            return;
        }
        AnalysisServerData(data, AllPacketDatas);

        for (int i = 0; i < AllPacketDatas.Count; i++)
        {
            // The queue is not cleared on each poll, so a packet stays queued across polls until
            // it is popped or removed. The two checks stop it being added twice or re-queued after
            // it was shown.
            if (AllPacketDatas[i].State == 0 && !canRecievePackets.ContainsKey(AllPacketDatas[i].Id)
                && !hasPopPacketIds.Contains(AllPacketDatas[i].Id))
            {
                canRecievePackets.Add(AllPacketDatas[i].Id, AllPacketDatas[i]);
                if (MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIRedPacketButtonForm) == null)
                {
                    MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRedPacketButtonForm);
                }
            }
        }
        IsRequred = true;
        RefreshRedPacketForm();
    }
    /// <summary>
    /// 解析服务器报来的红包列表,并排序
    /// </summary>
    /// <param name="data"></param>
    /// <param name="rdatas"></param>
    /// <returns></returns>
    public void AnalysisServerData(JsonData data, List<RedPacketData> rdatas)
    {
        rdatas.Clear();
        for (int i = 0; i < data.Count; i++)
        {
            RedPacketData rdata = AnalysisData(data[i]);
            // OverTime is a Unix timestamp. Packets whose end time is not after the local clock
            // are dropped, so the list holds only unexpired packets.
            double subtime = (GameConst.UnixTimeStampToDateTime((long)rdata.OverTime) - DateTime.Now).TotalSeconds;
            if (subtime > 0)
                rdatas.Add(rdata);
        }

        // Uses RedPacketData's own ordering; the state-change methods below resort with it after
        // each change.
        rdatas.Sort();
    }

    public void AnalysisServerData(JsonData data, Dictionary<long, RedPacketData> rdatas)
    {
        rdatas.Clear();
        for (int i = 0; i < data.Count; i++)
        {
            RedPacketData rdata = AnalysisData(data[i]);
            double subtime = (GameConst.UnixTimeStampToDateTime((long)rdata.OverTime) - DateTime.Now).TotalSeconds;
            // Dictionary.Add throws if the same Id appears twice in the data.
            if (subtime > 0)
                rdatas.Add(rdata.Id, rdata);
        }
    }


    private RedPacketData AnalysisData(JsonData data)
    {
        RedPacketData recievedata = new RedPacketData();
        // Rows are positional arrays: 0 id, 1 owner uid, 2 type, 3 message, 4 and 5 end flags, 6
        // end time, and for other players 7, 8, 10 and 11 for name, avatar, level and guild.
        recievedata.Id = long.Parse(data[0].ToString());
        recievedata.OwnerData.Uid = long.Parse(data[1].ToString());
        // An owner uid of 0 marks a system packet, and the type column is then ignored.
        recievedata.Type = (RedPacketType)(recievedata.OwnerData.Uid == 0 ? (int)RedPacketType.System : (int)data[2]);
        try
        {
            // Column 3 is tried as a message config id. If parsing or the lookup throws, the raw
            // text becomes the message.
            recievedata.SendWord = RedBagMsgConfig.Get(int.Parse(data[3].ToString())).Name;
        }
        catch
        {
            recievedata.SendWord = data[3].ToString();
        }
        int itemovertime = (int)data[4];
        int timeovertime = (int)data[5];

        // State 0 is claimable, and 1 and 2 are the ended states. Flags (0,0) give 0, (1,0) and
        // (1,1) give 1 because the item flag is checked first, and (0,1) gives 2.
        if (itemovertime + timeovertime == 0)//可领取
            recievedata.State = 0;
        else if (itemovertime == 1)
            recievedata.State = 1;
        else
            recievedata.State = 2;
        recievedata.OverTime = long.Parse(data[6].ToString());
        if (recievedata.OwnerData.Uid > 0)
        {
            // The local player's own packets take owner details from local player data, not from
            // the row. System packets keep default owner fields.
            if (recievedata.OwnerData.Uid == ServerData.gameUseID)
            {
                recievedata.OwnerData.Name = DataManager.Instance.PlayerData.PlayerName;
                recievedata.OwnerData.AvatarId = DataManager.Instance.PlayerData.PlayerAvatarFrame;
                recievedata.OwnerData.PlayerLevel = (int)DataManager.Instance.PlayerData.PlayerLevel;
                recievedata.OwnerData.GuildName = DataManager.Instance.PlayerData.GuilDName;
            }
            else
            {
                recievedata.OwnerData.Name = data[7].ToString();
                recievedata.OwnerData.AvatarId = (int)data[8];
                recievedata.OwnerData.PlayerLevel = (int)data[10];
                recievedata.OwnerData.GuildName = data[11].ToString();
            }
        }

        return recievedata;
    }
    private void AddInHasPopPacket(long packetId)
    {
        if (!hasPopPacketIds.Contains(packetId))//不存在红包列表内
        {
            hasPopPacketIds.Add(packetId);
        }
    }
    //统一调用方法
    public void RemoveCanOpenPacket(long packetId)
    {
        // After the id is removed, any remaining queued packet that is unpopped and unexpired
        // keeps the button form open; the form is hidden only when none is left.
        if (canRecievePackets.ContainsKey(packetId))
            canRecievePackets.Remove(packetId);

        var enator = canRecievePackets.GetEnumerator();
        while (enator.MoveNext())
        {
            RedPacketData data = enator.Current.Value;
            if (!hasPopPacketIds.Contains(data.Id))
            {
                double subtime = (GameConst.UnixTimeStampToDateTime((long)data.OverTime) - DateTime.Now).TotalSeconds;
                if (subtime > 0)
                {
                    return;
                }
            }
        }

        if (MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIRedPacketButtonForm) != null)
        {
            MonoBehaviourSingleton<UIManager>.Instance.HideForm(UIFormId.UIRedPacketButtonForm);
        }
    }

    /// <summary>
    /// State 1 marks a claimed packet and state 2 in RecieveOverPacket an ended one. Both resort
    /// the list and drop the id from the queue before notifying listeners.
    /// </summary>
    public void RecievePacket(long id)
    {
        for (int i = 0; i < AllPacketDatas.Count; i++)
        {
            if (AllPacketDatas[i].Id == id)
                AllPacketDatas[i].State = 1;
        }
        AllPacketDatas.Sort();
        RemoveCanOpenPacket(id);
        RefreshRedPacketForm();
    }
    public void RecieveOverPacket(long id)
    {
        for (int i = 0; i < AllPacketDatas.Count; i++)
        {
            if (AllPacketDatas[i].Id == id)
                AllPacketDatas[i].State = 2;
        }
        AllPacketDatas.Sort();
        RemoveCanOpenPacket(id);
        RefreshRedPacketForm();
    }
    public void RemoveRedPacket(long id)
    {
        // Only the first entry with this id is removed, and listeners are notified even when
        // nothing matched.
        for (int i = 0; i < AllPacketDatas.Count; i++)
        {
            if (AllPacketDatas[i].Id == id)
            {
                AllPacketDatas.RemoveAt(i);
                RemoveCanOpenPacket(id);
                break;
            }
        }
        RefreshRedPacketForm();
    }
    private void RefreshRedPacketForm()
    {
        if (RefreshPacketDatas != null)
        {
            RefreshPacketDatas();
        }
    }

    public void PopRedPacketForm()
    {
        if (canRecievePackets.Count > 0)
        {
            // Copies the keys to take the first one in the dictionary's enumeration order, which
            // is not guaranteed to be arrival order.
            long[] ids = new long[canRecievePackets.Count];
            canRecievePackets.Keys.CopyTo(ids, 0);
            RedPacketData data = canRecievePackets[ids[0]];
            if (!hasPopPacketIds.Contains(data.Id))//不存在红包列表内
            {

                double subtime = (GameConst.UnixTimeStampToDateTime((long)data.OverTime) - DateTime.Now).TotalSeconds;
                if (subtime > 0)
                {
                    BaseForm showform = MonoBehaviourSingleton<UIManager>.Instance.GetShowForm(UIFormId.UIRedPacketTypeForm);
                    // If the pop-up is already open, the packet stays queued and nothing else
                    // happens, so a later call can show it.
                    if (showform == null)
                    {
                        // Marking it popped keeps later polls from queuing it again.
                        AddInHasPopPacket(data.Id);
                        RemoveCanOpenPacket(data.Id);
                        MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIRedPacketTypeForm, data);
                    }
                    return;
                }
            }
            // A popped or expired head is dropped and the next one is tried. Each pass removes one
            // entry, so the recursion ends when a packet is shown, the pop-up is busy, or the
            // queue is empty.
            RemoveCanOpenPacket(data.Id);
            PopRedPacketForm();
        }
    }

    //供外部调用
    public void PopRedPacketForm2Sec()
    {
        // Invoke calls PopRedPacketForm by name after a 2 second delay.
        Invoke("PopRedPacketForm", 2);
    }
}
