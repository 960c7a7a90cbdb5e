using UnityEngine;

/// <summary>
/// Holds the minimap icons; this class has no behaviour.
/// </summary>
public class MinimapManager : MonoBehaviour
{
    public Sprite droppedItemIcon;
    public Sprite resourceIcon;
}
