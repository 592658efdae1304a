/*
 * One sortable title entry. Its show type is set once, at construction, from the player's active
 * titles and the strengthen check; CompareTo orders entries by the enum value of that type, then
 * by id.
 */
using System;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;

namespace Assets.Scripts.UI.PopUp.PlayerTitle
{
    /// <summary>
    /// 称号列表的一项：未激活的排最前，其次可强化的，最后只能查看的；同类按称号Id
    /// </summary>
    public class PlayerTittleData : IComparable<PlayerTittleData>
    {
        public int TittleId;
        public TitleShowType ShowType;

        public PlayerTittleData(int tittleId)
        {
            TittleId = tittleId;
            var playerData = MonoBehaviourSingleton<DataManager>.Instance.PlayerData;
            if (!playerData.ActiveTitleKeys.Contains(tittleId))
            {
                ShowType = TitleShowType.Active;
            }
            else if (playerData.CanIntensityTitle(tittleId))
            {
                ShowType = TitleShowType.Intensity;
            }
            else
            {
                ShowType = TitleShowType.View;
            }
        }

        public int CompareTo(PlayerTittleData other)
        {
            if (ShowType != other.ShowType)
            {
                // Depends on the declaration order of TitleShowType; for example, an Intensity
                // title 7 sorts before a View title 3.
                return ShowType.CompareTo(other.ShowType);
            }
            return TittleId.CompareTo(other.TittleId);
        }
    }
}
