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

        static readonly Dictionary<int, (Type invokeClass, CmdDelegate func)> syncListDelegates = new Dictionary<int, (Type, CmdDelegate)>();

        // One bit per synced member that changed since the last sync.
        public uint syncVarDirtyBits { get; private set; }
        public void SetDirtyBit(uint dirtyBit) { syncVarDirtyBits |= dirtyBit; }
        public void ClearAllDirtyBits() { syncVarDirtyBits = 0; }

        // Writes this behaviour's state; returns true if it wrote anything.
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
        // Called when the object starts on a client; with no network running nothing calls it.
        public virtual void OnStartClient() { }

        // Routes list messages with this id to func.
        protected static void RegisterSyncListDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            syncListDelegates[cmdHash] = (invokeClass, func);
        }

        // Host side: delivers a list message to obj through the delegate registered for cmdHash; false if none fits.
        public static bool InvokeSyncList(int cmdHash, NetworkBehaviour obj, NetworkReader reader)
        {
            if (!syncListDelegates.TryGetValue(cmdHash, out var entry) || obj == null || !entry.invokeClass.IsInstanceOfType(obj)) return false;
            entry.func(obj, reader);
            return true;
        }
    }

    public static class NetworkClient
    {
        // False: no client runs. The host may set it to try client-side code.
        public static bool active { get; set; }
    }

    public static class NetworkCRC
    {
        // Registered behaviour names and their channels.
        public static readonly Dictionary<string, int> scripts = new Dictionary<string, int>();
        public static void RegisterBehaviour(string name, int channel) { scripts[name] = channel; }
    }

    // Bytes in order. Whole numbers are packed 7 bits a byte (high bit = more follows); strings are a packed byte count and UTF-8.
    public class NetworkWriter
    {
        readonly List<byte> bytes = new List<byte>();

        public int Position => bytes.Count;
        public byte[] ToArray() { return bytes.ToArray(); }

        public void Write(byte value) { bytes.Add(value); }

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

        public NetworkReader(byte[] buffer) { bytes = buffer ?? new byte[0]; }
        public NetworkReader(NetworkWriter writer) : this(writer.ToArray()) { }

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
    public abstract class SyncList<T> : IList<T>
    {
        public enum Operation { OP_ADD, OP_CLEAR, OP_INSERT, OP_REMOVE, OP_REMOVEAT, OP_SET, OP_DIRTY }
        public delegate void SyncListChanged(Operation op, int itemIndex);

        readonly List<T> items = new List<T>();
        NetworkBehaviour behaviour;
        int cmdHash;

        public SyncListChanged Callback { get; set; }

        protected abstract void SerializeItem(NetworkWriter writer, T item);
        protected abstract T DeserializeItem(NetworkReader reader);

        // Binds the list to its behaviour (whose dirty bit it sets) and its message id.
        public void InitializeBehaviour(NetworkBehaviour beh, int cmdHash)
        {
            behaviour = beh;
            this.cmdHash = cmdHash;
        }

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
        public bool IsReadOnly => false;

        public T this[int index]
        {
            get => items[index];
            set { items[index] = value; Changed(Operation.OP_SET, index); }
        }

        public void Add(T item) { items.Add(item); Changed(Operation.OP_ADD, items.Count - 1); }
        public void Insert(int index, T item) { items.Insert(index, item); Changed(Operation.OP_INSERT, index); }
        public void Clear() { items.Clear(); Changed(Operation.OP_CLEAR, 0); }
        public void RemoveAt(int index) { items.RemoveAt(index); Changed(Operation.OP_REMOVEAT, index); }

        public bool Remove(T item)
        {
            int index = items.IndexOf(item);
            if (index < 0) return false;
            items.RemoveAt(index);
            Changed(Operation.OP_REMOVE, index);
            return true;
        }

        public bool Contains(T item) { return items.Contains(item); }
        public int IndexOf(T item) { return items.IndexOf(item); }
        public void CopyTo(T[] array, int index) { items.CopyTo(array, index); }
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
