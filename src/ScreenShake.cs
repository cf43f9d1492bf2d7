using UnityEngine;

/// <summary>
/// Jitters the transform around its starting position for a time, then snaps it back.
/// </summary>
public class ScreenShake : MonoBehaviour
{
    public static ScreenShake screenShake;

    public Transform myTransform;

    private float shakeDuration = 0f;
    // Desired duration of the shake effect
    public float addedDuration;

    public float shakeMagnitude; // A measure of magnitude for the shake. Tweak based on your preference
    public float dampingSpeed; // A measure of how quickly the shake effect should evaporate

    Vector3 initialPosition; // The GameObject's initial position        

    private void Awake()
    {
        screenShake = this;
    }
    void Start()
    {
        initialPosition = myTransform.position;
    }

    void Update()
    {
        if (shakeDuration > 0)
        {
            myTransform.position = initialPosition + Random.insideUnitSphere * shakeMagnitude;

            // dampingSpeed scales how fast the time runs out: at 2, a 1 s shake ends after 0.5 s.
            shakeDuration -= Time.deltaTime * dampingSpeed;
        }
        else
        {
            shakeDuration = 0f;
            myTransform.position = initialPosition;
        }
    }

    public void TriggerShake()
    {
        // A new trigger replaces the time left rather than adding to it.
        shakeDuration = addedDuration;
    }
}
