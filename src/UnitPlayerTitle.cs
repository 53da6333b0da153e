using UnityEngine;

/// <summary>
/// A hero model on the title screen; UISelectedCharacter shows the selected one and drives its
/// animator.
/// </summary>
public class UnitPlayerTitle : MonoBehaviour
{
    public CharacterType _CharcterType;
    public Animator _Animator;
}
