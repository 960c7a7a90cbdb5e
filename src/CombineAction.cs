/// <summary>
/// What a Craftable does when item id is used on it; an id of -1 takes any item.
/// </summary>
public class CombineAction
{
    public delegate void Method(Actor actor, int itemID);

    public int id;
    public Method method;

    public CombineAction(int id, Method method)
    {
        this.id = id;
        this.method = method;
    }
}
