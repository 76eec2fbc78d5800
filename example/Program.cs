// The start: plays one game of the scripts in src/, doing the Unity engine's part. It builds the
// scene, runs 60 frames a second and presses Space at the given times.
// dotnet run --project example -- SEED TIME...
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Builds the game's scene with its scripts and returns the Ball, which holds the GameManager and Audio.
    /// </summary>
    public static Ball buildScene()
    {
        GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        gameManager.tapIcon = new GameObject("TapIcon").transform;

        Audio audio = new GameObject("Audio").AddComponent<Audio>();
        audio.gameObject.AddComponent<AudioSource>();
        audio.jumpSound = new AudioClip("jump", 0.2f);
        audio.deadSound = new AudioClip("dead", 1.0f);
        audio.scoreSound = new AudioClip("score", 0.5f);
        audio.bg = new GameObject("BG").transform;
        AudioSource music = audio.bg.gameObject.AddComponent<AudioSource>();
        music.clip = new AudioClip("music", 60.0f);
        music.loop = true;

        new GameObject("BGPlate").AddComponent<BGPlate>();
        box("TopBGBar", 0.0f, 5.5f, 40.0f, 1.0f);
        box("BotBGBar", 0.0f, -5.5f, 40.0f, 1.0f);
        new GameObject("BotBar").AddComponent<BotBar>().transform.position = new Vector3(0.0f, -5.5f, 0.0f);

        // The spark prefab is kept out of the running scene: Ball only copies it.
        GameObject spark = new GameObject("Spark");
        spark.AddComponent<Spark>();
        spark.AddComponent<Rigidbody2D>();
        Engine.scene.Remove(spark);

        Ball ball = box("Ball", -2.0f, 0.0f, 0.5f, 0.5f).AddComponent<Ball>();
        ball.spark = spark.transform;
        ball.gameManager = gameManager;
        ball.audioManager = audio;

        // Obstacle groups of four parts stacked from the bottom bar to the top one.
        for (int i = 0; i < 3; i++)
        {
            Transform group = new GameObject("Enemy").AddComponent<Enemy>().transform;
            group.position = new Vector3(2.0f + 5.0f * i, 0.0f, 0.0f);
            for (int j = 0; j < 4; j++)
            {
                GameObject part = box("Part", group.position.x, -3.75f + 2.5f * j, 0.3f, 2.5f);
                part.tag = "Enemy";
                part.transform.parent = group;
            }
        }
        return ball;
    }

    private static GameObject box(string name, float x, float y, float width, float height)
    {
        GameObject obj = new GameObject(name);
        obj.transform.position = new Vector3(x, y, 0.0f);
        obj.AddComponent<SpriteRenderer>();
        obj.AddComponent<Collider2D>().size = new Vector2(width, height);
        return obj;
    }

    public static void Main(string[] args)
    {
        Random.InitState(int.Parse(args[0]));
        int[] pressFrames = args.Skip(1).Select(t => (int)(float.Parse(t, CultureInfo.InvariantCulture) * 60.0f + 0.5f)).ToArray();
        GameManager gameManager = buildScene().gameManager;
        int score = 0;
        for (int frame = 0; frame < 30 * 60 && !gameManager.GameOver; frame++)
        {
            if (pressFrames.Contains(frame))
            {
                System.Console.WriteLine($"Space at {frame / 60.0f:0.00} s");
                Input.press(KeyCode.Space);
            }
            Engine.frame(1.0f / 60.0f);
            if (gameManager.Score != score)
            {
                score = gameManager.Score;
                System.Console.WriteLine($"score: {score}");
            }
        }
        System.Console.WriteLine($"game over: {gameManager.GameOver}, score: {gameManager.Score}");
        foreach (string key in new[] { "highscore", "maxGravitySwtiches", "ducks", "totalGames" })
        {
            System.Console.WriteLine($"{key}: {PlayerPrefs.GetInt(key, 0)}");
        }
    }
}
