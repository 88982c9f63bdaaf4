/*
 * Asset holding a character's move speed, maximum health, display name and reload time.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CharacterData", menuName = "Scriptable Objects/CharacterData")]
public class CharacterData : ScriptableObject
{
    public float moveSpeed;
    public int maxHealth;
    public string characterName = "Character";
    public float reloadTime = 2f;
}
