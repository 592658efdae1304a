/*
 * Shows an icon by table ID on a Unity Image. It uses the SpriteManager cache when the sprite is
 * there; otherwise it shows a default sprite while a coroutine loads the sprite from its asset
 * bundle. The loaded sprite goes into the cache for later calls, and _spriteId decides whether the
 * result still applies when it arrives.
 */
using System.Collections;
using Assets.Scripts.AssetBundle;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Asynchronous
{
    /// <summary>
    /// 异步加载图标的Image：图标不在缓存中时先显示默认图标，从资源包加载完成后再替换
    /// </summary>
    public class AsynchronousImage : Image
    {
        /// <summary>
        /// 当前要显示的图标ID（加载返回时用于判断是否已被替换）
        /// </summary>
        private int _spriteId;

        /// <summary>
        /// 直接显示图片
        /// </summary>
        public void SetImage(Sprite image)
        {
            // Clearing the ID makes any load still running for an earlier ID skip its assignment,
            // so this sprite is not overwritten.
            _spriteId = 0;
            sprite = image;
        }

        /// <summary>
        /// 依据Icon表ID显示图标
        /// </summary>
        /// <param name="spriteId">Icon表ID</param>
        /// <param name="defaultSpriteId">加载完成前显示的图标ID，0为不显示</param>
        public void SetImage(int spriteId, int defaultSpriteId = 0)
        {
            _spriteId = spriteId;
            Sprite image = SpriteManager.Instance.GetSprite(spriteId);
            if (image != null)
            {
                sprite = image;
                return;
            }

            sprite = defaultSpriteId > 0 ? SpriteManager.Instance.GetSprite(defaultSpriteId) : null;
            // The coroutine runs on SpriteManager rather than on this component, so it keeps going
            // if this Image is disabled.
            SpriteManager.Instance.StartCoroutine(LoadImage(spriteId));
        }

        private IEnumerator LoadImage(int spriteId)
        {
            var request = ResourcesManager.Instance.LoadSpriteAsync(spriteId);
            if (request == null)
            {
                yield break;
            }
            yield return SpriteManager.Instance.StartCoroutine(request);

            if (request.IsDone())
            {
                Sprite image = request.GetAsset<Sprite>();
                if (image != null)
                {
                    SpriteManager.Instance.AddSprite(spriteId, image);
                    // this != null uses Unity's destroyed-object check, and the ID compare drops
                    // stale results. For example, after SetImage(5) then SetImage(7), the load of
                    // 5 still caches sprite 5 but leaves 7 displayed.
                    if (this != null && _spriteId == spriteId)
                    {
                        sprite = image;
                    }
                }
                // The bundle is unloaded once the load has completed, even when the sprite came
                // back null.
                AssetBundleManager.UnloadAssetBundle("icon/" + spriteId + ".data");
            }
        }
    }
}
