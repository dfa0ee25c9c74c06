using UnityEngine;

/// <summary>
/// 屏幕震动: enabling it shakes the camera it is on for shakeTime seconds; then the camera is put
/// back and it disables itself.
/// </summary>
public class ShakeCamera : MonoBehaviour
{
    public float shakeTime = 0.3f;
    public float shakeRange = 0.3f;
    private Vector3 originPos;
    private float time;

    private void OnEnable()
    {
        originPos = transform.localPosition;
        time = shakeTime;
    }

    private void Update()
    {
        time -= Time.deltaTime;
        if (time > 0)
        {
            transform.localPosition = originPos + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * shakeRange;
        }
        else
        {
            transform.localPosition = originPos;
            enabled = false;
        }
    }
}
