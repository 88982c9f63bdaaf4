/*
 * Keeps a fixed number of pre-made, inactive projectile copies and lends them out and takes them
 * back, without creating or destroying objects during play. Initialize must run first. Until then,
 * or once every copy is out, GetProjectile returns null rather than growing the pool. A set of
 * lent copies lets RESET put them all back at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectilePool : MonoBehaviour
{
    [SerializeField] public GameObject projectilePrefab; // Префаб снаряда
    [SerializeField] public int poolSize = 10; // Максимальный размер пула

    private Queue<GameObject> pool;
    private HashSet<GameObject> releasedObjects = new HashSet<GameObject>(); // Для отслеживания выданных объектов
    private bool isInitialized = false;

    // Метод инициализации пула
    public void Initialize(GameObject prefab, int size)
    {
        if (prefab == null)
        {
            Debug.LogError("ProjectilePool: prefab is null, cannot initialize.");
            return;
        }

        projectilePrefab = prefab;
        poolSize = size;
        pool = new(poolSize);

        for (int i = 0; i < poolSize; i++)
        {
            // Copies are parented to the pool's transform and start inactive.
            GameObject newObj = Instantiate(projectilePrefab, transform);
            newObj.SetActive(false);
            pool.Enqueue(newObj);
        }

        isInitialized = true;
        Debug.Log($"ProjectilePool initialized with {poolSize} projectiles.");
    }

    /// RESETS ALL OBJECTS
    public void RESET()
    {
        foreach(var obj in releasedObjects)
        {
            Enque(obj);
        }

        // The set is cleared once after the loop, because changing a HashSet while foreach walks
        // it throws.
        releasedObjects.Clear();
    }
    // Метод для получения снаряда из пула
    public GameObject GetProjectile()
    {
        if (!isInitialized || pool == null) // Проверка на null и инициализацию
        {
            Debug.LogWarning("Pool not initialized, no projectile available.");
            return null;
        }

        if (pool.Count == 0)
        {
            Debug.LogWarning("Pool exhausted, no projectile available.");
            return null;
        }

        GameObject projectile = pool.Dequeue();
        // Each copy comes out at the world origin with no rotation, so the caller must place it
        // after the call.
        projectile.transform.position = Vector3.zero;
        projectile.transform.rotation = Quaternion.identity;
        projectile.SetActive(true);
        releasedObjects.Add(projectile); // Добавляем объект в список выданных
        return projectile;
    }

    // Метод для возврата снаряда в пул
    private void Enque(GameObject obj)
    {
        if (obj == null || !isInitialized || pool == null) // Проверка на null и инициализацию
        {
            return;
        }

        obj.SetActive(false);
        pool.Enqueue(obj);
    }

    public void ReturnProjectile(GameObject obj)
    {
        Enque(obj);
        releasedObjects.Remove(obj);
    }
}
