/*
 * Removes its own GameObject when EndEffect is called.
 */
using UnityEngine;

public class CardEffectControl : MonoBehaviour
{

	public void EndEffect()
    {
        Destroy(gameObject);
    }
}
