// Stand-in for Unity (UnityEngine): not the real engine. The old networking layer (UNET) as far as src/ uses it: behaviours with dirty bits, byte writer/reader, synced lists. No server runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        // One bit per synced member that changed since the last sync.
        public uint syncVarDirtyBits { get; private set; }
        public void SetDirtyBit(uint dirtyBit) { syncVarDirtyBits |= dirtyBit; }
        public void ClearAllDirtyBits() { syncVarDirtyBits = 0; }

        // Writes this behaviour's state; returns true if it wrote anything.
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
        // Called when the object starts on a client; with no network running nothing calls it.
        public virtual void OnStartClient() { }

        // Would route the server's list messages with this id to func; no server runs, so none come.
        protected static void RegisterSyncListDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { }
    }

    // Marks a method a client asks the server to run; with no network the host is the server and runs it itself.
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }

    public static class NetworkClient
    {
        // False: no client runs.
        public static bool active => false;
    }

    public static class NetworkCRC
    {
        // Channels matter only to a running network, so nothing is kept.
        public static void RegisterBehaviour(string name, int channel) { }
    }

    // Bytes in order. Whole numbers are packed 7 bits a byte (high bit = more follows); strings are a packed byte count and UTF-8.
    public class NetworkWriter
    {
        readonly List<byte> bytes = new List<byte>();

        public byte[] ToArray() { return bytes.ToArray(); }

        public void WritePackedUInt32(uint value)
        {
            while (value >= 0x80) { bytes.Add((byte)(value | 0x80)); value >>= 7; }
            bytes.Add((byte)value);
        }

        // null is written as "".
        public void Write(string value)
        {
            byte[] b = Encoding.UTF8.GetBytes(value ?? "");
            WritePackedUInt32((uint)b.Length);
            bytes.AddRange(b);
        }
    }

    public class NetworkReader
    {
        readonly byte[] bytes;

        public NetworkReader(NetworkWriter writer) { bytes = writer.ToArray(); }

        public int Position { get; private set; }
        public int Length => bytes.Length;

        public byte ReadByte()
        {
            if (Position >= bytes.Length) throw new IndexOutOfRangeException("NetworkReader: read past the end (" + bytes.Length + " bytes)");
            return bytes[Position++];
        }

        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; shift < 35; shift += 7)
            {
                byte b = ReadByte();
                value |= (uint)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) return value;
            }
            throw new FormatException("NetworkReader: bad packed number");
        }

        public string ReadString()
        {
            int count = (int)ReadPackedUInt32();
            if (count > bytes.Length - Position) throw new IndexOutOfRangeException("NetworkReader: string past the end");
            string s = Encoding.UTF8.GetString(bytes, Position, count);
            Position += count;
            return s;
        }
    }

    // A list whose changes mark its behaviour dirty (bit 1) and call Callback(op, index).
    // A list message (HandleMsg) is: the operation as a byte, the index packed, then the item.
    public abstract class SyncList<T> : IEnumerable<T>
    {
        public enum Operation { OP_ADD, OP_CLEAR, OP_INSERT, OP_REMOVE, OP_REMOVEAT, OP_SET, OP_DIRTY }
        public delegate void SyncListChanged(Operation op, int itemIndex);

        readonly List<T> items = new List<T>();
        NetworkBehaviour behaviour;

        public SyncListChanged Callback { get; set; }

        protected abstract void SerializeItem(NetworkWriter writer, T item);
        protected abstract T DeserializeItem(NetworkReader reader);

        // Binds the list to its behaviour, whose dirty bit it sets (the message id matters only to a running network).
        public void InitializeBehaviour(NetworkBehaviour beh, int cmdHash) { behaviour = beh; }

        void Changed(Operation op, int index)
        {
            if (behaviour != null) behaviour.SetDirtyBit(1u);
            Callback?.Invoke(op, index);
        }

        // Applies a list message from the server, then calls Callback.
        public void HandleMsg(NetworkReader reader)
        {
            Operation op = (Operation)reader.ReadByte();
            int index = (int)reader.ReadPackedUInt32();
            T item = DeserializeItem(reader);
            switch (op)
            {
                case Operation.OP_ADD: items.Add(item); break;
                case Operation.OP_CLEAR: items.Clear(); break;
                case Operation.OP_INSERT: items.Insert(index, item); break;
                case Operation.OP_REMOVE: items.Remove(item); break;
                case Operation.OP_REMOVEAT: items.RemoveAt(index); break;
                case Operation.OP_SET:
                case Operation.OP_DIRTY: items[index] = item; break;
            }
            Callback?.Invoke(op, index);
        }

        // Full copies: the count packed, then each item; reading replaces the contents without callbacks.
        protected static void WriteItems(NetworkWriter writer, SyncList<T> list)
        {
            writer.WritePackedUInt32((uint)list.items.Count);
            foreach (T item in list.items) list.SerializeItem(writer, item);
        }

        protected static void ReadItems(NetworkReader reader, SyncList<T> list)
        {
            int count = (int)reader.ReadPackedUInt32();
            list.items.Clear();
            for (int i = 0; i < count; i++) list.items.Add(list.DeserializeItem(reader));
        }

        public int Count => items.Count;

        public void Add(T item) { items.Add(item); Changed(Operation.OP_ADD, items.Count - 1); }
        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public class SyncListString : SyncList<string>
    {
        protected override void SerializeItem(NetworkWriter writer, string item) { writer.Write(item); }
        protected override string DeserializeItem(NetworkReader reader) { return reader.ReadString(); }

        public static void WriteInstance(NetworkWriter writer, SyncListString items) { WriteItems(writer, items); }
        public static void ReadReference(NetworkReader reader, SyncListString syncList) { ReadItems(reader, syncList); }
    }
}
