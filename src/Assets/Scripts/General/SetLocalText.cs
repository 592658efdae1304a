/*
 * Holds an inspector-set integer id; its Awake step does nothing.
 */
using UnityEngine;

namespace Assets.Scripts.General
{
    public class SetLocalText : MonoBehaviour
    {
        public int InfoId;

        private void Awake()
        {
        }
    }
}
