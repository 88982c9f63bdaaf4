using System.Collections.Generic;
using UnityEngine;

namespace TurnBasedGame
{
    /// <summary>
    /// This is a separate type from the global GameState; inside this namespace the name refers to
    /// this enum.
    /// </summary>
    public enum GameState
    {
        MainCharacterTurn,
        EnemyCharacterTurn,
    }
    public interface ICharacterController
    {
        // Основной метод, выполняющий действия за кадр
        void FixedUpdateController(List<IGameAction> actionsInFrame);

        // Получить действия за кадр
        List<IGameAction> GetActionsInFrame(int currentFrame);

        // Получить все записанные действия
        List<List<IGameAction>> GetRecordedActions();
    }

    public interface IGameCharacter
    {
        // Характеристики
        public string Name { get; }
        public bool IsAlive { get; }

        // Методы для управления
        void SetController(ICharacterController controller);

        // Действия
        void Move(Vector2 movement);
        void LightShoot(Vector2 direction);
        void TakeDamage(int damage);

        // Сброс состояния
        void _Reset();

        /// <summary>
        /// These lower-case members match MonoBehaviour's own transform and gameObject, so a
        /// MonoBehaviour meets them through what it inherits.
        /// </summary>
        public Transform transform { get; }
        public GameObject gameObject { get; }
    }
}
