/*
 * Moves the object left along world x at speed units per second, starting once startParallax is
 * called. Nothing stops it once started.
 */
using UnityEngine;

public class StarParallax : MonoBehaviour
{

    private bool started = false;

    public float speed = 2;
    
    void Update()
    {

        if (started)
        {
            Vector3 currentPos = transform.position;
            Vector3 newPos = new Vector3(currentPos.x - speed * Time.deltaTime, currentPos.y, currentPos.z);
            transform.position = newPos;
        }
    }

    public void startParallax()
    {
        started = true;
    }
}
