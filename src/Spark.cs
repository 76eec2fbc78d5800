using UnityEngine;

/// <summary>
/// One particle of a burst: Alive for a gravity flip, Dead for the larger burst when the ball dies.
/// </summary>
public class Spark : MonoBehaviour
{
    public enum SparkMode
    {
        Alive,
        Dead
    }

    public SparkMode Mode { get; set; }

    private float endTime;

    // Use this for initialization
    void Start()
    {
        // Dead sparks fly faster and live longer than Alive ones.
        float speed = Mode == SparkMode.Dead ? 8.0f : 4.0f;
        endTime = Time.time + (Mode == SparkMode.Dead ? 1.5f : 0.5f);
        GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(-speed, speed), Random.Range(-speed, speed));
    }

    // Update is called once per frame
    void Update()
    {
        // Destroys itself after its life, so sparks don't pile up.
        if (Time.time >= endTime)
        {
            Destroy(gameObject);
        }
    }
}
