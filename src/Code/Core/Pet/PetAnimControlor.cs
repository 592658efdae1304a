using Assets.Scripts.Core.Damage;
using Assets.Scripts.Core.Player;
using Assets.Scripts.Core.Projectiles;
using UnityEngine;

namespace Assets.Scripts.Core.Pet
{
    public class PetAnimControlor : PlayerAnimationController
    {
    }
}
