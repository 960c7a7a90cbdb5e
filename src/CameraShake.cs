using UnityEngine;

/// <summary>
/// On the camera: while isShaking, tilts it by a random small angle each frame. Whoever stops the
/// shake levels the camera again.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public bool isShaking;
    /// <summary>
    /// Largest tilt in degrees, either way.
    /// </summary>
    public float shakeAngle = 1f;

    void Update()
    {
        if (isShaking)
        {
            transform.rotation = Quaternion.Euler(0, 0, Random.Range(-shakeAngle, shakeAngle));
        }
    }
}
