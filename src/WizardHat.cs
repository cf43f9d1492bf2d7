/*
 * Every frame, moves the line renderer's two points to the base and tip transforms, so the drawn
 * hat follows both.
 */
using UnityEngine;

public class WizardHat : MonoBehaviour
{
    public Transform baseTransform;
    public Transform tipTransform;

    public LineRenderer hatLine;

    // Update is called once per frame
    void Update()
    {
        hatLine.SetPosition(0, baseTransform.position);
        hatLine.SetPosition(1, tipTransform.position);
    }
}
