/*
 * Scrolls guild battle log texts across a banner, one at a time. ShowGuildNotice reloads every
 * log's content from the player's guild data and starts the first text. LateUpdate then slides the
 * text left each frame until it passes a computed end point, and then the next text begins. After
 * the last text the list is cleared and the canvas is hidden.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.PopUp.Guild;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Notice
{
    public class UIGuildNoticeForm : MonoBehaviourSingleton<UIGuildNoticeForm>
    {
        #region 界面代码

        [SerializeField]
        [Space(5)]
        public Canvas TransForCanvas;

        public Image BgImage;

        [SerializeField]
        [Space(5)]
        public Text TextNotice;

        public Transform TextNoticeTrans;

        public Transform StarTransform;

        public Transform EndTransform;
        #endregion

        #region 数据

        private int _noticeCount = 0;

        [HideInInspector]
        public List<string> NoticeList = new List<string>();

        private float _endX;

        private GuildData guildData
        {
            get
            {
                return DataManager.Instance.PlayerData.GuildData;
            }
        }

        public bool Move = false;

        #endregion

        #region 重写函数

        public void ShowGuildNotice()
        {
            NoticeList.Clear();
            InitNoticeList(NoticeList);
            // The index is reset after loading, so each refresh starts from the first log.
            _noticeCount = 0;
            if (NoticeList.Count > 0)
            {
                // The canvas follows the guild visibility flag that NoticeControl keeps from the
                // open forms.
                TransForCanvas.enabled = NoticeControl.Instance.IsCanShowGuildNotice;
                SetNoticeList();
            }
            else
            {
                TransForCanvas.enabled = false;
            }
        }

        private void InitNoticeList(List<string> noticeInfo)
        {
            if (guildData.BattleLogs.Count > 0)
            {
                for (int i = 0; i < guildData.BattleLogs.Count; i++)
                {
                    noticeInfo.Add(guildData.BattleLogs[i].Content);
                }
            }
        }

        private void SetNoticeList()
        {
            if (_noticeCount < NoticeList.Count)
            {
                TextNotice.text = NoticeList[_noticeCount];
                // Estimates how many characters are markup rather than visible text. Splitting on
                // "color" gives n pieces and counts n/2*11 plus (n-1)*7, so 3 pieces give 11 + 14
                // = 25.
                string[] _tempString = TextNotice.text.Split(new string[] {"color"}, System.StringSplitOptions.RemoveEmptyEntries);
                int colorLenth = 0;
                if (_tempString.Length > 0)
                {
                    colorLenth = (_tempString.Length / 2) * 11 + (_tempString.Length - 1) * 7;
                }
                _tempString = TextNotice.text.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
                if (_tempString.Length > 0)
                {
                    // Each gap between space-separated words is also excluded, so four words add
                    // 3.
                    colorLenth += _tempString.Length - 1;
                }
                TextNoticeTrans.localPosition = StarTransform.localPosition;
                // spaceLong is the estimated visible length. The end point lies that many font
                // sizes left of EndTransform, not counting the first 8 characters when there are
                // more than 8, so 20 characters at size 24 put it 288 units left.
                int spaceLong = TextNotice.text.Length - colorLenth;
                if (spaceLong > 8)
                {
                    _endX = EndTransform.localPosition.x -(spaceLong - 8) * TextNotice.fontSize;
                }
                else
                {
                    _endX = EndTransform.localPosition.x - spaceLong * TextNotice.fontSize;
                }
                
                Move = true;
            }
            else
            {
                // After the last entry the banner resets and hides, and ShowGuildNotice must run
                // again to refill it.
                NoticeList.Clear();
                _noticeCount = 0;
                TransForCanvas.enabled = false;
                Move = false;
            }
        }

        public void LateUpdate()
        {
            if (Move)
            {
                DoMove();
            }
        }

        private void DoMove()
        {
            // The speed comes from NoticeControl, so the default 90 units per second at 60 fps
            // moves the text 1.5 units a frame.
            TextNoticeTrans.SetLocalX(TextNoticeTrans.GetLocalX() - NoticeControl.Instance.MoveSpeed * Time.deltaTime);
            if (TextNoticeTrans.GetLocalX()<=_endX)
            {
                Move = false;
                _noticeCount++;
                SetNoticeList();
            }
        }
        #endregion
    }
}
