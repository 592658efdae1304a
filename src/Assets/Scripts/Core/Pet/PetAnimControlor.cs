/*
 * Reuses PlayerAnimationController unchanged as the pet's animation driver.
 */
using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Player;
using UnityEngine;

namespace Assets.Scripts.Core.Pet
{
    public class PetAnimControlor : PlayerAnimationController
    {
    }
}
