/*
 * Checks movement on the main scene: the hero running and jumping onto a higher block, and a
 * blocked hero being counted down to the end of the run. It also runs a separate runner carrying
 * Player2 on a course built in the test, and an enemy that moves left. Game.Clear removes the
 * generated course wherever a test lays its own blocks.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests
{
    [Fact]
    public void HeroRunsRightAtItsSpeedOnTheGround()
    {
        Game.Load("Main");
        Game.Frames(60);
        var hero = Game.Hero.transform.position;
        // Sixty frames from load take the hero to about x 2, standing on the ground with IsGround
        // set.
        Assert.InRange(hero.x, 1.9f, 2.05f);
        Assert.Equal(0, hero.y, 3);
        Assert.True(Game.Find<Animator>("Player").GetBool("IsGround"));
    }

    [Fact]
    public void HeroJumpsOntoAHigherBlockAndTheStopIsCleared()
    {
        Game.Load("Main");
        Game.Clear();
        // A block whose top is one unit above the ground; the hero should land on it near y 1 and
        // not set PlayerStop.
        Game.Spawn("Stage1/Ground1", 2.5f, -11.5f);
        Game.Frames(90);
        Assert.InRange(Game.Hero.transform.position.y, 0.99f, 1.01f);
        Assert.InRange(Game.Hero.transform.position.x, 2.5f, 3.5f);
        Assert.False(StopPlayer.GetInstance().PlayerStop);
        Game.Frames(200);
        Assert.Null(GameObject.Find("CountDown"));
    }

    [Fact]
    public void BlockedForTwoSecondsCountsDownThreeTwoOneAndEndsTheRun()
    {
        Game.Load("Main");
        Game.Clear();
        // A block level with the hero stops it. The countdown starts between frames 115 and 125,
        // steps each sixty frames, and the game-over buttons appear after it ends.
        Game.Spawn("Stage1/Ground1", 2.5f, 0);
        Game.Frames(115);
        Assert.Null(GameObject.Find("CountDown"));
        Game.Frames(10);
        Assert.Equal("3", Game.Find<Text>("CountDown").text);
        Game.Frames(60);
        Assert.Equal("2", Game.Find<Text>("CountDown").text);
        Assert.Null(GameObject.Find("GameOverButtonsCanvas"));
        Game.Frames(130);
        Assert.NotNull(GameObject.Find("GameOverButtonsCanvas"));

        // A pause in the last count holds the end of the run until the game resumes.
        Game.Load("Main");
        Game.Clear();
        Game.Spawn("Stage1/Ground1", 2.5f, 0);
        Game.Frames(250);
        Assert.Equal("1", Game.Find<Text>("CountDown").text);
        Game.Run("click PauseButton");
        // Paused at "1", the run does not end however long it waits; resuming ends it one frame
        // later.
        Game.Frames(120);
        Assert.Null(GameObject.Find("GameOverButtonsCanvas"));
        Game.Run("click Resume");
        Game.Frames(1);
        Assert.NotNull(GameObject.Find("GameOverButtonsCanvas"));
    }

    [Fact]
    public void Player2RunsAtMaxSpeedFindsGroundAndABlockAheadAndJumpsByForce()
    {
        Game.Load("Main");
        // The hero is frozen at x 0, far from the test course at x 1000.
        Game.Freeze(0);
        Game.Spawn("Stage1/Ground3", 1000, -12.5f);
        var runner = new GameObject("Runner");
        runner.transform.position = new Vector3(998, 0, 0);
        runner.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 1);
        runner.AddComponent<Rigidbody2D>();
        runner.AddComponent<Animator>();
        var player2 = runner.AddComponent<Player2>();
        player2.maxRunningSpeed = 1.5f;
        player2.jumpSpeed = 600;
        Game.Frames(30);
        // An advance of about 0.75 in thirty frames at maxRunningSpeed 1.5, staying on the ground
        // at y 0.
        Assert.InRange(runner.transform.position.x, 998.7f, 998.8f);
        Assert.Equal(0, runner.transform.position.y, 2);
        Assert.False(StopPlayer.GetInstance().PlayerStop);

        // A raised block just ahead makes the runner jump above y 0.5 and set PlayerStop.
        Game.Spawn("Stage1/Ground1", 1001.1f, -12);
        Game.Frames(20);
        Assert.True(runner.transform.position.y > 0.5f);
        Assert.True(StopPlayer.GetInstance().PlayerStop);

        // With GameOver set, the runner's x holds still over thirty frames.
        player2.GameOver = true;
        Game.Frames(1);
        var x = runner.transform.position.x;
        Game.Frames(30);
        Assert.Equal(x, runner.transform.position.x, 3);
    }

    [Fact]
    public void EnemyMovesLeftByAFixedStepEachPhysicsStep()
    {
        Game.Load("Main");
        var enemy = Game.Spawn("Items/Obj7", 100, 2);
        Game.Frames(11);
        // Eleven frames move the enemy 0.3 to the left.
        Assert.Equal(100 - 0.3f, enemy.transform.position.x, 3);
    }
}
