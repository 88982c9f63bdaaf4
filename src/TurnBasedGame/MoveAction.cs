/*
 * Scales the direction by distance, 1 by default, and passes it to Move, which multiplies further
 * by move speed and the fixed step; Clone copies both fields.
 */
using UnityEngine;

namespace TurnBasedGame
{
    [System.Serializable]
    public class MoveAction : IGameAction
    {
        public Vector2 direction;
        public float distance;

        public MoveAction(Vector2 direction, float distance = 1f)
        {
            this.direction = direction;
            this.distance = distance;
        }

        public void Execute(IGameCharacter character)
        {
            character.Move(direction * distance);
        }

        public IGameAction Clone()
        {
            return new MoveAction(direction, distance);
        }
    }
}
