/*
 * Tests load the Main scene, place the hero by setting its transform position, advance frames
 * through the Game helper, and then inspect the children of GroundObjects and ItemObjects, UI
 * components and the Player's state. Each test begins with Game.Load("Main"), so no state carries
 * over between them. The course tests check how many ground pieces and items are made as the hero
 * moves ahead, and when items out of view are removed. The stage test moves the hero past 400 and
 * checks ground sprites, ground items, background, music and fade. The boost and power tests make
 * the hero meet spawned items.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CourseTests
{
    /// <summary>
    /// Ground items are named GroundObj1-2 and so on, so any other child of GroundObjects is
    /// counted as a ground block.
    /// </summary>
    static bool IsBlock(Transform t) => !t.name.StartsWith("GroundObj");

    [Fact]
    public void GroundAndItemsAppearAheadWithinTheirCapsAndLeaveSevenSecondsOutOfView()
    {
        Game.Load("Main");
        var blocks = Game.Children("GroundObjects").Where(IsBlock).ToArray();
        Assert.Equal(4, blocks.Length);
        Assert.All(blocks, t => Assert.True(t.position.x > 3));
        Assert.Contains(Game.Children("ItemObjects"), t => t.name == "Obj5(Clone)");

        Game.Freeze(0);
        // The hero moves 4.1 units per frame for 44 frames and ends at x = 180.4, and the counts
        // below are checked at that point.
        for (int i = 1; i <= 44; i++)
        {
            Game.Hero.transform.position = new Vector3(4.1f * i, 20, 0);
            Game.Frames(1);
        }
        Assert.InRange(Game.Children("GroundObjects").Length, 30, 31);
        Assert.InRange(Game.Children("ItemObjects").Count(t => t.name.StartsWith("Obj")), 20, 26);

        var item = Game.Spawn("Items/Obj5", 185, 3);
        Game.Frames(1);
        Game.Hero.transform.position = new Vector3(300, 20, 0);
        Game.Frames(1);
        // After 416 frames beyond the hero's jump to 300, the item at 185 still exists, and after
        // 426 frames it is gone, so its removal falls between those two frames.
        Game.Frames(415);
        Assert.True(item != null);
        Game.Frames(10);
        Assert.True(item == null);
    }

    [Fact]
    public void ScoreIsRoundedBoostItemsComeAtSeventyOneHundredTwentyAndTwoHundredTwentyAndTheLookChanges()
    {
        Game.Load("Main");
        Game.Clear();
        Game.Freeze(12.37f);
        Game.Frames(1);
        // Freeze(12.37f) is expected to show as "12.4m", which is one decimal rounded up from .37.
        Assert.Equal("12.4m", Game.Find<Text>("Score").text);
        Assert.False(Game.Hero.transform.GetChild(1).gameObject.activeSelf);
        Assert.True(Game.Hero.transform.GetChild(2).gameObject.activeSelf);

        foreach (var x in new[] { 49f, 51f, 101f, 201f })
        {
            Game.Hero.transform.position = new Vector3(x, 20, 0);
            Game.Frames(1);
        }
        var boosts = Game.Children("ItemObjects").Where(t => t.name == "boostItem(Clone)");
        // This needs exactly three boost items, compared by x in child order, after the hero
        // visits 49, 51, 101 and 201.
        Assert.Equal(new[] { 70f, 120f, 220f }, boosts.Select(t => t.position.x));
    }

    [Fact]
    public void AtFourHundredMetresBackgroundMusicAndStageMoveOnAndGroundOutOfViewTurnsIntoTheNewStages()
    {
        Game.Load("Main");
        Game.Freeze(2);
        Game.Frames(1);
        var blocks = Game.Children("GroundObjects").Where(IsBlock).ToArray();
        // A block counts as unseen when its left edge, x minus half the collider width, lies
        // beyond 9.5, for example a block at 12 with width 4, whose edge is at 10.
        var unseen = blocks.Where(t => t.position.x - t.GetComponent<BoxCollider2D>().size.x / 2 > 9.5f).Select(t => t.position).ToArray();
        Assert.NotEmpty(unseen);
        Game.Hero.transform.position = new Vector3(399, 20, 0);
        var inView = Game.Spawn("Stage1/Ground1", 400, -12);
        inView.transform.SetParent(GameObject.Find("GroundObjects").transform);
        Game.Spawn("Items/GroundObj1-2", 30, -11).transform.SetParent(GameObject.Find("GroundObjects").transform);
        var items = Game.Children("GroundObjects").Where(t => !IsBlock(t) && t.position.x > 10).Select(t => (t.name, t.position)).ToArray();
        Game.Frames(1);
        Game.Hero.transform.position = new Vector3(399.96f, 20, 0);
        Game.Frames(1);
        Assert.Equal(2, SysControll.GetInstance().StageNum);
        bool Turned(Vector3 p) => Game.Children("GroundObjects").Any(t => t.position.Equals(p) && t.GetComponent<SpriteRenderer>().sprite.name.StartsWith("Stage2/"));
        // Blocks out of view must turn into Stage2 blocks at exactly the same position in the
        // first frame, and all blocks by the next frame.
        Assert.All(unseen, p => Assert.True(Turned(p)));
        Game.Frames(1);
        Assert.All(blocks.Select(t => t.position), p => Assert.True(Turned(p)));
        Assert.True(inView != null);
        Assert.Equal("Stage1/Ground1", inView.GetComponent<SpriteRenderer>().sprite.name);
        Assert.DoesNotContain(Game.Children("GroundObjects"), t => t.name.StartsWith("GroundObj1-") && t.position.x > 10);
        // Substring(10) of "GroundObj1-2(Clone)" gives "-2(Clone)", so the replacement must be
        // named "GroundObj2-2(Clone)" and sit within 1e-4 of the old position.
        Assert.All(items, i => Assert.Contains(Game.Children("GroundObjects"), t => t.name == "GroundObj2" + i.name.Substring(10) && (t.position - i.position).magnitude < 1e-4f));

        Game.Frames(110);
        Assert.Same(Resources.Load("Images/BackGround2"), Game.Find<Image>("StageBackGround").sprite.texture);
        Assert.Equal("Stage2", BGMManager.GetInstance().MainAudioSource.clip.name);
        Assert.True(Game.Find<Image>("Fade").color.a > 0.8f);
        Game.Frames(110);
        Assert.True(Game.Find<Image>("Fade").color.a < 0.01f);
    }

    [Fact]
    public void AGroundItemTurnsIntoTheCurrentStagesWithItsBottomKept()
    {
        Game.Load("Main");
        SysControll.GetInstance().StageNum = 3;
        SysControll.GetInstance().ChangeGroundItem("GroundObj1-2", new Vector3(50, -1, 0), Quaternion.identity, 0.25f);
        var made = Game.Children("GroundObjects").Last();
        Assert.Equal("GroundObj3-2(Clone)", made.name);
        // Stage 3 turns GroundObj1-2 into GroundObj3-2, and y moves from -1 to -0.75, which is -1
        // plus the 0.25 passed in.
        Assert.Equal(new Vector3(50, -0.75f, 0), made.position);
    }

    [Fact]
    public void BoostAddsSpeedPowerLastsTenSecondsAndAGameOverItemEndsTheRunOnlyWithoutIt()
    {
        Game.Load("Main");
        Game.Clear();
        Game.Freeze(0);
        var boost = Game.Spawn("Items/boostItem", 0, 0);
        Game.Frames(2);
        Assert.Equal(2.1f, Game.Hero.GetComponent<Player>().speed, 3);
        Assert.True(boost == null);

        var power = Game.Spawn("Items/Obj5", 0, 0);
        Game.Frames(2);
        Assert.True(power == null);
        Assert.True(Game.Hero.GetComponent<Player>().PowerMode);
        Assert.True(Game.Hero.GetComponent<ParticleSystem>().isPlaying);
        // The game-over item is placed at the hero's x while power mode is on, so no game-over
        // canvas may appear.
        Game.Spawn("Items/GroundObj1-1", Game.Hero.transform.position.x, 0);
        Game.Frames(2);
        Assert.Null(GameObject.Find("GameOverButtonsCanvas"));

        // 600 more frames go by, and then power mode and its particles must have ended.
        Game.Frames(600);
        Assert.False(Game.Hero.GetComponent<Player>().PowerMode);
        Assert.False(Game.Hero.GetComponent<ParticleSystem>().isPlaying);
        Game.Spawn("Items/Obj7", Game.Hero.transform.position.x, 0);
        Game.Frames(2);
        Assert.NotNull(GameObject.Find("GameOverButtonsCanvas"));
    }
}
