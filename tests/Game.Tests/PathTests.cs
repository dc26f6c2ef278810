/*
 * Runs a DolphinAIPath walker toward a target with an AstarPath present. It checks the walker's
 * progress, its arrival within endReachedDistance, and that DoOnTargetReached fires once and is
 * then cleared.
 */
using UnityEngine;
using Xunit;

public class PathTests : FrameTest
{
    [Fact]
    public void DolphinAIPathWalksToItsTargetAndRunsItsCallbackOnce()
    {
        new GameObject("A*").AddComponent<AstarPath>();
        var target = new GameObject("Endpoint").transform;
        target.position = new Vector3(6, 0, -4);
        var walker = new GameObject("AStarWalker").AddComponent<DolphinAIPath>();
        walker.speed = 4;
        walker.endReachedDistance = 0.3f;
        int reached = 0;
        walker.DoOnTargetReached = () => reached++;
        walker.target = target;

        RunFor(0.5f);
        float halfway = Vector3.Distance(walker.transform.position, target.position);
        // The walker starts at the origin and the target is about 7.2 away (the square root of 36
        // + 16). At speed 4 for 0.5 s it covers about 2, leaving roughly 5.2, which lies inside
        // 4.5–6.5.
        Assert.InRange(halfway, 4.5f, 6.5f);
        Assert.Equal(0, reached);

        RunFor(3f);
        Assert.True(Vector3.Distance(walker.transform.position, target.position) <= 0.3f);
        Assert.Equal(1, reached);
        Assert.Null(walker.DoOnTargetReached);
        RunFor(1f);
        Assert.Equal(1, reached);
    }
}
