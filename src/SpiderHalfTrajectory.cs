/*
 * Steps a point along a ballistic arc frame by frame as an IEnumerator<Vector3>: callers advance
 * it with MoveNext and read Current. SetTrace or SetProjTrace must be called first. Each derives
 * the flight time from a fall distance under Gravity, sets constant x and z velocities and a
 * starting y velocity, and resets the position to StartPosition. MoveNext integrates using
 * Time.deltaTime scaled by TimeScale and snaps to EndPosition once TotalTime has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpiderHalfTrajectory : IEnumerator<Vector3>
{
    public bool DoesShowLog { get; set; }

    public Vector3 StartPosition { get; private set; }

    public Vector3 EndPosition { get; private set; }

    public float TrajectoryAngle { get; private set; }

    public float TotalTime { get; private set; }

    public float CurrentTime { get; private set; }
    /// <summary>
    /// 0.3 s into a 1.2 s arc gives 0.25, and past the end it stays at 1.
    /// </summary>
    public float NormalizedTime { get { return Mathf.Clamp01(CurrentTime / TotalTime); } }

    Vector3 gravity ;
    public Vector3 Gravity { get { return gravity; } set { gravity = value; } }

    float timeScale = 1;
    public float TimeScale { get { return timeScale; } set { timeScale = value; } }

    Vector3 xAxis;
    Vector3 zAxis;
    Vector3 yAxis;
    Vector3 stepPosition;
    public Vector3 Current { get { return stepPosition; } }

    Vector3 projEndPosition;
    Vector3 xVel;
    Vector3 yVel;
    Vector3 yVelAcc;
    Vector3 zVel;

    public SpiderHalfTrajectory()
    {
        DoesShowLog = true;
        // Starts from the project gravity; set Gravity before calling SetTrace or SetProjTrace,
        // since both read it.
        gravity = Physics.gravity;
    }

    public void SetProjTrace(Vector3 startPosition, Vector3 projEndPosition, float trajectoryAngle, Vector3 trajectoryXAxis, Vector3 trajectoryYAxis)
    {
        this.StartPosition = startPosition;
        this.projEndPosition = projEndPosition;
        this.TrajectoryAngle = trajectoryAngle;
        this.xAxis = trajectoryXAxis;
        this.yAxis = trajectoryYAxis;
        // z is perpendicular to the given x and y axes, completing the trajectory frame.
        this.zAxis = Vector3.Cross(xAxis, yAxis);

        InitializeVariablesWithProj();
    }
    public void SetTrace(Vector3 startPosition, Vector3 endPosition,Vector3 trajectoryXAxis,Vector3 trajectoryYAxis)
    {
        this.StartPosition = startPosition;
        this.EndPosition = endPosition;
        this.xAxis = trajectoryXAxis;
        this.yAxis = trajectoryYAxis;
        this.zAxis = Vector3.Cross(xAxis, yAxis);

        InitializeVariables();
    }

    void InitializeVariablesWithProj()
    {
        var dir = this.projEndPosition - this.StartPosition;
        // Only the z component is removed, so the fall distance is the full length of the move in
        // the x-y plane.
        var projMoveVector = Vector3.ProjectOnPlane(dir, zAxis);
        float yDisMagn = projMoveVector.magnitude;

        yVelAcc = this.gravity;
        // Fall time from rest, t = sqrt(2d/g): d = 4.9 with gravity y = -9.81 gives about 1 s.
        TotalTime = Mathf.Sqrt(2 * yDisMagn / -yVelAcc.y);
        // set current y velocity
        if (Vector3.Dot(yAxis, yVelAcc) > 0)
        {
            this.yVel = Vector3.zero;
        }
        else
        {
            yVel = -yVelAcc * TotalTime;
        }
        // Forward travel is the fall distance times tan of the angle in degrees: at 45° a 4.9 fall
        // gives 4.9 forward.
        var projLength = yDisMagn * Mathf.Tan(TrajectoryAngle * Mathf.Deg2Rad);
        this.xVel = xAxis * (projLength / TotalTime);
        this.zVel = Vector3.zero;

        // 根据投影长度 及 前方向 求出 所得坐标
        this.EndPosition = projEndPosition + xAxis * projLength;

        if (DoesShowLog)
        {
            Debug.Log("Timeout :  " + TotalTime + " xVel : " + xVel + "   yVel : " + yVel);
            Debug.Log("yDistMagn : " + yDisMagn + "  xDistMagn : " + projLength);
            Debug.Log("EndPosition : " + EndPosition.ToString("f4"));
        }
        this.stepPosition = this.StartPosition;

        this.CurrentTime = 0;
    }
    void InitializeVariables()
    {
        var dir = this.EndPosition - this.StartPosition;
        // Unlike SetProjTrace, only the part of the move along yAxis sets the time; the x and z
        // parts are spread evenly across it.
        var projMoveVector = Vector3.Project(dir, yAxis);
        float yDisMagn = projMoveVector.magnitude;  // y轴上的距离
        
        this.yVelAcc = this.gravity;
        // Abs keeps the time real whichever way gravity's y points.
        TotalTime = Mathf.Sqrt(2 * yDisMagn / Mathf.Abs(yVelAcc.y));

        if (Vector3.Dot(yAxis,yVelAcc) > 0)
        {
            this.yVel = Vector3.zero;
        }
        else
        {
            yVel = -yVelAcc * TotalTime;
        }

        var xShift = Vector3.Project(dir, xAxis);
        // A 3 m x shift over 1 s gives a constant 3 m/s along x.
        this.xVel = xShift / TotalTime;

        var zShift = Vector3.Project(dir, zAxis);
        this.zVel = zShift / TotalTime;

        if (DoesShowLog)
        {
            Debug.Log("Timeout :  " + TotalTime + " xVel : " + xVel + "   yVel : " + yVel + "   zVel : " + zVel);
            Debug.Log("xShift : " + xShift + "  yDistMagn : " + yDisMagn + "  zShift : " + zShift);
            Debug.Log("EndPosition : " + EndPosition.ToString("f4"));
        }
       
        this.stepPosition = this.StartPosition;

        this.CurrentTime = 0;
    }

    public bool MoveNext()
    {
        // TimeScale 0.5 plays the arc at half speed.
        this.CurrentTime += Time.deltaTime * this.TimeScale;
        // The step that passes TotalTime does not integrate; it jumps straight to EndPosition and
        // returns false.
        var isMoving = CurrentTime <= TotalTime;

        if (!isMoving)
        {
            stepPosition = EndPosition;
        }
        else
        {
            // Velocity is updated before position, so frames follow the arc only approximately
            // until the final step sets EndPosition.
            yVel += yVelAcc * Time.deltaTime * TimeScale;
            this.stepPosition +=  (xVel + yVel + zVel) * Time.deltaTime * TimeScale;
        }

        return isMoving;
    }

    public void Reset()
    {
        CurrentTime = 0;
        stepPosition = this.StartPosition;
        // Rebuilds the starting y velocity as the initialisers do; the x and z velocities are
        // kept.
        yVel = Vector3.Dot(yAxis, yVelAcc) > 0 ? Vector3.zero : -yVelAcc * TotalTime;
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// The non-generic Current returns the same position boxed.
    /// </summary>
    object IEnumerator.Current
    {
        get
        {
            return stepPosition;
        }
    }
}
