/*
 * Moves the object each frame around an ellipse in local space. The radii are width and height and
 * the angular speed is speedBall, all set in the inspector or through SetballParameters.
 */
using UnityEngine;

public class BallR : MonoBehaviour
{
    float counter;
    public float speedBall = 5.0f;
    public float width = 200;
    public float height = 200;

    public void SetballParameters(float w, float h, float s)
    {
        this.width = w;
        this.height = h;
        this.speedBall = s;
    }
    void Update()
    {
        counter += Time.deltaTime * speedBall;
        float x = Mathf.Cos(counter) * width;
        float y = Mathf.Sin(counter) * height;
        float z = 0;

        transform.localPosition = new Vector3(x, y, z);
    }
}
