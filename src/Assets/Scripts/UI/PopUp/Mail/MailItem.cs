/*
 * Displays one mail row built from a server JSON array and keeps the fields that other code reads
 * to open or handle the mail. The array holds id, state and preset type first. A preset mail
 * follows these with an argument list; any other mail follows them with a title and content. In
 * both layouts the attachment is second to last and a Unix timestamp is last. For preset mails,
 * PresetMailConfig supplies the title and content template, and the arguments are converted per
 * type before being formatted into the content. RefreshItemUI maps the state to the row's markers
 * and decides whether the attachment marker shows.
 */
namespace Assets.Scripts.UI.PopUp.Mail
{
    using LitJson;
    using Assets.Scripts.General;
    using Assets.Scripts.UI.PopUp.RedPacket;
    using UnityEngine.UI;
    using UnityEngine;

    public class MailItem : MonoBehaviour
    {
        #region 变量声明

        public JsonData ItemJsonStr;

        public GameObject ButtonSelect;

        private PresetMailConfig _mailConfig;

        private ItemChestConfig _chestConfig;

        [HideInInspector]
        public int JsonId;

        [HideInInspector]
        public int Id;

        /// <summary>
        /// State 0 shows the unread marker and any other value the read marker; 2 also shows
        /// GetMailUI and hides the attachment marker.
        /// </summary>
        [HideInInspector]
        public int State;

        [HideInInspector]
        public int Pretype;

        [HideInInspector]
        public string[] Preargs;

        [HideInInspector]
        public JsonData AttachmentJson;

        [HideInInspector]
        public long UtcTime;

        public bool HaveAttachment;

        public bool IsFullTextMail;

        private string _title;

        public string Content;

        public GameObject ReadUI;

        public GameObject UnReadUI;

        public GameObject GetMailUI;

        public GameObject AttachmentUI;

        public GameObject ButtonReceive;

        public Text Text_Time;

        public Text Text_Name;

        [HideInInspector]
        public int MailType;
        #endregion

        #region pbulic
        public void InitItem(JsonData jasonData, int jsonId)
        {
            ItemJsonStr = jasonData;

            ShowItemUi(jsonId);
        }

        private void ShowItemUi(int jsonId)
        {
            JsonId = jsonId;

            Id = (int)ItemJsonStr[0];                 // 邮件ID
            State = (int)ItemJsonStr[1];              // 显示邮件状态
            Pretype = (int)ItemJsonStr[2];            //服务端预存邮件的编号

            // A non-zero Pretype marks a preset mail whose element 3 holds the arguments;
            // otherwise elements 3 and 4 are the title and the content.
            if (Pretype != 0)
            {
                _mailConfig = PresetMailConfig.Get(Pretype);
                _title = _mailConfig.Title;
                MailType = _mailConfig.Type;
                Content = _mailConfig.Content;
                // Without arguments, Content stays the raw template.
                if (ItemJsonStr[3] != null && ItemJsonStr[3].Count > 0)
                {
                    Preargs = new string[ItemJsonStr[3].Count];
                    for (int n = 0; n < Preargs.Length; n++)
                    {
                        // Argument conversions by type: 8 turns the first argument from a chest id
                        // into its name; 501 and 20 turn the first into an escort car name. Type
                        // 601 formats the first as a Unix time and the second as a red packet
                        // type, and leaves later ones null. Types 1001 to 1999 format every
                        // argument as a number, and all others are copied as text.
                        if (Pretype == 8 && n == 0)
                        {
                            _chestConfig = ItemChestConfig.Get(int.Parse(ItemJsonStr[3][0].ToString()));
                            Preargs[n] = _chestConfig.ChestName;
                            continue;
                        }

                        if (Pretype == 501 ||
                            Pretype == 20)
                        {
                            if (n == 0)
                            {
                                EscortConfig config = EscortConfig.Get((int)ItemJsonStr[3][n]);
                                Preargs[n] = config.CarName;
                                continue;
                            }
                           
                        }

                        if (Pretype == 601)
                        {
                            if(n == 0)
                            {
                                Preargs[n] = GameConst.UnixTimeStampToDateTime(long.Parse(ItemJsonStr[3][n].ToString())).ToString(GameConst.FormatStringMMddhhmm);
                            }
                            else if(n == 1)
                            {
                                Preargs[n] = GameConst.GetRedPacketTypeText((RedPacketType)(int)ItemJsonStr[3][n]);
                            }
                        }
                        else
                        {
                            if (Pretype > 1000 && Pretype < 2000)
                            {
                                Preargs[n] = Tools.NumberFormater.FormatNumber(long.Parse(ItemJsonStr[3][n].ToString()));
                            }
                            else
                            {
                                Preargs[n] = ItemJsonStr[3][n].ToString();
                            }
                        }
                    }
                    Content = string.Format(_mailConfig.Content, Preargs);
                }
            }
            else
            {
                _title = ItemJsonStr[3].ToString();
                Content = ItemJsonStr[4].ToString();
            }
            

            // The attachment and the time are read from the end of the array, so both layouts
            // work.
            AttachmentJson = ItemJsonStr[ItemJsonStr.Count - 2];      //附件

            UtcTime = long.Parse(ItemJsonStr[ItemJsonStr.Count - 1].ToString());

            Text_Time.text = GameConst.UnixTimeStampToDateTime(UtcTime).ToString(GameConst.FormatStringShortTime);

            // A mail counts as full-text when its attachment is null or empty.
            IsFullTextMail = AttachmentJson == null || (AttachmentJson != null && AttachmentJson.Count == 0);

            RefreshItemUI();
        }

        public void RefreshItemUI()
        {
            UnReadUI.SetActive(State == 0);

            ReadUI.SetActive(State != 0);

            GetMailUI.SetActive(State == 2);

            Text_Name.text = _title;

            // HaveAttachment is recomputed on every refresh, so setting State and calling this
            // method updates it.
            HaveAttachment = AttachmentJson != null && AttachmentJson.Count > 0 && State != 2;
            AttachmentUI.SetActive(HaveAttachment);
        }

        #endregion
    }
}
