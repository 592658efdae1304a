/*
 * Displays the login notice. ShowNoticeForm fills the title, content and an optional website link
 * from the first entry of a JSON array, and caches the content in DataManager so that
 * ShowCacheNotice can show it again later. Clicks are routed by button name, and closing destroys
 * the notice's GameObject.
 */
using Assets.Scripts.General;
using Assets.Scripts.Core.Manager;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Login
{
    public class UILoginNotice : MonoBehaviourSingleton<UILoginNotice>
    {
        public Text TitleText;

        public Text Content;

        public Text NoticeTitleText;

        public Text OfficialWebsiteText;

        public ScrollRect NoticeScroll;

        /// <summary>
        /// Link target for the website text; it keeps its last value when the entry has no
        /// "linkUrl" key.
        /// </summary>
        private string officalWebsite;

        public void ShowNoticeForm(JsonData jsonStr)
        {
            // Only the first entry is used; an empty array closes the notice instead.
            if (jsonStr.Count > 0)
            {
                NoticeTitleText.text = jsonStr[0]["title"].ToString();
                TitleText.text = jsonStr[0]["title"].ToString();
                Content.text = jsonStr[0]["content"].ToString();
                NoticeScroll.verticalNormalizedPosition = 1f;
                DataManager.Instance.CacheLoginNotice = jsonStr[0]["content"].ToString();
                // Without a "linkShow" key, the website text keeps whatever visibility it already
                // had.
                if (jsonStr[0].Keys.Contains("linkShow"))
                {
                    bool isWebsiteShow = ((int)jsonStr[0]["linkShow"] == 1);
                    OfficialWebsiteText.gameObject.SetActive(isWebsiteShow);
                    if (isWebsiteShow)
                    {
                        if (jsonStr[0].Keys.Contains("linkText"))
                        {
                            JsonData jTxtTmp = jsonStr[0]["linkText"];
                            if (jTxtTmp != null && !string.IsNullOrEmpty(jTxtTmp.ToString()))
                            {
                                OfficialWebsiteText.text = jTxtTmp.ToString();
                            }
                            else
                            {
                                // A blank "linkText" hides the link even though "linkShow" is 1.
                                OfficialWebsiteText.gameObject.SetActive(false);
                            }
                        }
                        if (jsonStr[0].Keys.Contains("linkUrl"))
                        {
                            JsonData jUrlTmp = jsonStr[0]["linkUrl"];
                            if (jUrlTmp != null && !string.IsNullOrEmpty(jUrlTmp.ToString()))
                            {
                                officalWebsite = jUrlTmp.ToString();
                            }
                            else
                            {
                                officalWebsite = string.Empty;
                            }
                        }
                    }
                }
            }
            else
            {
                CloseNotice();
            }
        }

        public void OnClick(GameObject button)
        {
            // Buttons are told apart by their GameObject name, so a button renamed away from
            // "Close" or "Text_Website" does nothing here.
            switch (button.name)
            {
                case "Close":
                    CloseNotice();
                    break;
                case "Text_Website":
                    Application.OpenURL(officalWebsite);
                    break;
            }
        }

        private void CloseNotice()
        {
            Destroy(gameObject);
        }

        public void ShowCacheNotice()
        {
            if (string.IsNullOrEmpty(DataManager.Instance.CacheLoginNotice))
            {
                // Falls back to the config text with ID 5001 when nothing has been cached yet.
                Content.text = InfoConfig.Get(5001).Text;
            }
            else
            {
                Content.text = DataManager.Instance.CacheLoginNotice;
            }
        }
    }
}
