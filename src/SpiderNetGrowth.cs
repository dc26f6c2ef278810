/*
 * Grows an object along its local z toward EndPoint. PlayFromStart takes the current scale with z
 * zeroed as the start. Each Update then aims the object at EndPoint and lerps z toward distance /
 * ScaleFactor over During seconds. Stop halts it and can snap to the last computed end scale.
 */
using UnityEngine;

public class SpiderNetGrowth : MonoBehaviour
{
    public GameObject EndPoint { get; set; }
    bool isPlaying;
    float currentTime;

    Vector3 startValue;
    Vector3 endValue;
    public float ScaleFactor { get; set; }
    public float During { get; set; }

    public void PlayFromStart()
    {
        this.isPlaying = true;
        this.currentTime = 0;
        this.startValue = this.transform.localScale;
        startValue.z = 0;
        // Only x and y of endValue are used from here; Update overwrites z every frame.
        this.endValue = this.transform.localScale;
    }
    public void Stop(bool useEndValue)
    {
        this.isPlaying = false;
        if (useEndValue)
        {
            this.transform.localScale = endValue;
        }
    }

    void Update()
    {
        if (!isPlaying) return;
        this.currentTime += Time.deltaTime;
        this.transform.LookAt(EndPoint.transform, Vector3.up);

        var distance = Vector3.Distance(transform.position, EndPoint.transform.position);
        // A distance of 6 with ScaleFactor 2 gives z = 3; it is recomputed every frame, so it
        // tracks a moving EndPoint.
        this.endValue.z = distance / ScaleFactor;
        this.transform.localScale = Vector3.Lerp(startValue, endValue, Mathf.Clamp01( currentTime / During));
    }
}
