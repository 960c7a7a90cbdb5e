/*
 * Network behaviour whose serialization writes nothing and reports no change, and whose
 * deserialization reads nothing.
 */
using UnityEngine.Networking;

public class HandleSpawnables : NetworkBehaviour
{
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool wroteSomething = false;
        return wroteSomething;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {

    }
}
