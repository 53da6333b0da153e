// Stand-in for the MagicalFX asset's FX_Mover: moves its object along its forward axis every frame
// unless it is held.
using UnityEngine;

namespace MagicalFX
{
    public class FX_Mover : MonoBehaviour
    {
        public float Speed = 15f;
        public bool _IsHolding;

        void Update()
        {
            if (!_IsHolding)
            {
                transform.position += transform.forward * Speed * Time.deltaTime;
            }
        }
    }
}
