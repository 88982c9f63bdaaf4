/*
 * Heroine behaviour on top of the base character: contacts that decide a turn become a request for
 * the turn manager to judge the outcome, and her look changes with the turn. A Key trigger sets
 * isWin, while a DeathCircle trigger, an Enemy collision or the timer running out kill her and
 * clear isWin; each then raises the check event. In enemy turns her sprite takes the palette hover
 * color and her light goes off; in her own turn she is white and the light follows useLight.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace TurnBasedGame
{
    public class MainCharacter : BaseCharacter
    {
        [SerializeField] private bool useLight = true;

        private Light2D Light;

        protected override void Start()
        {

            // base.Start sets health first; Light is fetched before the turn handlers are added,
            // because they use it.
            base.Start();
            // Removed in OnDestroy, with the turn events below.
            EventBus.OnTimerEnd += OnMainCharacterLoose;

            Light = GetComponent<Light2D>();
            Light.pointLightOuterRadius = ServiceLocator.Get<ProgressManager>().gameConfig.girlRadius;
            Light.enabled = useLight;
            targetColor = ServiceLocator.Get<ColorPaletteManager>().GetColor(UIColorKey.ButtonHover);


            spriteRenderer.color = Color.white;

            SubscribeDependencies();
        }

        #region Unity Events

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Key"))
            {
                isWin = true;
                EventBus.TriggerCheckWinLoose();
            }
            if (other.CompareTag("DeathCircle"))
            {
                OnMainCharacterLoose();
            }
            // The Win tag raises its own event and leaves isWin unchanged.
            if (other.CompareTag("Win"))
            {
                EventBus.TriggerWin();
            }
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.collider.CompareTag("Enemy"))
            {
                OnMainCharacterLoose();
            }
        }

        #endregion

        #region Main Logic
        private void SubscribeDependencies()
        {
            EventBus.OnStartEnemyTurn += OnStartEnemyTurn;
            EventBus.OnStartMainCharTurn += OnStartMainCharTurn;
        }

        private void UnsubscribeDependencies()
        {
            EventBus.OnStartEnemyTurn -= OnStartEnemyTurn;
            EventBus.OnStartMainCharTurn -= OnStartMainCharTurn;
        }


        private void OnMainCharacterLoose()
        {
            Die();
            isWin = false;
            EventBus.TriggerCheckWinLoose();
        }

        public override void _Reset()
        {
            base._Reset();
            isWin = false;
        }

        #endregion

        #region States Changes

        private Color targetColor;

        [System.NonSerialized] public bool isWin = false; // Flag for if girl managed to pick up a key
        [SerializeField] private SpriteRenderer spriteRenderer;
        private void OnStartEnemyTurn()
        {
            spriteRenderer.color = targetColor;
            Light.enabled = false;
        }

        private void OnStartMainCharTurn()
        {
            spriteRenderer.color = Color.white;
            Light.enabled = useLight;
        }

        #endregion

        private void OnDestroy()
        {
            EventBus.OnTimerEnd -= OnMainCharacterLoose;
            UnsubscribeDependencies();
        }
    }
}
