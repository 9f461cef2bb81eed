using UnityEngine;

/// <summary>
/// The board patterns a round asks for, in order of difficulty.
/// </summary>
[CreateAssetMenu(menuName = "Pattern Collection")]
public class PatternCollection : ScriptableObject
{
    public HexPattern[] patterns;
}
