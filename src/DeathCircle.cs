using UnityEngine;

/// <summary>
/// A ghost's shot: flies straight at the data's speed, apart from the ghost, and goes out after its
/// lifetime. It stays counted as spent until its pool's RESET, so a pool holds one turn's charges.
/// </summary>
[RequireComponent(typeof(CircleCollider2D))]
public class DeathCircle : MonoBehaviour
{
    [SerializeField] private DeathCircleData data;

    private Vector3 velocity;
    private float timeLeft;

    public void Launch(Vector3 position, Vector2 direction)
    {
        transform.position = position;
        velocity = direction.normalized * data.speed;
        timeLeft = data.lifetime;
    }

    /// <summary>
    /// Moves on the physics step, as the characters do, so a replayed shot flies the same way.
    /// </summary>
    private void FixedUpdate()
    {
        transform.position += velocity * Time.deltaTime;
        timeLeft -= Time.deltaTime;

        if (timeLeft <= 0f)
        {
            gameObject.SetActive(false);
        }
    }
}
