/*
 * Scales the object toward a target by linear interpolation. AlterPlayerScale takes one step
 * toward initMagnitude plus scaleValue on every axis, using deltaTime over scalingDuration as the
 * fraction. Once startScale is set, Update keeps stepping toward 10 on every axis with that last
 * fraction.
 */
using Newtonsoft.Json;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class Result : MonoBehaviour
{
    private float scaleStep = 0;
    private bool startScale = false;
    public void ApplyScale()
    {
    }

    void Update()
    {
        if (startScale)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(10, 10, 10), scaleStep);
        }
    }

    public void AlterPlayerScale(float scaleValue, float initMagnitude, float scalingDuration)
    {
        // calculate the end scale
        Vector3 endScale = new Vector3(initMagnitude + scaleValue, initMagnitude + scaleValue, initMagnitude + scaleValue);


        // scaling overtime
        scaleStep = Time.deltaTime / scalingDuration;
        transform.localScale = Vector3.Lerp(transform.localScale, endScale, scaleStep);
    }
}
