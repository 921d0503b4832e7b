// Stand-in for Microsoft.Xna.Framework.Net of XNA 3.1: packets are real bytes, but there is no
// network session and no peer, so a reader only ever reads what a writer here wrote.
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream()) { }

        internal byte[] ToArray() { return ((MemoryStream)BaseStream).ToArray(); }
    }

    public class PacketReader : BinaryReader
    {
        /// <summary>Reads the bytes the writer has written so far.</summary>
        public PacketReader(PacketWriter written) : base(new MemoryStream(written.ToArray())) { }
    }

    public class NetworkSessionProperties
    {
    }
}
