using UnityEngine;

namespace Assets.Scripts.General
{
    /// <summary>
    /// 定时销毁挂载物体
    /// </summary>

    public class DestroyGameObjectInTime : MonoBehaviour
    {

        public float DestroyTime = 1f;

        // Use this for initialization
        private void Start()
        {
            // The countdown begins at Start, so an object that never becomes active is never
            // destroyed.
            Destroy(gameObject, DestroyTime);
        }
    }
}
