using UnityEngine;

namespace TurnBasedGame
{
    /// <summary>
    /// The character is passed to Execute, so one action can be applied to any character.
    /// </summary>
    public interface IGameAction
    {
        // Выполнить действие (получает ссылку на персонажа)
        void Execute(IGameCharacter character);

        // Создать копию действия (для добавления в список истории)
        IGameAction Clone();
    }
}
