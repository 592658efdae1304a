/*
 * Shows one minimap element: sets its sprite by id from the sprite manager, places it at the given
 * anchored position, and sets its size delta to (0, 720) before activating it.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

public class MapItem : MonoBehaviour
{

    public Image MapItemImage;
    public RectTransform MapItemRectTransform;

    //设置地图元素
    public void InitMiniMap(int imageId, Vector3 position)
    {
        SetMapItemImage(imageId);
        MapItemRectTransform.anchoredPosition = position;
        MapItemRectTransform.sizeDelta = Vector2.up * 720;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 设置MapItem对应的Image
    /// </summary>
    public void SetMapItemImage(int imageId)
    {
        MapItemImage.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetSprite(imageId);
    }
}
