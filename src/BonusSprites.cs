/*
 * Asset holding a sprite array, creatable from Unity's Create menu.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "GameUtils/Bonus Sprites")]
public class BonusSprites : ScriptableObject
{
    public Sprite[] bonusSprites;
}
