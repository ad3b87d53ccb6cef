/*
 * Connects the app to the cube over classic Bluetooth or Bluetooth LE, sends start and stop
 * commands, and decodes incoming measurement data in one of three formats chosen by
 * GlobalSetup.Data.ExtDevProt. Init installs the receive callback for the configured transport.
 * ConnectAndStart and StopAndDisconnect move AppDataConsts.State through Connecting, Running,
 * DisConnecting and None. Incoming bytes pass through ReceiveByte into the StrA or BinB packet
 * checkers, or whole BLE blocks go to OnBlockBinReceived. The decoders write the static accel
 * fields and raise OnDataReceived, unless OnBlockReceived takes the raw block. All callbacks and
 * packet objects are static, so this state is shared across the app.
 */
using EvtaDor.AppUtils;
using EvtaDor.Commun;
using EvtaDor.Commun.BlueToothCls;
using EvtaDor.Commun.BlueToothLe;
using EvtaDor.Others;
using EvtaDor.Protocols;

namespace AppThis.Global
{
	#region class GlobalCommun =========================================================================================
	internal class GlobalCommun
	{
		#region Init ========================================================================================================

		/// <summary>
		/// Initialisation
		/// </summary>
		public static async Task Init()
		{
			// Setup
			CommunMain.ExtDevCmn = GlobalSetup.Data.ExtDevCmn;

			// Callback - function - Receive
			if (GlobalSetup.Data.ExtDevCmn == CommunMain.EnCmnType.BlueToothCls)

				BlueToothClsMain.OnCmnReceive = (BinaryReader binReader, bool receiveRun) =>
				{
					// receiveRun is a by-value bool and cannot change inside this loop, so reading
					// continues byte by byte until ReadByte throws (for example at end of stream
					// or on a closed stream) and the catch ends the loop.
					while (receiveRun)
					{
						try
						{ ReceiveByte(binReader.ReadByte()); }
						catch (System.Exception) { break; }
					}
				};

			// Callback - function - Receive
			if (GlobalSetup.Data.ExtDevCmn == CommunMain.EnCmnType.BlueToothLe)

				BlueToothLeMain.OnServCharReceiveData = (string servName, string charName, byte[] data) =>
				{
					// BLE data is routed by the configured protocol: BinB bytes go one at a time
					// through the same ReceiveByte path as classic Bluetooth,
					// NumberAndAccelValuesTypeA is handled as one whole block per notification,
					// and TextTypeA data is not processed here.
					switch (GlobalSetup.Data.ExtDevProt)
					{
						// Protocol - Text-TypeA - StrA
						case GlobalConsts.EnCmnProtType.TextTypeA:
							break;

						// Protocol - Binary-TypeB - BinB
						case GlobalConsts.EnCmnProtType.BinaryTypeB:
							for (int j = 0; j < data.Length; j++)
							{ ReceiveByte(data[j]); }
							break;

						// Transport - Number & Accel Values - Type-A
						case GlobalConsts.EnCmnProtType.NumberAndAccelValuesTypeA:
							OnBlockBinReceived(data);
							break;
					}
				};
		}
		#endregion

		#region ConnectAndStart =============================================================================================

		/// <summary>
		/// Connect and Start
		/// </summary>
		/// <param name="onUpdateGui">(callback) update GUI</param>
		/// <param name="onDataReceived">(callback) data receive</param>
		/// <param name="speed">speed (default = 20)</param>
		public static async Task ConnectAndStart(GlobalCommun.DelUpdateGui onUpdateGui, GlobalCommun.DelDataReceived onDataReceived, ushort speed = 20)
		{
			// Test done state
			if (AppDataConsts.State == AppDataConsts.EnState.Running)
				return;

			// Test - connect - dis-enable
			if (GlobalSetup.Data.ExtDevCmn == 0)
			{
				// An ExtDevCmn of 0 means no transport is enabled; the user gets an alert and the
				// method returns before State or any callback is touched.
				await Application.Current.MainPage.DisplayAlert("!!! Připojování - Err !!!", "Připojení ke kostce není povoleno!", "Ano");
				return;
			}

			// Test - address
			if (string.IsNullOrWhiteSpace(GlobalSetup.Data.ExtDevAdrSel))
			{
				await Application.Current.MainPage.DisplayAlert("!!! Připojování - Err !!!", "Připojení ke kostce není nastaveno (zařízení)!", "Ano");
				return;
			}

			// TasksControl - speak - try-connect !!!
			if (GlobalSetup.Data.SpeakTaskControl)
				await TextToSpeech.Speech(GlobalLangs.GetItem("ConnectTry"));

			// Default BLE
			switch (GlobalSetup.Data.ExtDevProt)
			{
				// Protocol - Binary-TypeB - BinB
				case GlobalConsts.EnCmnProtType.BinaryTypeB:
					// Only the two binary formats set the service table here; the start and stop
					// writes below address the same table, and TextTypeA leaves
					// ExtDevServsCharsBLE unchanged.
					BlueToothLeMain.ExtDevServsCharsBLE = devBleServsCharsDA14531_SPS;
					break;

				// Transport - Number & Accel Values - Type-A
				case GlobalConsts.EnCmnProtType.NumberAndAccelValuesTypeA:
					BlueToothLeMain.ExtDevServsCharsBLE = devBleServsCharsDa14531_A;
					break;
			}

			// State
			AppDataConsts.State = AppDataConsts.EnState.Connecting;

			// Update GUI - Connect state
			if (onUpdateGui != null)
				onUpdateGui();

			// Receive callback
			OnDataReceived = onDataReceived;

			// Connect - open
			(var done, var info) = await CommunMain.Connect(new CmnDevInfo { Name = GlobalSetup.Data.ExtDevNameSel, Address = GlobalSetup.Data.ExtDevAdrSel });

			// Test - Connected
			if (done != CommunConsts.EnDone.Ok || info != null)
				await Application.Current.MainPage.DisplayAlert("!!! Připojování - Err !!!", info, "Ano");

			// State
			AppDataConsts.State = (done == CommunConsts.EnDone.Ok) ?
				AppDataConsts.EnState.Running : AppDataConsts.EnState.None;

			// Update GUI - Connect state
			if (onUpdateGui != null)
				onUpdateGui();

			// TasksControl - speak
			if (GlobalSetup.Data.SpeakTaskControl)
				TextToSpeech.Speech((done == CommunConsts.EnDone.Ok) ? GlobalLangs.GetItem("ConnectYes") : GlobalLangs.GetItem("ConnectNo"));

			// Test - Connected
			if (done == CommunConsts.EnDone.Ok)
			{
				// A one-second pause before the start command is sent.
				await Task.Delay(1000);

				// Connect - Cube - start
				switch (GlobalSetup.Data.ExtDevProt)
				{
					// Protocol - Text-TypeA - StrA
					case GlobalConsts.EnCmnProtType.TextTypeA:
						// The text start command is an address-typed "CMD" packet with C=1, D="A"
						// and S=speed; OutEnd closes the packet and returns the string that is
						// written.
						paketStrSend.OutBeginAdrType("CMD");
						paketStrSend.OutAddNameInt("C", 1);
						paketStrSend.OutAddNameString("D", "A");
						paketStrSend.OutAddNameInt("S", speed);
						await CommunMain.WriteString(paketStrSend.OutEnd());
						break;

					// Protocol - Binary-TypeB - BinB
					case GlobalConsts.EnCmnProtType.BinaryTypeB:
						(byte[] xmit, byte pos, byte cnt) = paketBinSend.OutSimpleBytes(new byte[] { 0x01, 0x11, (byte)((speed >> 8) & 0xff), (byte)(speed & 0xff) });
						// Speed is sent big-endian after the 0x01, 0x11 prefix: the default 20
						// becomes 0x00, 0x14 and 300 becomes 0x01, 0x2C. OutSimpleBytes wraps the
						// payload in a BinB frame and returns buffer, start offset and length,
						// which are written to the service's second characteristic, chars[1].
						await CommunMain.WriteBytes(xmit, pos, cnt, devBleServsCharsDA14531_SPS.services[0].Name, devBleServsCharsDA14531_SPS.services[0].chars[1].Name);
						break;

					// Transport - Number & Accel Values - Type-A
					case GlobalConsts.EnCmnProtType.NumberAndAccelValuesTypeA:
						// This format is written raw, with no BinB frame: 0x01, then the speed
						// high and low bytes, to the first characteristic chars[0].
						await CommunMain.WriteBytes(
							new byte[] { 0x01, (byte)((speed >> 8) & 0xff), (byte)(speed & 0xff) },
							devBleServsCharsDa14531_A.services[0].Name, devBleServsCharsDa14531_A.services[0].chars[0].Name);
						break;
				}
			}
		}
		#endregion

		#region StopAndDisconnect ===========================================================================================

		/// <summary>
		/// Stop and disconnect
		/// </summary>
		/// <param name="onUpdateGui">(callback) update GUI</param>
		public static async Task StopAndDisconnect(GlobalCommun.DelUpdateGui onUpdateGui)
		{
			// Test done state
			if (AppDataConsts.State != AppDataConsts.EnState.Running)
				return;

			// Receive callback - off
			OnDataReceived = null;

			// State
			AppDataConsts.State = AppDataConsts.EnState.DisConnecting;

			// Update GUI - Connect state
			if (onUpdateGui != null)
				onUpdateGui();

			// Cube stop = disconnect
			switch (GlobalSetup.Data.ExtDevProt)
			{
				// Protocol - Text-TypeA - StrA
				case GlobalConsts.EnCmnProtType.TextTypeA:
					await CommunMain.WriteString(paketStrSend.OutSimpleAdrTypeCmdData("CMD", 0, new int[0]));
					break;

				// Protocol - Binary-TypeB - BinB
				case GlobalConsts.EnCmnProtType.BinaryTypeB:
					(byte[] xmit, byte pos, byte cnt) = paketBinSend.OutSimpleBytes(new byte[] { 0x00 });
					// BinB stop is a single 0x00 payload in a BinB frame, sent to the same
					// chars[1] used for start.
					await CommunMain.WriteBytes(xmit, pos, cnt, devBleServsCharsDA14531_SPS.services[0].Name, devBleServsCharsDA14531_SPS.services[0].chars[1].Name);
					break;

				// Transport - Number & Accel Values - Type-A
				case GlobalConsts.EnCmnProtType.NumberAndAccelValuesTypeA:
					await CommunMain.WriteBytes(
						new byte[] { 0x00 },
						devBleServsCharsDa14531_A.services[0].Name, devBleServsCharsDa14531_A.services[0].chars[0].Name);
					break;
			}
			Thread.Sleep(500);

			// Disconnect
			CommunMain.Disconnect();

			// State
			AppDataConsts.State = AppDataConsts.EnState.None;

			// Update GUI - Connect state
			if (onUpdateGui != null)
				onUpdateGui();

			// TasksControl - speak
			if (GlobalSetup.Data.SpeakTaskControl)
				TextToSpeech.Speech(GlobalLangs.GetItem("ConnectOff"));
		}
		#endregion

		#region ============= Receive ==============================================================================
		/// <summary>
		/// DelUpdateGui is called after each State change in ConnectAndStart and StopAndDisconnect
		/// so a page can redraw the connection status; a null callback is skipped.
		/// </summary>
		public delegate void DelUpdateGui();
		/// <summary>
		/// OnDataReceived is assigned by ConnectAndStart and cleared at the start of
		/// StopAndDisconnect, so the decoders stop notifying the page before the stop command is
		/// sent.
		/// </summary>
		public delegate void DelDataReceived();
		public delegate void DelBlockReceived(byte[] block);

		/// <summary>
		/// On receive data from Cube
		/// </summary>
		public static GlobalCommun.DelDataReceived OnDataReceived = null;
		/// <summary>
		/// While OnBlockReceived is non-null, OnBlockBinReceived hands it the raw block instead of
		/// decoding accel values and does not raise OnDataReceived.
		/// </summary>
		public static GlobalCommun.DelBlockReceived OnBlockReceived = null;

		/// <summary>
		/// Protocols
		/// </summary>
		private static EvtaDor.Protocols.ProtocolStrA.PaketRecvCheck paketStrCheck = new ProtocolStrA.PaketRecvCheck();
		/// <summary>
		/// Each checker accumulates the bytes fed one at a time by ReceiveByte until it recognises
		/// a full packet, so its state carries over between calls; both transports share the same
		/// instance per protocol.
		/// </summary>
		private static EvtaDor.Protocols.ProtocolBinB.PaketRecvCheck paketBinCheck = new ProtocolBinB.PaketRecvCheck();

		/// <summary>
		/// Protocol send
		/// </summary>
		private static EvtaDor.Protocols.ProtocolStrA.PaketInOut paketStrSend = new ProtocolStrA.PaketInOut();
		private static EvtaDor.Protocols.ProtocolBinB.PaketInOut paketBinSend = new ProtocolBinB.PaketInOut();

		/// <summary>
		/// Protocol receive
		/// </summary>
		private static EvtaDor.Protocols.ProtocolStrA.PaketInOut paketStrRecv = new ProtocolStrA.PaketInOut();
		private static EvtaDor.Protocols.ProtocolBinB.PaketInOut paketBinRecv = new ProtocolBinB.PaketInOut();

		/// <summary>
		/// Connect to ext data
		/// </summary>
		public static bool ExtMeasureData { get; set; } = false;

		/// <summary>
		/// Measured values
		/// </summary>
		public static double accelX = 0.0, accelY = 0.0, accelZ = 0.0;
		/// <summary>
		/// Latest decoded values, overwritten by each decoder before OnDataReceived fires, so
		/// readers see only the last frame.
		/// </summary>
		public static double accelX2 = 0.0, accelY2 = 0.0, accelZ2 = 0.0;

		/// <summary>
		/// Receive
		/// </summary>
		/// <param name="recvByte">receive byte</param>
		private static void ReceiveByte(byte recvByte)
		{
			// Only the two framed protocols are assembled byte by byte; for
			// NumberAndAccelValuesTypeA any byte passed here is ignored.
			switch (GlobalSetup.Data.ExtDevProt)
			{
				// Protocol - Text-TypeA - StrA
				case GlobalConsts.EnCmnProtType.TextTypeA:
					if (paketStrCheck.RecvByte(recvByte))
						OnPaketStrReceived(paketStrCheck.GetPaket());
					break;

				// Protocol - Binary-TypeB - BinB
				case GlobalConsts.EnCmnProtType.BinaryTypeB:
					// RecvDone follows the handler call, so the checker is released only after the
					// packet has been decoded.
					if (paketBinCheck.RecvByte(recvByte) == ProtocolBinB.PaketRecvCheck.EnRecvState.PaketReady)
					{
						(byte[] pak, byte pos, byte cnt) = paketBinCheck.GetPaket();
						OnPaketBinReceived(pak, pos, cnt);
						paketBinCheck.RecvDone();
					}
					break;
			}
		}

		/// <summary>
		/// Receive - OnDataReceive #=#MEASURE[A=<X>,<Y>,<Z>]
		/// </summary>
		/// <param name="paket">paket receive</param>
		public static void OnPaketStrReceived(string paket)
		{
			// X, Y and Z are read in that order from group A; a packet without group A leaves the
			// accel values as they were but still raises OnDataReceived.
			paketStrRecv.InFromString(paket);

			// Accel
			if (paketStrRecv.InIsNameGroup("A"))
			{
				accelX = paketStrRecv.InGetNameDbl();
				accelY = paketStrRecv.InGetNameDbl();
				accelZ = paketStrRecv.InGetNameDbl();
			}

			// Data done
			if (OnDataReceived != null)
				OnDataReceived();
		}

		/// <summary>
		/// Receive - OnDataReceive #A=<X>,<Y>,<Z>
		/// </summary>
		/// <param name="paket">paket receive</param>
		/// <param name="dataFrom">position data</param>
		/// <param name="dataCount">count data</param>
		public static void OnPaketBinReceived(byte[] paket, byte dataFrom, byte dataCount)
		{
			// Fields after the descriptor byte are present only when their flag bit is set and
			// must be consumed in this order: 0x80 and 0x40 each add one byte and 0x10 a 16-bit
			// value, then accel (0x01), gyro (0x02) and pressure (0x04) follow with three Int16
			// each.
			paketBinRecv.InFromBytes(paket, dataFrom, dataCount);

			// Parameters - fixed
			byte descrByte = paketBinRecv.InGetUInt8();
			if ((descrByte & 0x80) != 0) paketBinRecv.InGetUInt8();
			if ((descrByte & 0x40) != 0) paketBinRecv.InGetUInt8();
			if ((descrByte & 0x10) != 0) paketBinRecv.InGetUInt16();

			// Accel - value
			if ((descrByte & 0x01) != 0)
			{
				// Raw Int16 readings are divided by 1000, so 1500 becomes 1.5 and -250 becomes
				// -0.25.
				accelX = paketBinRecv.InGetInt16() / 1000.0;
				accelY = paketBinRecv.InGetInt16() / 1000.0;
				accelZ = paketBinRecv.InGetInt16() / 1000.0;
			}

			// Gyro - value (not use)
			if ((descrByte & 0x02) != 0)
			{
				paketBinRecv.InGetInt16();
				paketBinRecv.InGetInt16();
				paketBinRecv.InGetInt16();
			}

			// Pres - value (not use)
			if ((descrByte & 0x04) != 0)
			{
				paketBinRecv.InGetInt16();
				paketBinRecv.InGetInt16();
				paketBinRecv.InGetInt16();
			}

			// Data done
			if (OnDataReceived != null)
				OnDataReceived();
		} 

		/// <summary>
		/// Receive - OnDataReceive #A=<X>,<Y>,<Z>
		/// </summary>
		/// <param name="paket">paket receive</param>
		public static void OnBlockBinReceived(byte[] paket)
		{
			// Data decode
			if (OnBlockReceived == null)
			{
				// Accel - value
				byte pos = 2;
				// The frame packs three 11-bit magnitudes with separate sign bits, starting at
				// byte 2; bytes 0 and 1 are not read, and fewer than 7 bytes makes the indexing
				// throw. For X, byte 2 holds the low 8 bits, bits 0-2 of byte 3 the high 3, and
				// bit 0x08 of byte 3 the sign; the magnitude is shifted left by 4 and divided by
				// 1000. Example: 0x3E, 0x00 gives 62 << 4 = 992, so 0.992.
				accelX = (((paket[pos] | (paket[pos + 1] & 0x07) << 8)) << 4);
				if ((paket[pos + 1] & 0x08) != 0) accelX *= -1.0;
				accelX /= 1000.0; pos++;
				// Y shares byte 3: mask 0x70 gives the high 3 bits, byte 4 the low 8, and bit 0x80
				// of byte 3 the sign. Example: byte 3 = 0x90 and byte 4 = 0x20 give (0x10 << 4) |
				// 0x20 = 288, times 16 = 4608, with the sign set, so -4.608. Z then uses bytes 5
				// and 6 in the same layout as X.
				accelY = (((paket[pos] & 0x70) << 4) | paket[pos + 1]) << 4;
				if ((paket[pos] & 0x80) != 0) accelY *= -1.0;
				accelY /= 1000.0; pos += 2;
				accelZ = (((paket[pos] | (paket[pos + 1] & 0x07) << 8)) << 4);
				if ((paket[pos + 1] & 0x08) != 0) accelZ *= -1.0;
				accelZ /= 1000.0; pos++;

				// Data done
				if (OnDataReceived != null)
					OnDataReceived();
			}

			// Data block
			else
				OnBlockReceived(paket);
		}
		#endregion

		#region ============= Cube - GAMES =========================================================================
		/// <summary>
		/// Service table for BinaryTypeB; start and stop are written to services[0].chars[1], so
		/// the order of the characteristics in this list matters.
		/// </summary>
		public static DevServsCharsBLE devBleServsCharsDA14531_SPS = new DevServsCharsBLE
		{
			services = new List<DevService>(new DevService[] {

				new DevService
				{
					guidStr = "0783b03e-8535-b5a0-7140-a304d2495cb7", Name = "SPS",
					chars = new List<DevCharacteristic>(new DevCharacteristic[]
						{
							new DevCharacteristic { Name = "SPS_SERVER_TX", type = DevCharacteristic.EnType.WriteWithoutResponse, guidStr = "0783b03e-8535-b5a0-7140-a304d2495cb8" },
							new DevCharacteristic { Name = "SPS_SERVER_RX", type = DevCharacteristic.EnType.WriteWithoutResponse, guidStr = "0783b03e-8535-b5a0-7140-a304d2495cba" },
							new DevCharacteristic { Name = "SPS_FLOW_CTRL", type = DevCharacteristic.EnType.WriteWithoutResponse, guidStr = "0783b03e-8535-b5a0-7140-a304d2495cb9" }
						})
				}
			})
		};

		/// <summary>
		/// Service table for NumberAndAccelValuesTypeA; commands go to services[0].chars[0], the
		/// first entry.
		/// </summary>
		public static DevServsCharsBLE devBleServsCharsDa14531_A = new DevServsCharsBLE
		{
			services = new List<DevService>(new DevService[] {

				new DevService
				{
					Name = "SerpPortSimulA", guidStr = "5cde8410-5dfd-4521-8280-a5f9937cfe3c",
					chars = new List<DevCharacteristic>(new DevCharacteristic[]
					{
						new DevCharacteristic { Name = "Cmd", guidStr = "5cde8411-5dfd-4521-8280-a5f9937cfe3c", type = DevCharacteristic.EnType.WriteWithoutResponse },
						new DevCharacteristic { Name = "Data", guidStr = "5cde8415-5dfd-4521-8280-a5f9937cfe3c", type = DevCharacteristic.EnType.WriteWithoutResponse }
					})
				}
			})
		};
		#endregion
	}
	#endregion
}
