/*
 * Keeps a list of strings in sync from the server to clients through UNet's SyncList, and logs
 * each change on the client. The static constructor registers the list handler under
 * kListtestList, Awake binds the list to this behaviour with the same id, and OnStartClient
 * attaches the change callback. OnSerialize and OnDeserialize carry the list, and the read order
 * must match the write order.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Sync : NetworkBehaviour
{
    private void UNetVersion()
    {

    }
    public SyncListString testList = new SyncListString();

    void BufChanged(SyncList<string>.Operation op, int itemIndex)
    {
        Debug.Log("buf changed:" + op);
    }

    public override void OnStartClient()
    {
        testList.Callback = BufChanged;
    }

    /// <summary>
    /// Passes an incoming list message to the list on the given Sync. When no client is active, it
    /// logs an error and drops the message.
    /// </summary>
    protected static void InvokeSyncListtestList(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("SyncList testList called on server.");
            return;
        }
        (obj as Sync).testList.HandleMsg(reader);
    }

    static Sync()
    {
        kListtestList = -1840865011;

        NetworkBehaviour.RegisterSyncListDelegate(typeof(Sync), kListtestList, new NetworkBehaviour.CmdDelegate(InvokeSyncListtestList));
        NetworkCRC.RegisterBehaviour("Sync", 0);
    }

    private void Awake()
    {
        testList.InitializeBehaviour(this, kListtestList);
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool result;
        // A full write sends the list alone, with no dirty bits, which matches the initialState
        // branch of OnDeserialize.
        if (forceAll)
        {
            SyncListString.WriteInstance(writer, testList);
            result = true;
        }
        else
        {
            bool wroteDirtyBits = false;
            // Bit 0 marks the list as changed. The packed dirty bits are written before the list,
            // so the reader can test the same bit first.
            if ((base.syncVarDirtyBits & 1U) != 0U)
            {
                if (!wroteDirtyBits)
                {
                    writer.WritePackedUInt32(base.syncVarDirtyBits);
                    wroteDirtyBits = true;
                }
                SyncListString.WriteInstance(writer, testList);
            }
            // When nothing is dirty, the bits are still written so the reader always has a value
            // to read, and the method returns false.
            if (!wroteDirtyBits)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
            }
            result = wroteDirtyBits;
        }
        return result;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            SyncListString.ReadReference(reader, testList);
        }
        else
        {
            int dirtyBits = (int)reader.ReadPackedUInt32();
            if ((dirtyBits & 1) != 0)
            {
                SyncListString.ReadReference(reader, testList);
            }
        }
    }

    private static int kListtestList;
}
