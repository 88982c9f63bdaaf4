namespace TurnBasedGame
{
    /// <summary>
    /// The ghost: steered by the player in the turn it spawns, then replaying that turn in every later
    /// one.
    /// </summary>
    public class EnemyCharacter : BaseCharacter
    {
    }
}
