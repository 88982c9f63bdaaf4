/*
 * Carries a normalized aim and passes it to the character's LightShoot when run, which is a no-op
 * in the base character; Clone copies the direction.
 */
using UnityEngine;

namespace TurnBasedGame
{
    [System.Serializable]
    public class LightShootAction : IGameAction
    {
        public Vector2 direction;

        public LightShootAction(Vector2 direction)
        {
            this.direction = direction;
        }

        public void Execute(IGameCharacter character)
        {
            character.LightShoot(direction);
        }

        public IGameAction Clone()
        {
            return new LightShootAction(direction);
        }
    }
}
