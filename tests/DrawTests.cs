/*
 * Drives the main scene through the Game helpers, pressing, moving and releasing the mouse one
 * frame at a time, and checks what the drawing system does with it. It checks how a drag becomes a
 * strip mesh and then a physics body, how the gauge drains and refills, that pressing on an object
 * halts drawing, that the "fire" command removes only the newest drawn line, and how the object
 * pool hands out, grows and takes back lines.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DrawTests
{
    /// <summary>
    /// Reads the PolygonCollider2D's non-public instance field "path" by reflection, so the
    /// collider outline can be compared with the mesh vertices.
    /// </summary>
    static Vector2[] Path(GameObject line) =>
        (Vector2[])typeof(PolygonCollider2D).GetField("path", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(line.GetComponent<PolygonCollider2D>());

    [Fact]
    public void DraggingDrawsAStripTenUnitsRightOfTheFingerAndReleaseMakesItABody()
    {
        Game.Load("Main");
        Game.Freeze(-1);
        // The twenty settling frames and StopSE come before drawing, so the later Playing checks
        // only see sounds that drawing starts.
        Game.Frames(20);
        SEManager.GetInstance().StopSE();
        var line = Game.Lines.Single().gameObject;
        Game.Mouse(-8.5f, 1, true);
        Game.Frames(1);
        // Taken after the press frame, this is the world point the first vertex is measured from:
        // pressing at x -8.5 puts v[0].x near 1.5.
        var finger = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Game.Mouse(-8, 1, true);
        Game.Frames(1);
        Game.Mouse(-7.5f, 1, true);
        Game.Frames(1);
        Assert.True(Game.Playing(1) || Game.Playing(2) || Game.Playing(3));
        var v = line.GetComponent<MeshFilter>().sharedMesh.vertices;
        // The press and two moves give three points with two vertices each. Even indices sit 0.1
        // above odd ones, and each move of 0.5 shifts the next pair by 0.5.
        Assert.Equal(6, v.Length);
        Assert.Equal(finger.x + 10, v[0].x, 3);
        Assert.Equal(v[2].x + 0.5f, v[4].x, 2);
        Assert.Equal(0.1f, v[4].y - v[5].y, 3);

        Game.Mouse(-7.5f, 1, false);
        Game.Frames(1);
        Assert.Null(line.GetComponent<Line>());
        Assert.NotNull(line.GetComponent<Rigidbody2D>());
        // The outline runs along the upper vertices forward and back along the lower ones, closing
        // the strip.
        Assert.Equal(new Vector2[] { v[0], v[2], v[4], v[5], v[3], v[1] }, Path(line));
        Assert.True(line.GetComponent<Destroy>().HasCollider);
        Assert.False(Game.Playing(1) || Game.Playing(2) || Game.Playing(3));
        // Release leaves the drawn line as a body and adds a new line that still carries Line,
        // ready for the next stroke.
        Assert.Equal(2, Game.Lines.Length);
        Assert.NotNull(Game.Lines[1].GetComponent<Line>());

        Game.Frames(60);
        // After sixty frames the body has come to rest with its lower edge at world y -0.5.
        Assert.Equal(0, line.GetComponent<Rigidbody2D>().velocity.y);
        Assert.Equal(-0.5f, line.transform.position.y + v[5].y, 2);
    }

    [Fact]
    public void GaugeDrainsEightADrawingFrameRefillsFourAnIdleOneAndEndsTheLineWhenEmpty()
    {
        Game.Load("Main");
        Game.Freeze(-1);
        var gauge = Game.Find<Image>("Gauge");
        // Press plus nine moves is ten held frames. At 0.02 each, that leaves 0.8.
        Game.Draw(-8.5f, -7.5f, 1, 9);
        Assert.Equal(0.8f, gauge.fillAmount, 3);
        Game.Frames(10);
        // 0.89 is 0.8 plus nine idle steps of 0.01.
        Assert.Equal(0.89f, gauge.fillAmount, 3);
        Game.Frames(100);
        Assert.Equal(1, gauge.fillAmount);

        var line = Game.Lines.Last().gameObject;
        Game.Mouse(-8.5f, 1, true);
        // Fifty held frames at 0.02 empty the gauge, so the line still draws after 49 and is ended
        // after the 50th.
        Game.Frames(49);
        Assert.NotNull(line.GetComponent<Line>());
        Game.Frames(1);
        Assert.Null(line.GetComponent<Line>());
        Assert.NotNull(line.GetComponent<PolygonCollider2D>());
        Game.Frames(1);
        Assert.Equal(0, gauge.fillAmount);
    }

    [Fact]
    public void ThePenTouchingAnObjectStopsDrawingUntilLetGo()
    {
        Game.Load("Main");
        Game.Freeze(-1);
        var line = Game.Lines.Single().gameObject;
        // The test expects world point (-5, -1) to be on an object, so the press ends the fresh
        // line at once.
        Game.Mouse(-5, -1, true);
        Game.Frames(2);
        Assert.False(SysControll.GetInstance().LineCreate);
        Assert.NotNull(line.GetComponent<Rigidbody2D>());
        // Release alone turns LineCreate back on; the new point is not on an object.
        Game.Mouse(-5, 1, false);
        Game.Frames(1);
        Assert.True(SysControll.GetInstance().LineCreate);
    }

    [Fact]
    public void BombRemovesOnlyTheLatestLineAndLeavesAFreshOne()
    {
        Game.Load("Main");
        Game.Freeze(-1);
        var first = Game.Draw(-8.5f, -7.5f, 1, 3);
        var second = Game.Draw(-8.5f, -7.5f, 3, 3);
        var fresh = Game.Lines.Last();
        Game.Run("fire");
        Game.Frames(1);
        // Unity's overloaded == treats a destroyed object as null. Assert.Null on the raw
        // reference would not see the destruction.
        Assert.Null(second == null ? null : second);
        Assert.Equal(new[] { first.transform, fresh }, Game.Lines);
        Assert.NotNull(fresh.GetComponent<Line>());

        // With only the fresh line, one fresh line is left.
        Game.Load("Main");
        // No line is drawn here, so "fire" has only the fresh line to take.
        Game.Run("fire");
        Game.Frames(1);
        Assert.NotNull(Game.Lines.Single().GetComponent<Line>());
    }

    [Fact]
    public void PoolHandsOutInactiveCopiesGrowsAndTakesBackASeenLine()
    {
        Game.Load("Main");
        Game.Freeze(-1);
        var prefab = Engine.Prefab("Line");
        prefab.AddComponent<Line>();
        prefab.AddComponent<LineRecycle>();
        var pool = Game.Find<ObjectPool>("SystemObject");
        pool.InitPool(prefab, 2, GameObject.Find("LineObjects"));
        // Skip(1) passes over the scene's own line and keeps only the pool's copies, numbered from
        // 1.
        var pooled = Game.Lines.Skip(1).ToArray();
        Assert.Equal(new[] { "Line(Clone)1", "Line(Clone)2" }, pooled.Select(t => t.name));
        Assert.All(pooled, t => Assert.False(t.gameObject.activeSelf));
        Assert.Same(pooled[0].gameObject, pool.GetObject());
        Assert.Same(pooled[1].gameObject, pool.GetObject());
        // With both copies handed out, the pool makes a third, active one.
        var grown = pool.GetObject();
        Assert.Equal("Line(Clone)3", grown.name);
        Assert.True(grown.activeSelf);

        var recycle = pooled[0].GetComponent<LineRecycle>();
        // Only pooled[0] gets a mesh vertex before the frame. Recycle deactivates it, but
        // pooled[1], without one, stays active.
        pooled[0].GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(0, 2, 0) } };
        Game.Frames(1);
        recycle.Recycle();
        Assert.False(pooled[0].gameObject.activeSelf);
        pooled[1].GetComponent<LineRecycle>().Recycle();
        Assert.True(pooled[1].gameObject.activeSelf);
        Assert.Same(pooled[0].gameObject, pool.GetObject());

        // Seen, out of view for 7 s and taken back; handed out again and seen, it stays out.
        pooled[0].position = new Vector3(100, 0, 0);
        Game.Frames(1);
        pooled[0].position = Vector3.zero;
        Game.Frames(1);
        pooled[0].position = new Vector3(100, 0, 0);
        // 422 frames cover the 7 s out of view that the comment above gives.
        Game.Frames(422);
        Assert.False(pooled[0].gameObject.activeSelf);
        Assert.Same(pooled[0].gameObject, pool.GetObject());
        pooled[0].position = Vector3.zero;
        Game.Frames(2);
        Assert.True(pooled[0].gameObject.activeSelf);
    }
}
