/*
 * Each frame, moves a sprite onto one end of a LineRenderer and turns it to point along the end
 * segment, away from the line.
 */
using UnityEngine;

public class LineEndSprite : MonoBehaviour
{
    public LineRenderer lineRenderer;
    public GameObject endSprite;
    public bool attachToStart;

    void Update()
    {
        if (lineRenderer.positionCount < 2)
        {
            return;
        }

        // Получаем позиции конца линии
        int lastIndex = lineRenderer.positionCount - 1;
        Vector3 endPosition = lineRenderer.GetPosition(lastIndex - 1);
        Vector3 nextPosition = lineRenderer.GetPosition(lastIndex);

        if (attachToStart)
        {
            // attachToStart uses the segment from point 1 to point 0 instead, so the sprite sits
            // on the first point and faces outward.
            endPosition = lineRenderer.GetPosition(1);
            nextPosition = lineRenderer.GetPosition(0);
        }

        // Направление линии
        Vector3 direction = (nextPosition - endPosition).normalized;

        // Обновляем позицию спрайта конца линии
        endSprite.transform.position = nextPosition;

        // Вращение: поворачиваем спрайт по направлению линии
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        // Only x and y count. A direction of (0, 1) gives 90 degrees about Z, and (-1, 0) gives
        // 180.
        endSprite.transform.rotation = Quaternion.Euler(0, 0, angle);
    }
}
