/*
 * Each physics step draws one segment of a line effect from PlayerConst.LinePointArray[Index]. The
 * entry and both its end points must exist, and each point's first child must be active in the
 * hierarchy. If so, the LineRenderer spans the two points, its width shrinks with length, and a
 * particle emitter is centred, aimed and sized along it. Otherwise the line and emitter are zeroed
 * and this object deactivates itself.
 */
using UnityEngine;

public class LineRendererDraw : MonoBehaviour
{
    [SerializeField]
    private LineRenderer LineRenderer;
    [SerializeField]
    private GameObject LineParticalSwitch;
    [SerializeField]
    private ParticleSystem LineParticalSystem;
    [SerializeField]
    private int Index;
    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void FixedUpdate ()
    {
        Vector3 startPos = Vector3.zero;
        Vector3 endPos = Vector3.zero;

        // Pads the shared list with nulls to at least 29 entries, so an Index from 0 to 28 never
        // runs past its end.
        while (PlayerConst.LinePointArray.Count < 29)
        {
            PlayerConst.LinePointArray.Add(null);
        }
        if ((PlayerConst.LinePointArray[Index] != null) && (PlayerConst.LinePointArray[Index].LineStartPoint != null) && (PlayerConst.LinePointArray[Index].LineStartPoint.transform.GetChild(0).gameObject.activeInHierarchy) && (PlayerConst.LinePointArray[Index].LineEndPoint != null) && (PlayerConst.LinePointArray[Index].LineEndPoint.transform.GetChild(0).gameObject.activeInHierarchy))
        {
            startPos = PlayerConst.LinePointArray[Index].LineStartPoint.transform.position;
            endPos = PlayerConst.LinePointArray[Index].LineEndPoint.transform.position;
        }
        //clear
        else
        {
            LineRenderer.SetPosition(0, startPos);
            LineRenderer.SetPosition(1, endPos);
            //Reset particle
            var shape = LineParticalSystem.shape;
            shape.radius = 0;
            var emission = LineParticalSystem.emission;
            emission.rateOverTime = 0;

            // The rest of this call still runs, with both points at zero.
            gameObject.SetActive(false);
        }

        // Segments of 5.05 or longer collapse to zero length, which gives the widest line below.
        if (Vector3.Distance(startPos, endPos) >= 5.05f)
        {
            startPos = Vector3.zero;
            endPos = Vector3.zero;
        }

        // The width set below runs linearly from 0.04 at length 0 to 0.01 at 5.05, e.g. 0.025 at
        // 2.525.
        LineRenderer.SetPosition(0, startPos);
        LineRenderer.SetPosition(1, endPos);

        //计算起点和终点间的距离
        float dis = Vector3.Distance(startPos, endPos);
        //设置Line的宽度
        LineRenderer.widthMultiplier = (float)(0.01f+(1-dis/5.05f)*0.03f);

        //设置控制Partical的移动和位置偏移
        LineParticalSwitch.transform.position = Vector3.Lerp(startPos, endPos, 0.5f);
        Vector3 dirNor = endPos - startPos;
        Quaternion quaternion;
        // LookRotation needs a non-zero direction, so a zero-length segment gets the identity
        // rotation.
        if (dirNor != Vector3.zero)
        {
            quaternion = Quaternion.LookRotation(dirNor);
            LineParticalSwitch.transform.rotation = quaternion;
        }
        else
        {
            LineParticalSwitch.transform.rotation = Quaternion.identity;
        }
        //动态设置Partical系统的散布半径
        var circleShape = LineParticalSystem.shape;
        // The emitter radius is half the segment and the rate four times that: a 4-unit segment
        // gives radius 2 and 8 particles per second.
        float shapeR = Vector3.Distance(startPos, endPos)/2;
        circleShape.radius = shapeR;

        var raterOverTime = LineParticalSystem.emission;
        raterOverTime.rateOverTime = shapeR * 4;
    }
}
