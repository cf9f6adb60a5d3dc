// Stand-in for Malbers Animations' DamageValues (the package is not here): the direction and amount of a hit.
using UnityEngine;

namespace MalbersAnimations
{
    public partial class DamageValues
    {
        public Vector3 Direction;
        public float Amount = 0;

        public DamageValues(Vector3 dir, float amount = 0)
        {
            Direction = dir;
            Amount = amount;
        }
    }
}
