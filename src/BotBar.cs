using UnityEngine;

public class BotBar : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Moves left at 8 units per second, scaled by frame time so speed doesn't depend on frame
        // rate.
        move(-8.0f);
    }

    private void move(float speed)
    {
        transform.position = new Vector3(transform.position.x + Time.deltaTime * speed, transform.position.y, 0.0f);
    }
}
