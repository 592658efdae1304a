/*
 * Fills one row of an arena battle-record list from a server JSON array. The row gets an avatar
 * and a frame that are both resolved from one numeric field, a win or loss marker, a formatted
 * result sentence, and a time label. Init and InitServerArenaRecord run the same steps, but they
 * read different array positions and use separate sets of format strings. The caller picks one of
 * them per record type and calls it once per row.
 */
using System;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.UI.Asynchronous;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.Arena
{
    public class ArenaRecordBar : MonoBehaviour
    {
        #region Property

        [SerializeField]
        private AsynchronousImage _avatarImage;
        [SerializeField]
        private AsynchronousImage _playerFrameImage;
        [SerializeField]
        private Text _recordText;
        [SerializeField]
        private Text _timeText;
        [SerializeField]
        private GameObject _winGameObject;
        [SerializeField]
        private GameObject _failedGameObject;
        #endregion

        #region Gets and Sets
        #endregion

        #region Mono Behaviour Methods
        #endregion

        #region Public Methods

        public void Init(JsonData jsonData)
        {
            // Index 4 feeds both the avatar lookup and the frame lookup. Any value below 10000 is
            // replaced with 110011 first, so the lookups only ever receive values of 10000 or
            // more.
            var avatar = (int)jsonData[4];
            if (avatar < 10000)
            {
                avatar = 110011;
            }

            // The same number goes to GetPlayerAvatarId and GetPlayerFrameId, so one field selects
            // both the head icon and its frame.
            _avatarImage.SetImage(SetHeadConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerAvatarId(avatar)).Icon);
            _playerFrameImage.SetImage(SetHeadBoxConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerFrameId(avatar)).Icon);
            // Index 0 equal to 1 counts as a win, and any other value counts as a loss. Exactly
            // one of the two marker objects ends up active.
            bool win = (int)jsonData[0] == 1;
            _winGameObject.SetActive(win);
            _failedGameObject.SetActive(win == false);
            string recordString;
            // The sentence depends on whether index 1 is zero, on the result, and on a comparison
            // of indexes 2 and 3. The two numbers appear in the text only in the branches that
            // test them. Example: index 1 = 1, a win, index 2 = 50 and index 3 = 30 gives
            // WinRecord1 with 50 and 30; with index 3 = 60 it gives WinRecord3 with only the index
            // 5 text.
            if ((int)jsonData[1] == 0)
            {
                if (win)
                {
                    recordString = string.Format(GameConst.StringArenaWinRecord2, jsonData[5].ToString());
                }
                else
                {
                    // For a loss with index 1 at zero, FailedRecord2 shows both numbers only when
                    // index 3 is greater than index 2; otherwise FailedRecord3 is used.
                    if ((int)jsonData[3] > (int)jsonData[2])
                    {
                        recordString = string.Format(GameConst.StringArenaFailedRecord2, jsonData[5].ToString(), (int)jsonData[2], (int)jsonData[3]);
                    }
                    else
                    {
                        recordString = string.Format(GameConst.StringArenaFailedRecord3, jsonData[5].ToString());
                    }
                }
            }
            else
            {
                if (win)
                {
                    // For a win with a non-zero index 1, the numbers are shown only when index 3
                    // is smaller than index 2.
                    if ((int)jsonData[3] < (int)jsonData[2])
                    {
                        recordString = string.Format(GameConst.StringArenaWinRecord1, jsonData[5].ToString(), (int)jsonData[2], (int)jsonData[3]);
                    }
                    else
                    {
                        recordString = string.Format(GameConst.StringArenaWinRecord3, jsonData[5].ToString());
                    }
                }
                else
                {
                    recordString = string.Format(GameConst.StringArenaFailedRecord1, jsonData[5].ToString());
                }
            }

            _recordText.text = recordString;
            // ToJson yields the raw numeric text of index 6, which long.Parse reads as the Unix
            // time stamp. A time on the same day of the year as now shows hours and minutes; any
            // other shows month and day.
            var endTime = GameConst.UnixTimeStampToDateTime(long.Parse(jsonData[6].ToJson()));
            _timeText.text = endTime.ToString((endTime.DayOfYear == DateTime.Now.DayOfYear) ? "HH:mm" : "MM-dd");
        }

        /// <summary>
        /// Same flow as Init for cross-server records, with every position shifted by one: the
        /// avatar value is at 5, the name at 6 (cast to string) and the time at 7. It uses the
        /// ServerArena format strings.
        /// </summary>
        public void InitServerArenaRecord(JsonData jsonData)
        {
            var avatar = (int)jsonData[5];
            if (avatar < 10000)
            {
                avatar = 110011;
            }

            _avatarImage.SetImage(SetHeadConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerAvatarId(avatar)).Icon);
            _playerFrameImage.SetImage(SetHeadBoxConfig.Get(MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerFrameId(avatar)).Icon);
            bool win = (int)jsonData[0] == 1;
            _winGameObject.SetActive(win);
            _failedGameObject.SetActive(win == false);
            string recordString;
            if ((int)jsonData[1] == 0)
            {
                if (win)
                {
                    recordString = string.Format(GameConst.StringServerArenaWinRecord2, (string)jsonData[6]);
                }
                else
                {
                    if ((int)jsonData[3] > (int)jsonData[2])
                    {
                        recordString = string.Format(GameConst.StringServerArenaFailedRecord2, (string)jsonData[6], (int)jsonData[2], (int)jsonData[3]);
                    }
                    else
                    {
                        recordString = string.Format(GameConst.StringServerArenaFailedRecord3, (string)jsonData[6]);
                    }
                }
            }
            else
            {
                if (win)
                {
                    if ((int)jsonData[3] < (int)jsonData[2])
                    {
                        recordString = string.Format(GameConst.StringServerArenaWinRecord1, (string)jsonData[6], (int)jsonData[2], (int)jsonData[3]);
                    }
                    else
                    {
                        recordString = string.Format(GameConst.StringServerArenaWinRecord3, (string)jsonData[6]);
                    }
                }
                else
                {
                    recordString = string.Format(GameConst.StringServerArenaFailedRecord1, (string)jsonData[6]);
                }
            }

            _recordText.text = recordString;
            var endTime = GameConst.UnixTimeStampToDateTime(long.Parse(jsonData[7].ToJson()));
            _timeText.text = endTime.ToString((endTime.DayOfYear == DateTime.Now.DayOfYear) ? "HH:mm" : "MM-dd");
        }
        #endregion

        #region Inherit Methods
        #endregion

        #region Private Methods
        #endregion
    }
}
