/*
 * Sets up and moves a group of enemy pieces. When the group starts, each child piece gets a
 * different color from a four-color table that has the same values as Ball's. Every frame the
 * group slides left at 1.5 units per second, and its z is held at 0.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    private int MAX_COLORS = 4;

    private Color[] colors = new Color[]{
        new Color(0.0f/255.0f, 188.0f/255.0f, 212.0f/255.0f, 1.0f),
        new Color(233.0f/255.0f, 30.0f/255.0f, 99.0f/255.0f, 1.0f),
        new Color(34.0f/255.0f, 177.0f/255.0f, 76.0f/255.0f, 1.0f),
        new Color(255.0f/255.0f, 196.0f/255.0f, 13.0f/255.0f, 1.0f),
    };

    // Use this for initialization
    void Start()
    {
        assignColorsToEnemies();
    }

    // Update is called once per frame
    void Update()
    {
        move(-1.5f);
    }

    /// <summary>
    /// Builds the list [0,1,2,3], shuffles it, and gives child i the color at index list[i]. For
    /// example, [2,0,3,1] gives child 0 colors[2] and child 1 colors[0]. A group with more than
    /// four children would index past the end of the list.
    /// </summary>
    public void assignColorsToEnemies()
    {
        int[] randomNumberList = new int[MAX_COLORS];

        for (int i = 0; i < randomNumberList.Length; i++)
        {
            randomNumberList[i] = i;
        }

        ShuffleArray<int>(randomNumberList);

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            assignColor(child, randomNumberList[i]);
        }
    }

    private void assignColor(Transform obj, int colorNumber)
    {
        // A color number outside 0 to 3 leaves the piece's color unchanged.
        if (colorNumber >= 0 && colorNumber < MAX_COLORS)
        {
            obj.GetComponent<SpriteRenderer>().color = colors[colorNumber];
        }
    }

    private void assignRandomColor(Transform obj)
    {
        int randomIndex = Random.Range(0, MAX_COLORS);
        obj.GetComponent<SpriteRenderer>().color = colors[randomIndex];
    }

    /// <summary>
    /// Walks the array from its end and swaps each slot with a random slot at or before it. This is
    /// the Fisher–Yates shuffle. An array of zero or one element is left as it is.
    /// </summary>
    public static void ShuffleArray<T>(T[] arr)
    {
        for (int i = arr.Length - 1; i > 0; i--)
        {
            // Int Random.Range excludes its upper bound, so j ranges from 0 to i.
            int j = Random.Range(0, i + 1);

            T temp = arr[i];
            arr[i] = arr[j];
            arr[j] = temp;
        }
    }

    /// <summary>
    /// speed is in units per second, and a negative value moves the group left.
    /// </summary>
    private void move(float speed)
    {
        transform.position = new Vector3(transform.position.x + Time.deltaTime * speed, transform.position.y, 0.0f);
    }
}
