using UnityEngine;

/// <summary>
/// A bird sitting on a tree. Scared off, it flies to the nearest other tree, or away for good
/// when there is none.
/// </summary>
public class Bird : MonoBehaviour
{
    public ResourceTree tree; // The tree it sits on; set in the scene.
    public float flySpeed = 4f;
    public Vector2 flyAwayOffset = new Vector2(20, 20); // Where it heads when no tree is left.

    Vector2 flyTarget;
    bool flying;

    void Start()
    {
        if (tree != null && !tree.birdsSittingOnTree.Contains(this))
        {
            tree.birdsSittingOnTree.Add(this);
        }
    }

    void Update()
    {
        if (!flying)
        {
            return;
        }

        transform.position = Vector2.MoveTowards(transform.position, flyTarget, flySpeed * Time.deltaTime);
        if (Vector2.Distance(transform.position, flyTarget) < 0.01f)
        {
            flying = false;
            if (tree == null)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Leaves the list of the tree it sat on and joins the nearest other tree's list at once, then
    /// flies there. The tree it left is never chosen.
    /// </summary>
    public void SearchForTreeFunction()
    {
        ResourceTree[] trees = FindObjectsOfType<ResourceTree>();
        foreach (ResourceTree t in trees)
        {
            if (t.birdsSittingOnTree.Remove(this))
            {
                tree = t;
            }
        }

        ResourceTree left = tree;
        tree = null;
        float closestDistance = Mathf.Infinity;
        foreach (ResourceTree t in trees)
        {
            float distance = Vector2.Distance(transform.position, t.transform.position);
            if (t != left && distance < closestDistance)
            {
                closestDistance = distance;
                tree = t;
            }
        }

        if (tree != null)
        {
            tree.birdsSittingOnTree.Add(this);
            flyTarget = tree.transform.position;
        }
        else
        {
            flyTarget = (Vector2)transform.position + flyAwayOffset;
        }
        flying = true;
    }
}
