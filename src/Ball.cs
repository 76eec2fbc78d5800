/*
 * Moves the player ball up or down at a constant speed and handles its collisions. The first tap
 * or Space press starts the game through GameManager and starts the music. Later presses reverse
 * the vertical direction, but only while the game is neither paused nor over. If the ball touches
 * an enemy piece of its own color, it scores once for that piece's group and marks the group's
 * children with z = -1. A piece of a different color, or either bar, ends the game: the ball
 * updates its PlayerPrefs stats, reports achievements and the leaderboard score, and destroys
 * itself.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    /// <summary>
    /// Int Random.Range excludes its upper bound, so this value yields indices 0 to 3 into colors.
    /// </summary>
    private int MAX_COLORS = 4;

    /// <summary>
    /// Vertical speed in units per second. The sign sets the direction, and -5 moves the ball
    /// downward.
    /// </summary>
    private float ballVelocityY = -5.0f;

    private Color[] colors = new Color[]{
        new Color(0.0f/255.0f, 188.0f/255.0f, 212.0f/255.0f, 1.0f),
        new Color(233.0f/255.0f, 30.0f/255.0f, 99.0f/255.0f, 1.0f),
        new Color(34.0f/255.0f, 177.0f/255.0f, 76.0f/255.0f, 1.0f),
        new Color(255.0f/255.0f, 196.0f/255.0f, 13.0f/255.0f, 1.0f),
    };
    private SpriteRenderer spriteRenderer;
    public int tapCount=0;
    /// <summary>
    /// Counts the direction swaps made by this ball. It is compared with the best count stored in
    /// PlayerPrefs.
    /// </summary>
    private int gravitySwitchCount;

    public Transform spark;
    public GameManager gameManager;
    public Audio audioManager;
    // Use this for initialization
    void Start()
    {
        // x stays at -2 for the whole game because drop rewrites it every frame.
        transform.position = new Vector3(-2.0f, 0.0f, 0.0f);
        spriteRenderer = GetComponent<SpriteRenderer>();
        assignRandomColor();
    }

    // Update is called once per frame
    void Update()
    {
        drop();

        // Fires on a touch that began this frame or on a Space key press.
        if ((Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)||Input.GetKeyDown(KeyCode.Space))
        {
            // tapCount only ever goes from 0 to 1, so this start-up branch runs once per ball.
            if (tapCount == 0)
            {
                gameManager.destroyTapIcon();
                gameManager.FirstTapDone=true;
                gameManager.resumeGame();
                audioManager.playBGMusic();
                tapCount += 1;
            }
            else
            {
                if (gameManager.GamePaused == false && gameManager.GameOver==false)
                {
                    swapGravity();
                }
            }
        }

    }

    void OnCollisionEnter2D(Collision2D col)
    {

        if (col.collider.tag == "Enemy")
        {
            // This is an exact Color equality test. It can match because Enemy uses the same table
            // of color values.
            if (spriteRenderer.color != col.collider.GetComponent<SpriteRenderer>().color)
            {
                dead();
            }
            else
            {
                // A z of -1 means the piece's group has already scored. Setting it on every
                // sibling below stops one group from scoring more than once. IgnoreCollision lets
                // the ball pass through the matched piece.
                if (col.collider.transform.position.z != -1)
                {
                    Physics2D.IgnoreCollision(GetComponent<Collider2D>(), col.collider);
                    assignRandomColor();
                    gameManager.Score++;

						// These checks run on every point, so once a threshold is passed the
						// achievement is reported again on each later point.
						if (gameManager.Score >= 10)
						{
							Social.ReportProgress("<achievement-id-score-10>", 100.0f, (bool success) => {
							});
						}
						if (gameManager.Score >= 100)
						{
							Social.ReportProgress("<achievement-id-score-100>", 100.0f, (bool success) => {
							});
						}
						if (gameManager.Score >= 1000)
						{
							Social.ReportProgress("<achievement-id-score-1000>", 100.0f, (bool success) => {
							});
						}

                    audioManager.playScoreSound();
                    setChildrenPosZ(col.collider.transform.parent, -1f);
                }
                
            }
        }

        // Any collider whose name contains either substring counts as a bar.
        if (col.collider.name.Contains("TopBGBar") || col.collider.name.Contains("BotBGBar"))
        {
            dead();
        }
    }

    private void assignRandomColor()
    {
        int randomIndex = Random.Range(0, MAX_COLORS);
        spriteRenderer.color = colors[randomIndex];
    }

    private void produceSparks()
    {
        Transform tempSpark;
        for(int i=0;i< Random.Range(10, 21);i++)
        {
            tempSpark = Instantiate(spark, transform.position, Quaternion.identity);
            tempSpark.GetComponent<Spark>().Mode = Spark.SparkMode.Alive;
            // The sign follows the ball's current direction: 1 while moving up and -1 while moving
            // down. swapGravity flips the speed before the sparks are made, so they follow the new
            // direction.
            tempSpark.GetComponent<Rigidbody2D>().gravityScale = ballVelocityY > 0 ? 1 : -1;
        }
    }

    private void swapGravity()
    {

        // For example, -5 becomes 5, and the ball moves upward at the same speed.
        ballVelocityY *= -1;
        produceSparks();
        audioManager.playJumpSound();
        gravitySwitchCount++;

        // Every read and write of this stat has to use exactly this key string.
        if(gravitySwitchCount> PlayerPrefs.GetInt("maxGravitySwtiches", 0))
        {
            PlayerPrefs.SetInt("maxGravitySwtiches", gravitySwitchCount);
        }

            if (gravitySwitchCount >= 50)
            {
                Social.ReportProgress("<achievement-id-swaps-50>", 100.0f, (bool success) => {
                });
            }
            if (gravitySwitchCount >= 100)
            {
                Social.ReportProgress("<achievement-id-swaps-100>", 100.0f, (bool success) => {
                });
            }
            // The score-300 achievement is checked on each swap, not when a point is scored.
            if (gameManager.Score >= 300)
            {
                Social.ReportProgress("<achievement-id-score-300>", 100.0f, (bool success) => {
                });
            }
    }


    private void drop()
    {
        // Scaling by deltaTime makes the speed independent of frame rate. At 60 fps with a speed
        // of 5, y changes by about 0.083 per frame.
        transform.position = new Vector3(-2.0f, transform.position.y +Time.deltaTime* ballVelocityY, 0.0f);
    }

    private void dead()
    {
        Transform tempSpark;
        for (int i = 0; i < Random.Range(75, 101); i++)
        {
            tempSpark = Instantiate(spark, transform.position, Quaternion.identity);
            tempSpark.GetComponent<Spark>().Mode = Spark.SparkMode.Dead;
            tempSpark.GetComponent<Rigidbody2D>().gravityScale = ballVelocityY > 0 ? 1 : -1;
        }

        audioManager.playDeadSound();
        gameManager.GameOver = true;

        if (gameManager.Score > PlayerPrefs.GetInt("highscore", 0))
        {
            PlayerPrefs.SetInt("highscore", gameManager.Score);
        }

        // The stored best is reported rather than this round's score, so the leaderboard always
        // receives the highest score.
        Social.ReportScore(PlayerPrefs.GetInt("highscore", 0), "<leaderboard-id-highscore>", (bool success) => {
        });

       audioManager.pauseBGMusic(true);

        // The "ducks" stat counts games that ended with zero points.
        if(gameManager.Score==0)
        {
            PlayerPrefs.SetInt("ducks", PlayerPrefs.GetInt("ducks", 0)+1);
        }

        if (PlayerPrefs.GetInt("ducks",0) >= 10)
        {
            Social.ReportProgress("<achievement-id-ducks-10>", 100.0f, (bool success) => {
            });
        }

        PlayerPrefs.SetInt("totalGames", (PlayerPrefs.GetInt("totalGames",0)+1));

        if (PlayerPrefs.GetInt("totalGames",0) >= 5)
        {
            Social.ReportProgress("<achievement-id-games-5>", 100.0f, (bool success) => {
            });
        }
        if (PlayerPrefs.GetInt("totalGames",0) >= 100)
        {
            Social.ReportProgress("<achievement-id-games-100>", 100.0f, (bool success) => {
            });
        }
        if (PlayerPrefs.GetInt("totalGames",0) >= 500)
        {
            Social.ReportProgress("<achievement-id-games-500>", 100.0f, (bool success) => {
            });
        }
        
        // The ball is destroyed only after all stats and reports are done, which ends its Update
        // calls.
        Destroy(gameObject);
    }

    /// <summary>
    /// Changes only the world z of each direct child and keeps its x and y.
    /// </summary>
    public void setChildrenPosZ(Transform parent, float pos)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            child.position = new Vector3(child.position.x, child.position.y, pos);

        }
    }

    /// <summary>
    /// Turns collisions back on between each direct child and the target, undoing the
    /// IgnoreCollision applied when a piece is scored.
    /// </summary>
    public void resetChildrenCollision(Transform parent, Transform target)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            Physics2D.IgnoreCollision(child.GetComponent<Collider2D>(), target.GetComponent<Collider2D>(),false);
        }
    }
}
