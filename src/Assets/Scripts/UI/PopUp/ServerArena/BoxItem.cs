using Assets.Scripts.General;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.PopUp.ServerArena
{
	/// <summary>
	/// 宝箱描述
	/// </summary>
	public class BoxItem : MonoBehaviour
	{
		/// <summary>
		/// 粒子特效
		/// </summary>
		public GameObject Partical;
		/// <summary>
		/// 宝箱模型
		/// </summary>
		public MeshRenderer BoxMesh;
		/// <summary>
		/// 宝箱进度
		/// </summary>
		public Text BoxPregress;
		/// <summary>
		/// 宝箱ID
		/// </summary>
		public int BoxID = 0;
		/// <summary>
		/// 宝箱配置
		/// </summary>
		private PeakArenaChestConfig peakArenaChestConfig;
		/// <summary>
		/// 服务器宝箱模型列表（待领取、未领取）
		/// </summary>
		[SerializeField]
		private Material[] _serverArenaOpenMaterials;
		/// <summary>
		/// Close materials parallel the open array. Both are indexed by BoxID - 1.
		/// </summary>
		[SerializeField]
		private Material[] _serverArenaCloseMaterials;

		/// <summary>
		/// 宝箱初始化
		/// </summary>
		/// <param name="id"></param>
		/// <param name="finish"></param>
		/// <param name="isGet"></param>
		public void InitBoxItem(int id, bool finish, bool isGet)
		{
			BoxID = id;
			// The chest config key is 100 plus the box id, so box 3 reads config 103.
			peakArenaChestConfig = PeakArenaChestConfig.Get(100 + BoxID);
			BoxPregress.text = peakArenaChestConfig.KillNum.ToString() + "人";
			RefreshBoxItem(finish, isGet);
		}
		/// <summary>
		/// 宝箱位置初始化
		/// </summary>
		/// <param name="id"></param>
		/// <param name="_positonX"></param>
		/// <param name="maxKillNum"></param>
		public void InitBoxPosition(int id, float _positonX, int maxKillNum)
		{
			BoxID = id;
			peakArenaChestConfig = PeakArenaChestConfig.Get(100 + BoxID);
			// The box sits at KillNum / maxKillNum of the bar width, shifted by half its own
			// width. For example, 50 of 200 kills on an 800 bar gives 200 plus half the width.
			// maxKillNum must be nonzero.
			float pointProportion = (float)peakArenaChestConfig.KillNum / (float)maxKillNum;
			var rectTransform = transform.GetComponent<RectTransform>();
			rectTransform.anchoredPosition = new Vector2(pointProportion * _positonX + rectTransform.sizeDelta.x / 2, rectTransform.anchoredPosition.y);
		}
		/// <summary>
		/// 刷新宝箱
		/// </summary>
		/// <param name="finish"></param>
		/// <param name="isGet"></param>
		public void RefreshBoxItem(bool finish, bool isGet)
		{
			// The particle shows only when the chest is finished but not yet collected.
			Partical.SetActive(finish && !isGet);
			if (isGet)
			{
				// BoxID is 1-based: box 1 uses index 0, so each material array needs at least
				// BoxID entries.
				BoxMesh.material = GetServerArenaMaterial(true, BoxID - 1);
			}
			else
			{
				BoxMesh.material = GetServerArenaMaterial(false, BoxID - 1);
			}
		}
		/// <summary>
		/// 得到模型
		/// </summary>
		/// <param name="open"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		private Material GetServerArenaMaterial(bool open, int id)
		{
			if (open)
			{
				return _serverArenaOpenMaterials[id];
			}
			else
			{
				return _serverArenaCloseMaterials[id];
			}
		}
	}
}
