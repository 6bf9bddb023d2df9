/*
 * Moves the object up 0.002 units every frame and, every 44 seconds after Start, snaps it back to
 * its starting position, so it scrolls in a loop.
 */
using UnityEngine;
public class KAboutTextureWidget : MonoBehaviour
{
    float _time;
    Vector3 _position;
    float n;
    void Start()
    {
        _time = Time.time;
        _position = transform.position;
        n = 1;
    }
    void Update()
    {
        transform.position += new Vector3(0, 0.002f, 0);

        if (Time.time - _time > 44 * n)
        {
            transform.position = _position;
            n++;
        }
    }
}
