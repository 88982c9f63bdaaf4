using UnityEngine;

namespace TurnBasedGame
{
    /// <summary>
    /// The ghost: steered by the player in the turn it spawns, then replaying that turn in every later
    /// one. Its shots come from a pool of the turn's charges, reloadTime apart.
    /// </summary>
    public class EnemyCharacter : BaseCharacter
    {
        [SerializeField] private GameObject deathCirclePrefab;

        private ProjectilePool projectilePool;
        private int lastShotFrame = int.MinValue;

        protected override void Start()
        {
            base.Start();

            // The pool sits outside the ghost, so shots fly on their own when the ghost moves.
            projectilePool = new GameObject($"{name}_DeathCircles").AddComponent<ProjectilePool>();
            projectilePool.Initialize(deathCirclePrefab, ServiceLocator.Get<ProgressManager>().gameConfig.enemyShootCharges);
        }

        public override void LightShoot(Vector2 direction)
        {
            // Judged on the turn's step count, the same live and in the replay, so both allow the same shots.
            if (TurnManager.Instance.currentFrame < lastShotFrame + reloadTime / Time.fixedDeltaTime)
                return;

            // An empty pool means no charges are left this turn.
            GameObject circle = projectilePool.GetProjectile();
            if (circle == null)
                return;

            lastShotFrame = TurnManager.Instance.currentFrame;
            circle.GetComponent<DeathCircle>().Launch(transform.position, direction);
        }

        /// <summary>
        /// Every turn starts with all circles back in the pool and the weapon loaded.
        /// </summary>
        public override void _Reset()
        {
            base._Reset();
            projectilePool?.RESET();
            lastShotFrame = int.MinValue;
        }
    }
}
