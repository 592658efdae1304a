/*
 * Waits _delay seconds after Awake, loads a Transform asset from _loadPath through
 * ResourcesManager, and parents it here keeping its local position, rotation and scale. Then it
 * removes only this component.
 */
using UnityEngine;

namespace Assets.Scripts.General
{
    public class DelayLoader : MonoBehaviour
    {

        [SerializeField]
        private string _loadPath;

        [SerializeField, Range(0.1f, 30f)]
        private float _delay = 1f;

        private void Awake()
        {
            Invoke("LoadAsset", _delay);
        }

        void LoadAsset()
        {
            var spawnObj = MonoBehaviourSingleton<ResourcesManager>.Instance.LoadAsset<Transform>(_loadPath, false);
            spawnObj.SetParent(transform, false);
            Destroy(this);
        }
    }
}
