/*
 * Scrolls the object left at 20 units per second and wraps it from below x -1130 back to x 1130.
 */
using UnityEngine;

public class LevelCloudAni : MonoBehaviour
{

    float widgetDelta;
    private float speed = 20;
    void Awake()
    {
        widgetDelta = 1130;
    }

    void Update()
    {
        // Uses scaled time. A full pass from 1130 to -1130 takes 2260 / 20 = 113 s.
        float next = transform.localPosition.x - Time.deltaTime * speed;
        if (next < -widgetDelta)
        {
            next = widgetDelta;
        }
        transform.localPosition = new Vector2(next, transform.localPosition.y);
    }

}
