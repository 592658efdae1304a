/*
 * Pop-up that describes one PK opponent and starts a normal PK against them. OnFormShow reads the
 * opponent's entry from PkManager's cached data and fills the name, VIP, title and the expected
 * gold and experience from DuelRewardConfig. It then works out the body, weapon and wing model ids
 * from config tables and preloads the body model. ShowModel draws the model only if the loaded id
 * is still the latest request and the canvas is enabled. Hiding the form destroys the model.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.Base;
using Assets.Scripts.UI.ModelStage;
using Assets.Scripts.UI.PopUp.PlayerTitle;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.PvP
{
    public class UIPvPPlayerInfoForm : BaseForm
	{
		[SerializeField, Space(10f)]
		private Text _vipText;
		[SerializeField]
		private Text _nameText;
		[SerializeField]
		private Text _coinText;
		[SerializeField]
		private Text _expText;
		[SerializeField]
		private GameObject _modelImageGameObject;
		private long _playerId;
		[SerializeField]
		private TitleHub _titleHub;
		private Core.Player.Occupation _occupation;
		private int _modelId;
        private int _wingId;
        private int _weaponId;

		public override void OnFormShow(params object[] param)
		{
			base.OnFormShow(param);
            _modelImageGameObject.SetActive(true);
            if (param != null && param.Length > 0)
			{
				int index = (int)param[0];
				JsonData jsonData = MonoBehaviourSingleton<PkManager>.Instance.GetPkJsonData()["d"][index];
				_playerId = long.Parse(jsonData[0].ToString());
				int level = (int)jsonData[1];
				// A non-zero field 8 hides the name and VIP behind the mystery-player text.
				if ((int)jsonData[8] == 0)
				{
					_nameText.text = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.GetPlayerLevelText(level) + " " + jsonData[2];
					int vip = (int)jsonData[3];
					_vipText.text = vip > 0 ? GameConst.StringVipTextPre + vip : " ";
				}
				else
				{
					_nameText.text = GameConst.StringMysteryPlayer;
					_vipText.text = string.Empty;
				}

				var duelRewardConfigs = DuelRewardConfig.GetValues();
				// Starts from the last config and takes the first one whose TopLevel is above the
				// level. With tops of 10, 20 and 30, level 15 picks the 20 entry, and level 35
				// keeps the last.
				DuelRewardConfig reward = duelRewardConfigs[duelRewardConfigs.Length - 1];
				for (int i = 0; i < duelRewardConfigs.Length; i++)
				{
					if (duelRewardConfigs[i].TopLevel > level)
					{
						reward = duelRewardConfigs[i];
						break;
					}
				}
				if (reward != null)
				{
					_coinText.text = reward.Gold.ToString();
					_expText.text = reward.Exp.ToString();
				}

				int classId = (int)jsonData[6][1];
				_occupation = (Core.Player.Occupation)classId;
				int godSuitId = (int)jsonData[6][2];
				_weaponId = (int)jsonData[6][3];
				_wingId = (int)jsonData[6][4];
				bool canUseXuanyuanSword = (int)jsonData[6][5] == 1;
				int xuanyuanSwordLevel = (int)jsonData[6][6];
				// A wing id above zero is replaced by the model of its evolution config.
				if (_wingId > 0)
					_wingId = ForgeWingEvolutionConfig.Get((int)jsonData[6][4]).Model;
				int suitModelId = godSuitId > 0 ? GodSuitConfig.Get(godSuitId).SuitModel : RoleClassConfig.Get(classId).DefaultModel;
				// Weapon priority: the sword model for the class, indexed by class id minus one,
				// when the sword is usable; then the god weapon; then the god suit weapon; then
				// the class default.
				_weaponId = canUseXuanyuanSword ? 
                        ExcaliburConfig.Get(xuanyuanSwordLevel).Model[classId - 1] : 
                        _weaponId > 0 ? GodWeaponConfig.Get(_weaponId).Model : 
                        godSuitId > 0 ? GodSuitConfig.Get(godSuitId).WeaponModel : 
                        RoleClassConfig.Get(classId).DefaultWeapon;

				_modelId = suitModelId;
				MonoBehaviourSingleton<ResourcesManager>.Instance.PreloadPlayerModel(_modelId, ShowModel);
				_titleHub.CacheGameObject.SetActive(true);
				_titleHub.SetTitle((int)jsonData[7], level);
			}
		}

		private void ShowModel(int modelId)
		{
			// Ignores callbacks for an older model request or for a form whose canvas is disabled.
			if (_modelId != modelId || !FormCanvas.enabled)
				return;
            MonoBehaviourSingleton<ModelMaker>.Instance.ShowModel(_occupation, modelId, _weaponId, _wingId, DarkAnimationState.ShowPose2, false);
		}

		public override void OnFormHide()
		{
			base.OnFormHide();
			_titleHub.ClearChild();
			_modelImageGameObject.SetActive(false);
			MonoBehaviourSingleton<ModelMaker>.Instance.DestroyModel();
		}

		public override void OnClick(GameObject button)
		{
			base.OnClick(button);
			switch (button.name)
			{
				case "Close":
					CloseForm();
					break;
				case "Start":
					if (MonoBehaviourSingleton<GameManager>.Instance.CanChangeMode())
					{
						DisableFormTouch();
						MonoBehaviourSingleton<PkManager>.Instance.PkPlayer(_playerId, ConnectServer.PvPPlayerType.Normal, a =>
						{
							if (a == ConnectReturnType.Success)
							{
								// This form closes itself before all pop-up forms are cleared.
								CloseForm();
								MonoBehaviourSingleton<UIManager>.Instance.ClearPopUpForm();
							}
							else
								EnableFormTouch();
						}, true);
					}
					break;
			}
		}
	}
}
