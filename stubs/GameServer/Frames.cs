// The game-server stand-in's frame writer: builds reply frames as the client's ByteMessage reads them
// ([int32 len][int16 actId][payload], len = 2 + payload length, little-endian; strings int16 byte length + UTF-8;
// on the PvP sockets len = 6 + payload length, the prefix included).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer
{
    /// <summary>One frame's payload, written field by field.</summary>
    public sealed class Frame
    {
        public readonly short ActId;
        private readonly MemoryStream _body = new MemoryStream();

        public Frame(short actId) { ActId = actId; }

        public Frame Byte(int v) { _body.WriteByte((byte)v); return this; }
        public Frame Short(int v) { return Raw(BitConverter.GetBytes((short)v)); }
        public Frame Int(int v) { return Raw(BitConverter.GetBytes(v)); }
        public Frame Long(long v) { return Raw(BitConverter.GetBytes(v)); }
        public Frame Float(float v) { return Raw(BitConverter.GetBytes(v)); }

        public Frame Str(string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s ?? "");
            Short(b.Length);
            return Raw(b);
        }

        /// <summary>short n, then n (int id, int value) pairs: the readers' property and item lists.</summary>
        public Frame Pairs(IList<int[]> pairs)
        {
            Short(pairs.Count);
            foreach (int[] p in pairs) { Int(p[0]); Int(p[1]); }
            return this;
        }

        /// <summary>A player's blue VIP block as QQBlueVipInfo reads it: byte 1, byte yearly, byte super, int level; byte 0
        /// for no blue VIP.</summary>
        public Frame BlueVip(Player p)
        {
            if (p == null || p.QQVipLevel == 0) return Byte(0);
            return Byte(1).Byte(p.QQVipYear ? 1 : 0).Byte(p.QQVipSuper ? 1 : 0).Int(p.QQVipLevel);
        }

        /// <summary>Bytes as they are (the rest of a client's frame that the PvP side relays).</summary>
        public Frame Bytes(byte[] b) { return Raw(b); }

        private Frame Raw(byte[] b) { _body.Write(b, 0, b.Length); return this; }

        public byte[] Payload { get { return _body.ToArray(); } }

        /// <summary>The frame as sent: int32 length (actId + payload), int16 actId, payload.</summary>
        public byte[] ToBytes()
        {
            byte[] payload = Payload;
            MemoryStream ms = new MemoryStream();
            ms.Write(BitConverter.GetBytes(2 + payload.Length), 0, 4);
            ms.Write(BitConverter.GetBytes(ActId), 0, 2);
            ms.Write(payload, 0, payload.Length);
            return ms.ToArray();
        }

        /// <summary>The frame as sent on the PvP sockets (SocketClient/BpUdpClient.SplitPackage): the length counts its own 4 bytes.</summary>
        public byte[] ToSocketBytes()
        {
            byte[] b = ToBytes();
            BitConverter.GetBytes(b.Length).CopyTo(b, 0);
            return b;
        }
    }
}
