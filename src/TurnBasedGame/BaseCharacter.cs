/*
 * Base for characters that a controller drives on every physics step: FixedUpdate asks the
 * controller for the actions of TurnManager's current frame and hands that list back for it to
 * run. PlayerController builds actions from live input, runs them and keeps a copy of each step's
 * list, so its recording is indexed by frame. ComputerController replays such a recording frame by
 * frame and yields nothing past its end. Each controller's constructor attaches itself to its
 * character, so the newest one drives it, and one must exist before the first FixedUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TurnBasedGame
{
    public abstract class BaseCharacter : MonoBehaviour, IGameCharacter
    {
        [Header("Character Settings")]
        [SerializeField] private CharacterData characterConfig;
        [SerializeField] protected SpriteRenderer outlineRenderer;

        private float health;
        protected float reloadTime = 1f;
        protected ICharacterController currentController = null;

        public string Name => characterConfig.characterName;
        public bool IsAlive => health > 0;
        /// <summary>
        /// Health and reload time come from the character data; the outline is shown in the palette
        /// hover color and hidden by method name three seconds later.
        /// </summary>
        protected virtual void Start()
        {
            health = characterConfig.maxHealth;
            reloadTime = characterConfig.reloadTime;
            outlineRenderer.color = ServiceLocator.Get<ColorPaletteManager>().GetColor(UIColorKey.ButtonHover);
            outlineRenderer.gameObject.SetActive(true);
            Invoke("HideOutline", 3f);
        }

        private void HideOutline()
        {
            outlineRenderer.gameObject.SetActive(false);
        }
        /// <summary>
        /// Used on respawn: restores full health and hides the outline, and leaves reload time as
        /// it is.
        /// </summary>
        public virtual void _Reset()
        {
            health = characterConfig.maxHealth;
            outlineRenderer.gameObject.SetActive(false);
        }
        public virtual void Move(Vector2 movement)
        {
            if (!IsAlive)
                return;

            // The Vector2 widens to a Vector3 with z 0, so depth never changes. Example: direction
            // (1,0), moveSpeed 5 and a 0.02 s step move 0.1 units.
            Vector3 move = movement * characterConfig.moveSpeed * Time.fixedDeltaTime;
            transform.position += move;
        }

        public virtual void LightShoot(Vector2 i) { }

        public virtual void TakeDamage(int damage)
        {
            // Health is a float, so fractional values hold; Die runs on any hit that leaves it at
            // or below zero.
            health -= damage;

            if (health <= 0)
            {
                Die();
                Debug.Log($"{Name} has been defeated!");
            }
        }

        protected virtual void Die()
        {
            // Setting zero keeps IsAlive false after an overkill hit.
            health = 0f;
        }

        // IGameCharacter
        Transform IGameCharacter.transform => this.transform;
        GameObject IGameCharacter.gameObject => this.gameObject;
        
        public void SetController(ICharacterController controller)
        {
            currentController = controller;
        }

        public void FixedUpdate()
        {
            // Get actions from controller
            List<IGameAction> actionsInFrame = currentController.GetActionsInFrame(TurnManager.Instance.currentFrame);

            // Execute actions
            currentController.FixedUpdateController(actionsInFrame);
        }
    }

    public class PlayerController : ICharacterController
    {
        private IGameCharacter controlledCharacter;
        /// <summary>
        /// One list per physics step in call order, so entry k holds what ran on frame k of this
        /// attempt.
        /// </summary>
        private List<List<IGameAction>> recordedActions = new List<List<IGameAction>>();
        private int shootFrame = -1;
        public PlayerController(IGameCharacter character)
        {
            controlledCharacter = character;
            character.SetController(this);
        }

        // GetActionsInFrame:
        // - Read the player's input
        // - Create a list of actions representing this frame
        // - Return them
        public List<IGameAction> GetActionsInFrame(int i)
        {
            List<IGameAction> actionsInFrame = new List<IGameAction>();

            float horizontal = Input.GetAxisRaw("Horizontal");
            float vertical = Input.GetAxisRaw("Vertical");
            Vector2 movementInput = new Vector2(horizontal, vertical);

            // Input is normalized, so a diagonal moves as fast as a straight line; the frame
            // argument is not used.
            if (movementInput != Vector2.zero)
            {
                MoveAction movesAction = new MoveAction(movementInput.normalized);
                actionsInFrame.Add(movesAction);
            }

            // Determine if shooting input was pressed; a press lasts its rendered frame, which can hold
            // two physics steps, so it shoots once.
            if ((Input.GetKeyDown(KeyCode.F) || Input.GetKeyDown(KeyCode.Space)) && shootFrame != Time.frameCount)
            {
                shootFrame = Time.frameCount;
                // The pointer's world point minus the character's position, cut to two dimensions,
                // gives the aim.
                Vector2 shoot_direction = Camera.main.ScreenToWorldPoint(Input.mousePosition) - controlledCharacter.transform.position;

                LightShootAction shootAction = new LightShootAction(shoot_direction.normalized);
                actionsInFrame.Add(shootAction);
                
            }

            // Keeps every recorded step non-empty.
            if (actionsInFrame.Count == 0)
            {
                actionsInFrame.Add(new IdleAction());
            }

            return actionsInFrame;
        }

        // FixedUpdateController:
        // - Execute(actionsInFrame)
        // - Record(actionsInFrame)
        public void FixedUpdateController(List<IGameAction> actionsInFrame)
        {
            // Execute the actions
            foreach (var action in actionsInFrame)
            {
                action.Execute(controlledCharacter);
            }

            // A new list is stored, so later changes to the caller's list leave the recording
            // alone; the action objects themselves are shared, not cloned.
            recordedActions.Add(new List<IGameAction>(actionsInFrame));
        }

        public List<List<IGameAction>> GetRecordedActions()
        {
            // Returns the live list; TurnManager passes it straight into a ComputerController for
            // replay.
            return recordedActions;
        }
    }

    public class ComputerController : ICharacterController
    {
        private IGameCharacter controlledCharacter;
        private List<List<IGameAction>> actionsToReplay;

        public ComputerController(IGameCharacter character, List<List<IGameAction>> actionsToReplay)
        {
            controlledCharacter = character;
            this.actionsToReplay = actionsToReplay;
            character.SetController(this);
        }

        // GetActionsInFrame:
        // - Return the recorded actions for the given frame
        public List<IGameAction> GetActionsInFrame(int currentFrame)
        {
            // If the current frame exceeds the recorded actions count, return an empty list.
            if (currentFrame >= actionsToReplay.Count)
            {
                // Past the end of the recording the character receives no actions.
                return new List<IGameAction>();
            }

            // Return the actions for the specific frame
            return actionsToReplay[currentFrame];
        }

        // FixedUpdateController:
        // - Execute(actionsInFrame)
        public void FixedUpdateController(List<IGameAction> actionsInFrame)
        {
            // Execute the actions
            foreach (var action in actionsInFrame)
            {
                action.Execute(controlledCharacter);
            }
        }

        public List<List<IGameAction>> GetRecordedActions()
        {
            return actionsToReplay;
        }
    }
}
