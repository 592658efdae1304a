/*
 * Displays offline rewards taken from the server's enter JSON: elapsed time, coin and experience
 * with their VIP share, equipment counts per quality, items and chests. It exits early when that
 * JSON marks no offline reward. Closing destroys the form and, at most once per day of year,
 * requests month card info. Cards that end within three days, or ended within the last day, then
 * open UIMonthCardTipForm.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using Assets.Scripts.Tools;
using Assets.Scripts.UI.Base;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;

namespace Assets.Scripts.UI.PopUp
{
	public class UIOfflineRewardForm : BaseForm
	{
		public Text OfflineTime;

		public Text ExpText;

		public Text CoinText;
		public Text ItemText;
        public Text EquipText;

	    [SerializeField] private Text _vipExpText;
        [SerializeField] private Text _vipCoinText;

	    /// <summary>
	    /// Set when any card falls inside a tip window. It decides whether the month card tip form
	    /// is opened.
	    /// </summary>
	    private bool _showMonthCardTip;

		public override void OnFormShow(params object[] objects)
		{
			JsonData json = ServerData.UseEnterJson;
			//重连不显示离线奖励，用这种方式避免弱网下重连逻辑错误
			if (!json.Keys.Contains("c") || (int) json["c"] == 0)
			{
				return;
			}
		    base.OnFormShow();
		    // Both the menu and the main form are covered here, but OnFormHide re-exposes only the
		    // menu form.
		    MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMenuForm).OnFormCover();
            MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMainForm).OnFormCover();

			// "t" holds the offline duration in seconds, formatted by FormatTime.
			OfflineTime.text = FormatTime(long.Parse(json["t"].ToJson()));
			if (json.Keys.Contains("p") && (int) json["p"] == 1)
			{
				MonoBehaviourSingleton<ParticleManager>.Instance.ShowParticle(LevelUpType.PlayerLevelUp);
			}
		    CoinText.text = GameConst.StringCoin+":" +   NumberFormater.FormatNumber(long.Parse(json["g"][3][0].ToJson()));
			ExpText.text = GameConst.StringExp + ":" + NumberFormater.FormatNumber(long.Parse(json["g"][3][2].ToJson()));

		    // VIP share of the total is total × a / (100 + a), where a is the VIP addition. For
		    // example, 1200 experience with a = 20 gives 200.
		    _vipExpText.text =
		        NumberFormater.FormatNumber(
		            (long)
		            (long.Parse(json["g"][3][2].ToJson())*
		             (MonoBehaviourSingleton<DataManager>.Instance.GetVipExpAddition()/
		              (100f + MonoBehaviourSingleton<DataManager>.Instance.GetVipExpAddition())))) + ")";

		    _vipCoinText.text =
		        NumberFormater.FormatNumber(
		            (long)
		            (long.Parse(json["g"][3][0].ToJson())*
		             (MonoBehaviourSingleton<DataManager>.Instance.GetVipCoinAddition()/
		              (100f + MonoBehaviourSingleton<DataManager>.Instance.GetVipCoinAddition())))) + ")";

		    StringBuilder itemIdStr = new StringBuilder();
			// Field g[1] holds five equipment counts indexed by quality, where index i maps to
			// quality config i + 1. Zero counts are left out.
			for (int i = 0; i < 5; i++)
			{
				int itemNum = (int)json["g"][1][i];
			    if (itemNum > 0)
			    {
                    itemIdStr.Append((EquipmentQualityConfig.Get(i + 1)).QualityName)
                        .Append(GameConst.StringEquipment).Append(":").Append(itemNum).Append(GameConst.StringGe).Append("\n");
			    }
			}

			EquipText.text = itemIdStr.ToString();
			// The builder is cleared and reused for the item and chest text.
			itemIdStr.Remove(0, itemIdStr.Length);
			// g[0] and g[2] list [id, count] pairs for items and chests, and both go into
			// ItemText.
			for (int i = 0; i < json["g"][0].Count; i++)
			{
				itemIdStr.Append(ItemConfig.Get((int)json["g"][0][i][0]).ItemName).Append(":")
					.Append((int)json["g"][0][i][1]).Append(GameConst.StringGe).Append("\n");
			}

			for (int i = 0; i < json["g"][2].Count; i++)
			{

                itemIdStr.Append(ItemChestConfig.Get((int)json["g"][2][i][0]).ChestName).Append(":")
                    .Append((int)json["g"][2][i][1]).Append(GameConst.StringGe).Append("\n");
			}

			ItemText.text = itemIdStr.ToString();
		}
		public override void OnClick(GameObject button)
		{
			base.OnClick(button);
            // Any non-null button closes the form and sets IsAutoDefendReady.
            if (button)
			{
				CloseForm();
                MonoBehaviourSingleton<DataManager>.Instance.IsAutoDefendReady = true;
			}
		}
		public override void OnFormHide()
		{
			base.OnFormHide();
			MonoBehaviourSingleton<UIManager>.Instance.GetForm(UIFormId.UIMenuForm).OnFormDiscover();
		}
		protected override void CloseForm()
		{
			base.CloseForm();
			MonoBehaviourSingleton<UIManager>.Instance.DestoryForm(FormId);
		    CalMonthCardLeftTime();
		}
		public string FormatTime(long time)
		{
			string t = string.Empty;
			// For example, 90061 seconds gives 1 day with 3661 left, then 1 hour with 61 left,
			// then 1 minute and 1 second. Seconds are always appended, even when 0.
			if (time >= 86400)
			{
				t = t + time / 86400 + GameConst.StringTimeDay;
				time = time % 86400;
			}
			if (time >= 3600)
			{
				t = t + time / 3600 + GameConst.StringTimeHour;
				time = time % 3600;
			}
			if (time >= 60)
			{
				// time is not reduced here. The final modulo 60 takes the seconds.
				t = t + time / 60 + GameConst.StringTimeMinute;
			}

			t = t + time % 60 + GameConst.StringTimeSecond;
			return t;
		}

	    private void CalMonthCardLeftTime()
	    {
            // Limits the month card request to once per day of year, stored in LocalDataBase under
            // "showMonthCardTime".
            bool isShow = LocalDataBase.GetInt("showMonthCardTime", -1) ==
                          DateTime.Now.DayOfYear;
            if (!isShow)
            {
			    ConnectServer.Instance.GetPayInFo(PayInfoType.MonthCard, GetMonthCardInFo);
                LocalDataBase.SetInt("showMonthCardTime",DateTime.Now.DayOfYear);  
            }
	       
	    }

        private void GetMonthCardInFo(int code, JsonData jsonStr)
        {
            if (code != 0)
            {
                Debug.LogError("GetMonthCardInFo " + code);
                return;
            }
            // Sized for three cards. Each entry reads its end time from field 7 and its count from
            // field 4.
            int[] endTime=new int[3];
	        int[] frequency = new int[3];
            for (int i = 0; i < jsonStr.Count; i++)
            {
                endTime[i] = (int) jsonStr[i][7];
				frequency[i] = (int) jsonStr[i][4];
            }
            int dayNow = GameConst.SwitchUTCTime(DateTime.Now);
            int[] day = new int[3];
            for (int i = 0; i < endTime.Length; i++)
            {
                // Within three days before the end time, the remaining amount is passed. Within
                // one day after it, -1 is passed. Other cards stay 0, which UIMonthCardTipForm
                // skips. For example, 100000 left is under 259200, so 100000 is passed.
                if (endTime[i] - dayNow < 86400 * 3 && endTime[i] - dayNow > 0)
                {
                    day[i] = endTime[i] - dayNow;
                    _showMonthCardTip = true;
                }
                else if (dayNow - endTime[i] < 86400 && dayNow - endTime[i] > 0)
                {
                    day[i] = -1;
                    _showMonthCardTip = true;
                }
            }
		    if (_showMonthCardTip)
		    {
                MonoBehaviourSingleton<UIManager>.Instance.ShowForm(UIFormId.UIMonthCardTipForm, day,frequency);
		    }
        }  
	}
}
