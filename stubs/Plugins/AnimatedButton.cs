// Stand-in for the AnimatedButton asset: an on-screen button. The game only reads and sets enabled;
// the host presses it through its control table.
using UnityEngine;

public class AnimatedButton : MonoBehaviour
{
}
