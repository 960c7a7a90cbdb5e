using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks a Resource as a tree. Birds sitting on it are listed here; chopping it scares them off.
/// </summary>
public class ResourceTree : MonoBehaviour
{
    public List<Bird> birdsSittingOnTree = new List<Bird>();
}
