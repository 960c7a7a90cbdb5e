using UnityEngine;

/// <summary>
/// Holds the perspective setting; false means the old side view.
/// </summary>
public class PerspectiveManager : MonoBehaviour
{
    public static bool newPerspective;
}
