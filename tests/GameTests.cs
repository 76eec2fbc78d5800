/*
 * xUnit tests that play the game on 1/60 s frames and check what it shows and prints. The
 * constructor resets the engine's static state, seeds the random generator with 7, captures
 * console output and builds the scene with Program.buildScene, keeping the Ball, its GameManager
 * and Audio and one Enemy group. Helpers press Space for a single frame, or place the group or the
 * ball so that a collision is found on the next frame. Each test then checks positions, colours,
 * PlayerPrefs and the printed lines for sounds, achievements and leaderboard reports.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in keeps static state, so these tests run one at a time, each on a fresh scene.
public class GameTests
{
    private readonly StringWriter output = new StringWriter();
    private readonly Ball ball;
    private readonly GameManager gameManager;
    private readonly Audio audio;
    private readonly Transform group;

    public GameTests()
    {
        // Must run before buildScene: each GameObject adds itself to the static scene, so without
        // the reset the previous test's objects would stay in it and collide.
        Engine.reset();
        UnityEngine.Random.InitState(7);
        // Redirected before the scene is built, so every sound, achievement and leaderboard line
        // lands in output.
        Console.SetOut(output);
        ball = Program.buildScene();
        gameManager = ball.gameManager;
        audio = ball.audioManager;
        // The first Enemy in the scene is the group built at x 2.0, which the first test checks.
        group = Engine.scene.First(o => o.GetComponent<Enemy>() != null).transform;
    }

    private void frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.frame(1.0f / 60.0f);
        }
    }

    private void press()
    {
        // The press is cleared at the end of the frame, so it is seen by exactly this one frame.
        Input.press(KeyCode.Space);
        frames(1);
    }

    private Color colorOf(Transform obj) => obj.GetComponent<SpriteRenderer>().color;

    private AudioSource music => audio.bg.GetComponent<AudioSource>();

    private string printed => output.ToString();

    // Moves the group so that its first part whose colour matches (or not) the ball's lies on the ball.
    private Transform movePartOntoBall(bool sameColor)
    {
        // First throws if no part matches the wanted colour.
        Transform part = Enumerable.Range(0, 4).Select(group.GetChild).First(p => (colorOf(p) == colorOf(ball.transform)) == sameColor);
        // The parts keep their offset from the group, so shifting the group by the ball's position
        // minus the part's puts that part exactly on the ball: with the group at (2, 0), a part at
        // y 1.25 and the ball at (-2, 0), the group moves to (-2, -1.25).
        group.position = group.position + ball.transform.position - part.position;
        frames(1);
        return part;
    }

    private Transform scoreOnGroup()
    {
        press();
        return movePartOntoBall(true);
    }

    private void dieOnBar()
    {
        // At x 10 every part is 12 from the ball, far beyond half their widths, 0.4.
        group.position = new Vector3(10.0f, 0.0f, 0.0f);
        // The ball overlaps the BotBGBar box: the centres are 0.6 apart in y, under the 0.75 of
        // their half heights.
        ball.transform.position = new Vector3(-2.0f, -4.9f, 0.0f);
        frames(1);
    }

    /// <summary>
    /// The ?. is needed as most objects have no Spark.
    /// </summary>
    private int sparks(Spark.SparkMode mode) => Engine.scene.Count(o => o.GetComponent<Spark>()?.Mode == mode);

    [Fact]
    public void theFirstTapStartsTheGame()
    {
        // Before the first tap the time scale is 0, so every frame has a delta time of 0 and
        // nothing moves.
        frames(10);
        Assert.Equal(0.0f, ball.transform.position.y);
        Assert.Equal(2.0f, group.position.x);
        Assert.True(gameManager.GamePaused);
        Assert.False(music.isPlaying);

        Input.touch();
        frames(1);
        Assert.DoesNotContain(gameManager.tapIcon.gameObject, Engine.scene);
        Assert.True(gameManager.FirstTapDone);
        Assert.False(gameManager.GamePaused);
        Assert.True(music.isPlaying);
        Assert.Contains("sound: music", printed);

        frames(6);
        Assert.True(ball.transform.position.y < -0.4f);
    }

    [Fact]
    public void aLaterTapFlipsTheBallAndATapAfterTheGameDoesNothing()
    {
        press();
        frames(6);
        float y = ball.transform.position.y;
        press();
        frames(6);
        Assert.True(ball.transform.position.y > y);
        Assert.InRange(sparks(Spark.SparkMode.Alive), 10, 20);
        Assert.Contains("sound: jump", printed);
        // The first press only starts the game, so the second is the one switch counted.
        Assert.Equal(1, PlayerPrefs.GetInt("maxGravitySwtiches", 0));

        dieOnBar();
        string before = printed;
        // After the game is over a press prints nothing new.
        press();
        Assert.Equal(before, printed);
    }

    [Fact]
    public void aPartOfTheBallsColourScoresOnce()
    {
        scoreOnGroup();
        Assert.Equal(1, gameManager.Score);
        Assert.Contains("sound: score", printed);
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(-1.0f, group.GetChild(i).position.z));

        frames(5);
        Assert.False(gameManager.GameOver);

        // Away and back with every part in the ball's new colour: marked with z -1, none scores.
        group.position = new Vector3(10.0f, 0.0f, 0.0f);
        frames(1);
        Enumerable.Range(0, 4).ToList().ForEach(i => group.GetChild(i).GetComponent<SpriteRenderer>().color = colorOf(ball.transform));
        movePartOntoBall(true);
        Assert.Equal(1, gameManager.Score);
        Assert.False(gameManager.GameOver);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void anotherColourOrABarEndsTheGame(bool scoreFirst)
    {
        // Set to 9 so that one more, added only by the game without a score, reaches 10 and its
        // achievement.
        PlayerPrefs.SetInt("ducks", 9);
        if (scoreFirst)
        {
            scoreOnGroup();
            dieOnBar();
        }
        else
        {
            press();
            movePartOntoBall(false);
        }
        int score = scoreFirst ? 1 : 0;
        Assert.True(gameManager.GameOver);
        Assert.DoesNotContain(ball.gameObject, Engine.scene);
        Assert.Contains("sound: dead", printed);
        Assert.Contains($"leaderboard: <leaderboard-id-highscore> {score}", printed);
        Assert.Equal(score, PlayerPrefs.GetInt("highscore", 0));
        Assert.Equal(scoreFirst ? 9 : 10, PlayerPrefs.GetInt("ducks", 0));
        Assert.Equal(!scoreFirst, printed.Contains("<achievement-id-ducks-10>"));
        Assert.Equal(1, PlayerPrefs.GetInt("totalGames", 0));
        Assert.False(music.isPlaying);
    }

    [Fact]
    public void achievementsAreReportedAtTheirThresholds()
    {
        // One finished game makes 5, the threshold checked below.
        PlayerPrefs.SetInt("totalGames", 4);
        // Set to 9 so the single score below makes 10.
        gameManager.Score = 9;
        scoreOnGroup();
        Assert.Contains("<achievement-id-score-10>", printed);
        Assert.DoesNotContain("<achievement-id-score-100>", printed);

        // The press in scoreOnGroup only started the game, so these are 49 switches and the next
        // press makes 50.
        for (int i = 0; i < 49; i++)
        {
            press();
        }
        Assert.DoesNotContain("<achievement-id-swaps-50>", printed);
        press();
        Assert.Contains("<achievement-id-swaps-50>", printed);

        dieOnBar();
        Assert.Contains("<achievement-id-games-5>", printed);
        Assert.DoesNotContain("<achievement-id-games-100>", printed);
    }

    [Fact]
    public void enemiesTakeFourColoursAndMoveLeftSlowerThanTheBar()
    {
        Transform botBar = Engine.scene.First(o => o.GetComponent<BotBar>() != null).transform;
        press();
        frames(60);
        Assert.Equal(4, Enumerable.Range(0, 4).Select(i => colorOf(group.GetChild(i))).Distinct().Count());
        // In 60 frames, one second, the group moves 1.5 and the bar moves 8; three decimals allow
        // for the summed float steps.
        Assert.Equal(2.0f - 1.5f, group.position.x, 3);
        Assert.Equal(-8.0f, botBar.position.x, 3);
    }

    [Fact]
    public void theJumpSoundWaitsForOtherEffectsAndTheMusicPauses()
    {
        press();
        AudioSource effects = audio.GetComponent<AudioSource>();
        audio.playScoreSound();
        audio.playJumpSound();
        // The score clip lasts 0.5 s, so the jump played during it does not replace it.
        Assert.Equal(audio.scoreSound, effects.clip);
        // 31 frames pass the 0.5 s with one frame to spare against float rounding, as isPlaying
        // needs strictly less.
        frames(31);
        audio.playJumpSound();
        Assert.Equal(audio.jumpSound, effects.clip);

        audio.pauseBGMusic(true);
        Assert.False(music.isPlaying);
        audio.pauseBGMusic(false);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void resetChildrenCollisionTurnsIgnoredCollisionsBackOn()
    {
        Transform part = scoreOnGroup();
        // The part now matches the ball's colour no longer, yet no game over follows, as the
        // overlap is not sent again.
        part.GetComponent<SpriteRenderer>().color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
        frames(1);
        Assert.False(gameManager.GameOver);

        // Ignored pairs never enter the touching set, so a pair turned back on while still
        // overlapping counts as a new contact on the next frame.
        ball.resetChildrenCollision(group, ball.transform);
        frames(1);
        Assert.True(gameManager.GameOver);
    }

    [Fact]
    public void sparksDestroyThemselvesDeadOnesLater()
    {
        press();
        press();
        dieOnBar();
        Assert.True(sparks(Spark.SparkMode.Alive) > 0);
        Assert.True(sparks(Spark.SparkMode.Dead) >= 75);
        // Alive sparks live 0.5 s, 30 frames, Dead ones 1.5 s, 90 frames, counted from their Start
        // on the frame after they were made.
        frames(30);
        Assert.Equal(0, sparks(Spark.SparkMode.Alive));
        Assert.True(sparks(Spark.SparkMode.Dead) > 0);
        frames(65);
        Assert.Equal(0, sparks(Spark.SparkMode.Dead));
    }
}
