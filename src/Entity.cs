using UnityEngine;

/// <summary>
/// Entities placed in the scene register on Start; spawned entities register through EntityManager
/// instead.
/// </summary>
public class Entity : MonoBehaviour
{
    public bool initiallyOnScene = false;
    public int identifier = 0;

    // Start is called before the first frame update
    void Start()
    {
        if (this.initiallyOnScene)
        {
            GameObject.Find("GAME_SCRIPTS").GetComponent<EntityManager>().AddEntity(this);
        }
    }
}
