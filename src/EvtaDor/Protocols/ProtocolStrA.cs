using System.Globalization;
using System.Text;

namespace EvtaDor.Protocols
{
	#region class ProtocolStrA =======================================================================================
	/// <summary>
	/// Text packets: #TYPE[NAME=v1,v2;NAME=v], e.g. #MEASURE[A=0.01,-0.02,0.98] from the device,
	/// #CMD[C=1;D=A;S=20] (start) and #CMD[C=0] (stop) to it. Numbers in invariant culture.
	/// </summary>
	public class ProtocolStrA
	{
		/// <summary>
		/// Byte-by-byte receiver: a packet starts at '#' and ends at ']'; state is kept between
		/// calls.
		/// </summary>
		public class PaketRecvCheck
		{
			private const int maxLength = 1024;
			private readonly StringBuilder paket = new();
			private bool inPaket = false;
			private string ready = string.Empty;

			/// <summary>
			/// True when the byte completed a packet, which GetPaket then returns.
			/// </summary>
			public bool RecvByte(byte recvByte)
			{
				char c = (char)recvByte;
				if (c == '#')
				{
					paket.Clear();
					inPaket = true;
				}
				if (!inPaket) return false;
				paket.Append(c);
				if (paket.Length > maxLength)
				{
					inPaket = false;
					return false;
				}
				if (c != ']') return false;
				inPaket = false;
				ready = paket.ToString();
				return true;
			}

			public string GetPaket() => ready;
		}

		/// <summary>
		/// Builds packets to send and reads received ones group by group.
		/// </summary>
		public class PaketInOut
		{
			private readonly StringBuilder outPaket = new();
			private bool outFirst = true;
			private List<(string name, string[] values)> inGroups = new();
			private string[] inValues = [];
			private int inPos = 0;

			public void OutBeginAdrType(string type)
			{
				outPaket.Clear();
				outPaket.Append('#').Append(type).Append('[');
				outFirst = true;
			}

			private void OutAddName(string name, string value)
			{
				if (!outFirst) outPaket.Append(';');
				outPaket.Append(name).Append('=').Append(value);
				outFirst = false;
			}

			public void OutAddNameInt(string name, int value) => OutAddName(name, value.ToString(CultureInfo.InvariantCulture));

			public void OutAddNameString(string name, string value) => OutAddName(name, value);

			public string OutEnd() => outPaket.Append(']').ToString();

			/// <summary>
			/// #TYPE[C=cmd] or, with data, #TYPE[C=cmd;D=d1,d2].
			/// </summary>
			public string OutSimpleAdrTypeCmdData(string type, int cmd, int[] data)
			{
				OutBeginAdrType(type);
				OutAddNameInt("C", cmd);
				if (data.Length > 0) OutAddName("D", string.Join(",", data.Select(item => item.ToString(CultureInfo.InvariantCulture))));
				return OutEnd();
			}

			public void InFromString(string paket)
			{
				inGroups = new();
				inValues = [];
				inPos = 0;
				int begin = paket.IndexOf('['), end = paket.LastIndexOf(']');
				if (begin < 0 || end < begin) return;
				foreach (var group in paket.Substring(begin + 1, end - begin - 1).Split(';', StringSplitOptions.RemoveEmptyEntries))
				{
					int eq = group.IndexOf('=');
					if (eq < 0) continue;
					inGroups.Add((group[..eq].Trim(), group[(eq + 1)..].Split(',')));
				}
			}

			/// <summary>
			/// Finds the group by name; its values are then read in order by InGetName....
			/// </summary>
			public bool InIsNameGroup(string name)
			{
				var group = inGroups.FirstOrDefault(item => item.name == name);
				if (group.values == null) return false;
				inValues = group.values;
				inPos = 0;
				return true;
			}

			/// <summary>
			/// The next value of the group; past its end or unreadable gives 0.
			/// </summary>
			public double InGetNameDbl()
			{
				if (inPos >= inValues.Length) return 0.0;
				return double.TryParse(inValues[inPos++], NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : 0.0;
			}
		}
	}
	#endregion
}
