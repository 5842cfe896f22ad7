// Replacement of the tween library's LTBezierPath: cubic curves from points in sets of four
// (start, end control, start control, end), walked by arc length.
using UnityEngine;

public class LTBezierPath
{
    const int Samples = 20;

    public Vector3[] pts;
    public float length;

    // Each segment: its four points (start, first control, second control, end) and the arc length
    // reached at each sample.
    Vector3[][] segments;
    float[][] sampleLengths;
    float[] segmentLengths;

    public LTBezierPath()
    {
    }

    public LTBezierPath(Vector3[] pts)
    {
        setPoints(pts);
    }

    public void setPoints(Vector3[] pts)
    {
        this.pts = pts ?? new Vector3[0];
        int n = this.pts.Length;
        if (n < 4 || n % 4 != 0)
        {
            Debug.LogWarning("LeanTween - a vector path takes points in sets of four (start, end control, start control, end); " + n + " given, the rest run straight.");
        }

        System.Collections.Generic.List<Vector3[]> list = new System.Collections.Generic.List<Vector3[]>();
        int i = 0;
        for (; i + 3 < n; i += 4)
        {
            list.Add(new Vector3[] { this.pts[i], this.pts[i + 2], this.pts[i + 1], this.pts[i + 3] });
        }
        // Points left over after the last full set run as straight lines from the last end point.
        Vector3 last = list.Count > 0 ? list[list.Count - 1][3] : (n > 0 ? this.pts[0] : Vector3.zero);
        if (list.Count == 0 && n > 0)
        {
            i = 1;
        }
        for (; i < n; i++)
        {
            Vector3 p = this.pts[i];
            list.Add(new Vector3[] { last, last, p, p });
            last = p;
        }
        if (list.Count == 0)
        {
            list.Add(new Vector3[] { last, last, last, last });
        }

        segments = list.ToArray();
        sampleLengths = new float[segments.Length][];
        segmentLengths = new float[segments.Length];
        length = 0f;
        for (int s = 0; s < segments.Length; s++)
        {
            float[] lens = new float[Samples + 1];
            Vector3 prev = Bezier(segments[s], 0f);
            for (int k = 1; k <= Samples; k++)
            {
                Vector3 p = Bezier(segments[s], (float)k / Samples);
                lens[k] = lens[k - 1] + Vector3.Distance(prev, p);
                prev = p;
            }
            sampleLengths[s] = lens;
            segmentLengths[s] = lens[Samples];
            length += lens[Samples];
        }
    }

    static Vector3 Bezier(Vector3[] s, float t)
    {
        float u = 1f - t;
        return u * u * u * s[0] + 3f * u * u * t * s[1] + 3f * u * t * t * s[2] + t * t * t * s[3];
    }

    // The point at that fraction of the whole path's length.
    public Vector3 point(float ratio)
    {
        if (segments == null || segments.Length == 0)
        {
            return Vector3.zero;
        }
        ratio = Mathf.Clamp01(ratio);
        if (length <= 0f)
        {
            int index = Mathf.Min(segments.Length - 1, (int)(ratio * segments.Length));
            return segments[index][3];
        }
        float target = ratio * length;
        int s = 0;
        while (s < segments.Length - 1 && target > segmentLengths[s])
        {
            target -= segmentLengths[s];
            s++;
        }
        float[] lens = sampleLengths[s];
        if (segmentLengths[s] <= 0f)
        {
            return segments[s][3];
        }
        target = Mathf.Min(target, segmentLengths[s]);
        int k = 1;
        while (k < Samples && lens[k] < target)
        {
            k++;
        }
        float span = lens[k] - lens[k - 1];
        float f = span > 0f ? (target - lens[k - 1]) / span : 0f;
        float t = (k - 1 + f) / Samples;
        return Bezier(segments[s], t);
    }

    public void place(Transform transform, float ratio)
    {
        // Only the position is set in this stub, while LeanTween's place also turns the transform
        // to look at a point a little further along the path.
        transform.position = point(ratio);
    }

    public void placeLocal(Transform transform, float ratio)
    {
        // As with place, no rotation is applied here, while LeanTween's placeLocal also turns the
        // transform to face along the path.
        transform.localPosition = point(ratio);
    }
}
