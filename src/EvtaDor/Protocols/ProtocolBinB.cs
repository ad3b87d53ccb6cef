namespace EvtaDor.Protocols
{
	#region class ProtocolBinB =======================================================================================
	/// <summary>
	/// Binary frames: 0x02, count, data…, XOR of count and data, 0x03. Values are big-endian.
	/// </summary>
	public class ProtocolBinB
	{
		public const byte Stx = 0x02, Etx = 0x03;

		/// <summary>
		/// Byte-by-byte receiver keeping its state between calls; a ready packet stays until
		/// RecvDone.
		/// </summary>
		public class PaketRecvCheck
		{
			public enum EnRecvState { WaitStart, WaitCount, Data, WaitXor, WaitEnd, PaketReady }

			private readonly byte[] buffer = new byte[258];
			private EnRecvState state = EnRecvState.WaitStart;
			private int count, pos;
			private byte xor;

			public EnRecvState RecvByte(byte recvByte)
			{
				switch (state)
				{
					case EnRecvState.WaitStart:
						if (recvByte == Stx) state = EnRecvState.WaitCount;
						break;
					case EnRecvState.WaitCount:
						count = recvByte;
						xor = recvByte;
						pos = 0;
						state = count > 0 ? EnRecvState.Data : EnRecvState.WaitXor;
						break;
					case EnRecvState.Data:
						buffer[2 + pos++] = recvByte;
						xor ^= recvByte;
						if (pos == count) state = EnRecvState.WaitXor;
						break;
					case EnRecvState.WaitXor:
						state = recvByte == xor ? EnRecvState.WaitEnd : EnRecvState.WaitStart;
						break;
					case EnRecvState.WaitEnd:
						state = recvByte == Etx ? EnRecvState.PaketReady : EnRecvState.WaitStart;
						break;
				}
				return state;
			}

			/// <summary>
			/// (buffer, first data byte, data count) of the ready packet.
			/// </summary>
			public (byte[] paket, byte pos, byte cnt) GetPaket() => (buffer, 2, (byte)count);

			public void RecvDone() => state = EnRecvState.WaitStart;
		}

		/// <summary>
		/// Builds frames to send and reads the data of received ones.
		/// </summary>
		public class PaketInOut
		{
			private byte[] inPaket = [];
			private int inPos, inEnd;

			/// <summary>
			/// The data framed: (buffer, first byte, count) of the whole frame.
			/// </summary>
			public (byte[] xmit, byte pos, byte cnt) OutSimpleBytes(byte[] data)
			{
				var frame = new byte[data.Length + 4];
				frame[0] = Stx;
				frame[1] = (byte)data.Length;
				byte xor = frame[1];
				for (int i = 0; i < data.Length; i++)
				{
					frame[2 + i] = data[i];
					xor ^= data[i];
				}
				frame[data.Length + 2] = xor;
				frame[data.Length + 3] = Etx;
				return (frame, 0, (byte)frame.Length);
			}

			public void InFromBytes(byte[] paket, byte dataFrom, byte dataCount)
			{
				inPaket = paket;
				inPos = dataFrom;
				inEnd = dataFrom + dataCount;
			}

			/// <summary>
			/// Reading past the data gives 0.
			/// </summary>
			public byte InGetUInt8() => inPos < inEnd ? inPaket[inPos++] : (byte)0;

			public ushort InGetUInt16() => (ushort)((InGetUInt8() << 8) | InGetUInt8());

			public short InGetInt16() => (short)InGetUInt16();
		}
	}
	#endregion
}
