/*
 * Plays the example level from keys and checks positions, speeds, charge, life, sprites, scene and
 * printed text. xUnit builds a new instance for each test, so the constructor reloads the level
 * through Engine.Reset and sends Console output into a fresh StringWriter that the tests search.
 * Parallel runs are turned off because the engine's objects, input and time and the console are
 * static and shared.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's level from keys, as a player would.
public class JobTests
{
    GameObject player, enemy;
    PlayerMove move;
    Rigidbody2D body;
    StringWriter output = new StringWriter();

    public JobTests()
    {
        Level.Load();
        (player, enemy) = (GameObject.Find("Player"), GameObject.Find("Enemy"));
        (move, body) = (player.GetComponent<PlayerMove>(), player.GetComponent<Rigidbody2D>());
        Console.SetOut(output);
    }

    /// <summary>
    /// Each frame advances Time.time by 0.02 s, so 50 frames are one second.
    /// </summary>
    static void Step(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(keys);
        }
    }

    /// <summary>
    /// A press takes one frame with DownArrow held and one without, because GetKeyDown counts a key
    /// only when it was absent on the previous frame. Each press is therefore 2 frames.
    /// </summary>
    static void Charge(int presses)
    {
        for (int i = 0; i < presses; i++)
        {
            Engine.Step(KeyCode.DownArrow);
            Engine.Step();
        }
    }

    [Fact]
    public void Walk()
    {
        Step(11, KeyCode.RightArrow);
        Assert.Equal(0.6f, player.transform.position.x, 3);
        Assert.Equal(0, player.transform.rotation.y);
        Assert.Equal(1.5f, player.GetComponent<Animator>().speed);
        Step(6, KeyCode.LeftArrow);
        Step(10);
        // A rotation y of 1 is a half turn about the y axis, so the player faces left.
        Assert.Equal(1, player.transform.rotation.y);
        Assert.Equal(0.3f, player.transform.position.x, 3);
        Assert.Equal(0, player.GetComponent<Animator>().speed);
    }

    [Fact]
    public void JumpFromTheGroundWithColaAndTheParticle()
    {
        Charge(1);
        Step(1, KeyCode.Space);
        // 10.9 after one 0.9 charge, and 10 with none at the end, fit a jump speed of 10 plus the
        // charge, which the jump spends.
        Assert.Equal(10.9f, body.velocity.y, 3);
        Assert.Equal(0, Level.Cola(move));
        Step(10);
        Assert.Equal(player.transform.position, GameObject.Find("JumpParticle(Clone)").transform.position);
        float rising = body.velocity.y;
        Step(1, KeyCode.Space);
        Assert.True(body.velocity.y < rising);
        Step(100);
        Assert.Null(GameObject.Find("JumpParticle(Clone)"));
        // Landed on the ground's top at y 0, the player's centre is half its height above it.
        Assert.Equal(0.5f, player.transform.position.y, 3);
        Step(1, KeyCode.Space);
        Assert.Equal(10, body.velocity.y);
    }

    [Fact]
    public void ColaChargesUpToItsMaxAndDrainsOnceASecond()
    {
        Charge(1);
        Assert.Equal(0.9, Level.Cola(move), 5);
        // Charge(1) took 2 frames, so after 48 more exactly one second has passed; the 0.1 drain
        // lands within the next 3 frames.
        Step(48);
        Assert.Equal(0.9, Level.Cola(move), 5);
        Step(3);
        Assert.Equal(0.8, Level.Cola(move), 5);
        Charge(20);
        Step(1, KeyCode.DownArrow);
        Assert.Equal(15, Level.Cola(move));
    }

    [Fact]
    public void ShootChargedAtFiveColaElseTheAlterShot()
    {
        // Five presses give 4.5, which is below five, so the Alter shot fires; the next press
        // brings the charge over five.
        Charge(5);
        Step(1, KeyCode.Z);
        Assert.Equal(3, GameObject.Find("Alter(Clone)").GetComponent<Projectile>().speed);
        Charge(1);
        Step(1, KeyCode.Z);
        var shot = GameObject.Find("Projectile(Clone)");
        Assert.Equal(player.transform.position, shot.transform.position);
        Assert.Equal(11.8f, shot.GetComponent<Projectile>().speed, 4);
        Assert.Equal(0, Level.Cola(move));
        Step(5);
        Assert.Equal(Quaternion.identity, shot.transform.rotation);
    }

    [Theory]
    [InlineData(0, 1, KeyCode.UpArrow)]
    [InlineData(0.7071f, 0.7071f, KeyCode.UpArrow, KeyCode.RightArrow)]
    [InlineData(-0.7071f, 0.7071f, KeyCode.UpArrow, KeyCode.LeftArrow)]
    public void ShotAimsUpAndDiagonally(float x, float y, params KeyCode[] keys)
    {
        Step(1, [KeyCode.Z, .. keys]);
        var aim = GameObject.Find("Alter(Clone)").transform.right;
        Assert.Equal(x, aim.x, 3);
        Assert.Equal(y, aim.y, 3);
    }

    [Fact]
    public void ProjectileFliesStraightSpinsWhenSlowAndLeavesTheView()
    {
        Step(1, KeyCode.LeftArrow, KeyCode.Z);
        var shot = GameObject.Find("Alter(Clone)");
        var start = shot.transform.position;
        Step(50);
        // Speed 3 for 50 frames of 0.02 s covers 3 units, and zero gravity keeps y unchanged.
        Assert.Equal(start.x - 3, shot.transform.position.x, 3);
        Assert.Equal(start.y, shot.transform.position.y, 3);
        var facing = shot.transform.right;
        Step(1);
        Assert.NotEqual(facing, shot.transform.right);
        // The camera sees 5·16/9 ≈ 8.89 units to each side, so OnBecameInvisible reaches the shot
        // once it passes that distance.
        Step(100);
        Assert.True(shot == null);
    }

    [Fact]
    public void ProjectileHitsTheEnemyForTenTimesItsSpeed()
    {
        Step(1, KeyCode.Z);
        Step(150);
        // 30 damage is 10 times the Alter shot's speed of 3, leaving 70 of 100.
        Assert.Equal(70, enemy.GetComponent<Enemy>().hp);
        Assert.Null(GameObject.Find("Alter(Clone)"));
        Assert.Contains("敵に30ダメージ！残りHP：70", output.ToString());
    }

    [Fact]
    public void EnemyDiesWhereItStood()
    {
        Charge(6);
        Step(1, KeyCode.Z);
        Step(40);
        // After Destroy the enemy compares equal to null, yet its transform stays readable for the
        // next check.
        Assert.True(enemy == null);
        Assert.Equal(enemy.transform.position, GameObject.Find("DeathEffect(Clone)").transform.position);
        // Six presses give 5.4 and a charged shot of speed 11.8; 10 times that is 118, and 100 -
        // 118 is -18.
        Assert.Contains("敵に118ダメージ！残りHP：-18", output.ToString());
    }

    [Fact]
    public void BombNeedsEightColaAndExplodesAfterTwoSeconds()
    {
        // Eight presses give 7.2, which is below the 8 needed, so no bomb appears; one more press
        // makes 8.1.
        Charge(8);
        Step(1, KeyCode.X);
        Assert.Null(GameObject.Find("Bomb(Clone)"));
        Charge(1);
        Step(1, KeyCode.X);
        var bomb = GameObject.Find("Bomb(Clone)");
        Assert.Equal(0, Level.Cola(move));
        // An impulse of 27.8 on mass 5, aimed at 45°, gives 27.8 / 5 / √2 on each axis.
        Assert.Equal(27.8f / 5 / MathF.Sqrt(2), bomb.GetComponent<Rigidbody2D>().velocity.y, 3);
        Assert.Equal(bomb.GetComponent<Rigidbody2D>().velocity.x, bomb.GetComponent<Rigidbody2D>().velocity.y, 3);
        Engine.Send(bomb, "OnDrawGizmosSelected");
        Step(100);
        Assert.NotNull(GameObject.Find("Bomb(Clone)"));
        Step(1);
        Assert.Null(GameObject.Find("Bomb(Clone)"));
        Assert.Equal(50, enemy.GetComponent<Enemy>().hp);
        Assert.True(enemy.GetComponent<Rigidbody2D>().velocity.x < -enemy.GetComponent<EnemyPatrol>().speed);
        Assert.Contains("Color { r = 1, g = 0, b = 0, a = 1 } at (0.00, 0.50, 0.00) radius 3", output.ToString());
    }

    [Fact]
    public void PatrolTurnsBackAtItsDistance()
    {
        Step(76);
        Assert.Equal(8, enemy.transform.position.x, 1);
        Step(150);
        // From its start at x 5 the enemy goes to 8, then back past 5 to 2, three units to each
        // side.
        Assert.Equal(2, enemy.transform.position.x, 1);
    }

    [Fact]
    public void PlayerHitCostsALifeWithoutSecondHitWhileInvincibleThenGameOver()
    {
        Step(60, KeyCode.RightArrow);
        Step(115);
        Assert.Equal(2, player.GetComponent<PlayerCollision>().life);
        Step(1, KeyCode.Space);
        Step(110);
        Assert.Equal(2, player.GetComponent<PlayerCollision>().life);
        player.GetComponent<PlayerCollision>().life = 1;
        Step(400);
        Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
        Assert.True(player == null);
    }

    [Fact]
    public void LifeIconWarnsBelowThreshold()
    {
        Step(1);
        var image = GameObject.Find("Life").GetComponent<Image>();
        Assert.Equal("default", image.sprite.name);
        player.GetComponent<PlayerCollision>().life = 2;
        Step(1);
        Assert.Equal("warning", image.sprite.name);
    }

    [Fact]
    public void CameraFollowsInStepsOfEight()
    {
        var camera = GameObject.Find("Main Camera").transform;
        Charge(16);
        Step(1, KeyCode.Space, KeyCode.RightArrow);
        for (int i = 0; i < 60; i++)
        {
            Step(1, KeyCode.RightArrow);
            Assert.Equal(player.transform.position.x, camera.position.x);
            // (int) truncates y and the integer division rounds down, so the camera sits 4 above
            // the 8-unit band the player is in: y 17 gives 16 + 4 = 20.
            Assert.Equal(MathF.Floor((int)player.transform.position.y / 8) * 8 + 4, camera.position.y);
        }
        Assert.Equal(20, camera.position.y);
    }

    [Fact]
    public void StockPickup()
    {
        // Kabu.kabusiki is static and Level.Load does not reset it, so the pickup is measured
        // against its value before the walk.
        int before = Kabu.kabusiki;
        Step(60, KeyCode.LeftArrow);
        Assert.Equal(before + 10, Kabu.kabusiki);
        Assert.Null(GameObject.Find("Kabu"));
        Assert.Contains("現在の株:" + Kabu.kabusiki, output.ToString());
    }
}
