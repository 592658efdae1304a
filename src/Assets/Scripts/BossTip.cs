/*
 * Puts a boss name into the label and, when an animator is assigned, plays its BossTip state.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossTip : MonoBehaviour {

    public Text bossName;
    public Animator animator;

    public void Init(string name)
    {
        bossName.text = name;
        if (animator!=null)
        {
            animator.Play("BossTip");
        }
    }
}
