/*
 * Does nothing when run; PlayerController records it on steps without input, and Clone returns a
 * fresh instance.
 */
namespace TurnBasedGame
{
    [System.Serializable]
    public class IdleAction : IGameAction
    {
        public IdleAction()
        {
        }

        public void Execute(IGameCharacter character)
        {
            // Do nothing, effectively an idle action
        }

        public IGameAction Clone()
        {
            return new IdleAction();
        }
    }
}
