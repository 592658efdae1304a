/*
 * Component that only exposes an EnemyType value on its object.
 */
using UnityEngine;
using Assets.Scripts.Core.Manager;

public class EnemyTypeShow : MonoBehaviour {

    public EnemyType Type;

}
