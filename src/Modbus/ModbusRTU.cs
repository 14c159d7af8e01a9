/*
 * Extends SerialPort into a Modbus RTU master. Builder methods turn a slave address, a function
 * code and arguments into a byte frame that ends in the CRC from CRC16. SendDataMethod clears
 * stale input and writes the frame, and each public read or write method then polls BytesToRead
 * until enough reply bytes arrive. A reply is accepted when its first two bytes match the request,
 * and read replies are then parsed into a BitArray or a register array. Every transaction holds
 * Lock and leaves its outcome in Alarm and AlarmID. ModbusOpen sets the timeouts and starts Time,
 * while SendDataMethod opens a closed port without doing either.
 */
using IxroNix.Control.Main;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
namespace IxroNix.Communication.Modbus;

public partial class ModbusRTU : SerialPort
{
	/// <summary>
	/// The pause in SendDataMethod after a request is written, before the reply is polled.
	/// </summary>
	public const byte SlaveWaitMilliseconds = 5;

	/// <summary>
	/// Read and write timeout in milliseconds that ModbusOpen applies to the port; the polling
	/// loops in the transaction methods are bounded separately by their own 1000 iterations.
	/// </summary>
	public const int DefaultTimeout = 1000;

	/// <summary>
	/// Created by every constructor and started by ModbusOpen once the port is open.
	/// </summary>
	public PLC_Timer Time;

	public int _BaudRate = 9600;

	public int _DataBits = 8;

	public StopBits _StopBits = StopBits.One;

	public Parity _Parity;

	public static bool Simulation;

	/// <summary>
	/// Set true after any failed transaction (a timeout, a mismatching reply or an exception) and
	/// false after a successful one, so it only describes the most recent call on this port.
	/// </summary>
	public bool Alarm;

	/// <summary>
	/// Slave address of the most recent failed transaction, or 0 after a success.
	/// </summary>
	public byte AlarmID;

	/// <summary>
	/// Held by every read and write method for the whole request and reply, and by A6_ABS while it
	/// changes port settings, so only one exchange uses the line at a time and settings cannot
	/// change mid-exchange.
	/// </summary>
	public object Lock = new object();

	/// <summary>
	/// Settings not given as parameters default to 9600 baud, no parity, 8 data bits and one stop
	/// bit; the body assigns the same values again after the base SerialPort constructor has
	/// received them.
	/// </summary>
	public ModbusRTU(string portName)
		: base(portName, 9600, Parity.None, 8, StopBits.One)
	{
		XoB4I3bKEkj1JteqvZ.okyGxZX5UFafZ6h7U1.QbdevVdzZxHbh();
		NewLine = ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(54);
		PortName = portName;
		BaudRate = 9600;
		Parity = Parity.None;
		DataBits = 8;
		StopBits = StopBits.One;
		Time = new PLC_Timer(ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(2740), 1);
	}

	/// <summary>
	/// Same as the one-argument constructor but with the given baud rate.
	/// </summary>
	public ModbusRTU(string portName, int baudRate)
		: base(portName, baudRate, Parity.None, 8, StopBits.One)
	{
		XoB4I3bKEkj1JteqvZ.okyGxZX5UFafZ6h7U1.QbdevVdzZxHbh();
		NewLine = ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(54);
		PortName = portName;
		BaudRate = baudRate;
		Parity = Parity.None;
		DataBits = 8;
		StopBits = StopBits.One;
		Time = new PLC_Timer(ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(2740), 1);
	}

	/// <summary>
	/// Adds a chosen parity; data bits and stop bits keep their defaults.
	/// </summary>
	public ModbusRTU(string portName, int baudRate, Parity parity)
		: base(portName, baudRate, parity, 8, StopBits.One)
	{
		XoB4I3bKEkj1JteqvZ.okyGxZX5UFafZ6h7U1.QbdevVdzZxHbh();
		NewLine = ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(54);
		PortName = portName;
		BaudRate = baudRate;
		Parity = parity;
		DataBits = 8;
		StopBits = StopBits.One;
		Time = new PLC_Timer(ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(2740), 1);
	}

	/// <summary>
	/// Adds a chosen data-bit count; the stop bits stay at one.
	/// </summary>
	public ModbusRTU(string portName, int baudRate, Parity parity, int dataBits)
		: base(portName, baudRate, parity, dataBits, StopBits.One)
	{
		XoB4I3bKEkj1JteqvZ.okyGxZX5UFafZ6h7U1.QbdevVdzZxHbh();
		NewLine = ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(54);
		PortName = portName;
		BaudRate = baudRate;
		Parity = parity;
		DataBits = dataBits;
		StopBits = StopBits.One;
		Time = new PLC_Timer(ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(2740), 1);
	}

	/// <summary>
	/// The fullest overload, where every serial setting comes from the caller.
	/// </summary>
	public ModbusRTU(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
		: base(portName, baudRate, parity, dataBits, stopBits)
	{
		XoB4I3bKEkj1JteqvZ.okyGxZX5UFafZ6h7U1.QbdevVdzZxHbh();
		NewLine = ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(54);
		PortName = portName;
		BaudRate = baudRate;
		Parity = parity;
		DataBits = dataBits;
		StopBits = stopBits;
		Time = new PLC_Timer(ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(2740), 1);
	}

	/// <summary>
	/// Reopens the port so the timeouts take effect on a fresh open. Any failure, such as a missing
	/// or busy port, is shown in a message box instead of being thrown, so callers must check
	/// IsOpen to learn whether it worked.
	/// </summary>
	public void ModbusOpen()
	{
		try
		{
			if (base.IsOpen)
			{
				// SerialPort.Open throws if the port is already open, so it is closed first.
				Close();
			}
			ReadTimeout = DefaultTimeout;
			WriteTimeout = DefaultTimeout;
			Open();
			Time.Start();
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.ToString(), ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(2762));
		}
	}

	/// <summary>
	/// Every transaction calls this before polling for the reply; exceptions from Open, Read or
	/// Write propagate to the caller, whose catch turns them into an alarm.
	/// </summary>
	public void SendDataMethod(byte[] data)
	{
		if (!base.IsOpen)
		{
			// Opening here bypasses ModbusOpen, so on this path the timeouts are not set and Time
			// is not started.
			Open();
		}
		// Discards bytes left from an earlier exchange so they cannot be taken as the reply to
		// this request.
		if (base.BytesToRead > 0)
		{
			byte[] buffer = new byte[base.BytesToRead];
			Read(buffer, 0, buffer.Length);
		}
		Write(data, 0, data.Length);
		Thread.Sleep(SlaveWaitMilliseconds);
	}

	/// <summary>
	/// Compares slave address and function code only. A Modbus exception reply sets the high bit of
	/// the function code (for example 0x03 becomes 0x83), so it fails here. Callers reach this only
	/// after at least two bytes are read.
	/// </summary>
	private bool IsMatchingResponse(byte[] request, byte[] response)
	{
		if (request[0] != response[0])
		{
			return false;
		}
		if (request[1] != response[1])
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Sends the request, then polls up to 1000 times with a 1 ms sleep for the reply; on timeout,
	/// mismatch or exception it returns an empty BitArray and sets Alarm with this slave's address.
	/// </summary>
	public BitArray ReadCoils(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
	{
		lock (Lock)
		{
			try
			{
				byte[] request = BuildReadRequest(slaveAddress, ReadFunctionCode.ReadCoils, startAddress, numberOfPoints);
				SendDataMethod(request);
				for (int i = 0; i < 1000; i++)
				{
					// Threshold is address, function code and byte count plus one byte per eight
					// points, rounded up: 10 coils need (10 + 7) / 8 + 3 = 5 bytes. Whatever has
					// arrived by then is read, CRC bytes included if present.
					if (base.BytesToRead >= (numberOfPoints + 7) / 8 + 3)
					{
						byte[] response = new byte[base.BytesToRead];
						Read(response, 0, response.Length);
						if (!IsMatchingResponse(request, response))
						{
							Alarm = true;
							AlarmID = slaveAddress;
							return new BitArray(0);
						}
						// ParseBits ignores bytes past the byte count, such as the CRC.
						BitArray result = ParseBits(response);
						Alarm = false;
						AlarmID = 0;
						return result;
					}
					Thread.Sleep(1);
				}
				Alarm = true;
				AlarmID = slaveAddress;
				return new BitArray(0);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				Console.WriteLine(ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(2788));
				Alarm = true;
				AlarmID = slaveAddress;
				return new BitArray(0);
			}
		}
	}

	/// <summary>
	/// Same flow as ReadCoils, with the discrete-inputs function code.
	/// </summary>
	public BitArray ReadInputs(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
	{
		lock (Lock)
		{
			try
			{
				byte[] request = BuildReadRequest(slaveAddress, ReadFunctionCode.ReadInputs, startAddress, numberOfPoints);
				SendDataMethod(request);
				for (int i = 0; i < 1000; i++)
				{
					if (base.BytesToRead >= (numberOfPoints + 7) / 8 + 3)
					{
						byte[] response = new byte[base.BytesToRead];
						Read(response, 0, response.Length);
						if (!IsMatchingResponse(request, response))
						{
							Alarm = true;
							AlarmID = slaveAddress;
							return new BitArray(0);
						}
						BitArray result = ParseBits(response);
						Alarm = false;
						AlarmID = 0;
						return result;
					}
					Thread.Sleep(1);
				}
				Alarm = true;
				AlarmID = slaveAddress;
				return new BitArray(0);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				Console.WriteLine(ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(2818));
				Alarm = true;
				AlarmID = slaveAddress;
				return new BitArray(0);
			}
		}
	}

	/// <summary>
	/// Same polling flow as ReadCoils but returns 16-bit registers, or an empty array on any
	/// failure.
	/// </summary>
	public ushort[] ReadInputRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
	{
		lock (Lock)
		{
			try
			{
				byte[] request = BuildReadRequest(slaveAddress, ReadFunctionCode.ReadInputRegisters, startAddress, numberOfPoints);
				SendDataMethod(request);
				for (int i = 0; i < 1000; i++)
				{
					// Two bytes per register plus three header bytes: 4 registers need 4 * 2 + 3 =
					// 11 bytes.
					if (base.BytesToRead >= numberOfPoints * 2 + 3)
					{
						byte[] response = new byte[base.BytesToRead];
						Read(response, 0, response.Length);
						if (IsMatchingResponse(request, response))
						{
							List<ushort> registers = ParseRegisters(response);
							Alarm = false;
							AlarmID = 0;
							return registers.ToArray();
						}
						Alarm = true;
						AlarmID = slaveAddress;
						return new ushort[0];
					}
					Thread.Sleep(1);
				}
				Alarm = true;
				AlarmID = slaveAddress;
				return new ushort[0];
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				Console.WriteLine(ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(2850));
				Alarm = true;
				AlarmID = slaveAddress;
				return new ushort[0];
			}
		}
	}

	/// <summary>
	/// Identical to ReadInputRegisters except for the function code.
	/// </summary>
	public ushort[] ReadHoldingRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
	{
		lock (Lock)
		{
			try
			{
				byte[] request = BuildReadRequest(slaveAddress, ReadFunctionCode.ReadHoldingRegisters, startAddress, numberOfPoints);
				SendDataMethod(request);
				for (int i = 0; i < 1000; i++)
				{
					if (base.BytesToRead >= numberOfPoints * 2 + 3)
					{
						byte[] response = new byte[base.BytesToRead];
						Read(response, 0, response.Length);
						if (IsMatchingResponse(request, response))
						{
							List<ushort> registers = ParseRegisters(response);
							Alarm = false;
							AlarmID = 0;
							return registers.ToArray();
						}
						Alarm = true;
						AlarmID = slaveAddress;
						return new ushort[0];
					}
					Thread.Sleep(1);
				}
				Alarm = true;
				AlarmID = slaveAddress;
				return new ushort[0];
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				Console.WriteLine(ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(2850));
				Alarm = true;
				AlarmID = slaveAddress;
				return new ushort[0];
			}
		}
	}

	/// <summary>
	/// Success needs only two reply bytes whose address and function code match; the echoed coil
	/// address and value are not compared.
	/// </summary>
	public bool WriteSingleCoil(byte slaveAddress, ushort startAddress, bool value)
	{
		lock (Lock)
		{
			try
			{
				byte[] request = BuildWriteSingleCoil(slaveAddress, startAddress, value);
				SendDataMethod(request);
				for (int i = 0; i < 1000; i++)
				{
					// More than one byte is enough for IsMatchingResponse to compare.
					if (base.BytesToRead > 1)
					{
						byte[] response = new byte[base.BytesToRead];
						Read(response, 0, response.Length);
						if (!IsMatchingResponse(request, response))
						{
							// The mismatching bytes are already consumed; polling resumes at once
							// without the 1 ms sleep, and the iteration still counts toward the
							// 1000.
							continue;
						}
						Alarm = false;
						AlarmID = 0;
						return true;
					}
					Thread.Sleep(1);
				}
				Alarm = true;
				AlarmID = slaveAddress;
				return false;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				Console.WriteLine(ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(2788));
				Alarm = true;
				AlarmID = slaveAddress;
				return false;
			}
		}
	}

	/// <summary>
	/// Same reply handling as WriteSingleCoil; exceptions thrown while BuildWriteMultipleCoils
	/// builds the frame land in the catch below.
	/// </summary>
	public bool WriteMultipleCoils(byte slaveAddress, ushort startAddress, bool[] data)
	{
		lock (Lock)
		{
			try
			{
				byte[] request = BuildWriteMultipleCoils(slaveAddress, startAddress, data);
				SendDataMethod(request);
				for (int i = 0; i < 1000; i++)
				{
					if (base.BytesToRead > 1)
					{
						byte[] response = new byte[base.BytesToRead];
						Read(response, 0, response.Length);
						if (!IsMatchingResponse(request, response))
						{
							continue;
						}
						Alarm = false;
						AlarmID = 0;
						return true;
					}
					Thread.Sleep(1);
				}
				Alarm = true;
				AlarmID = slaveAddress;
				return false;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				Console.WriteLine(ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(2788));
				Alarm = true;
				AlarmID = slaveAddress;
				return false;
			}
		}
	}

	/// <summary>
	/// Same reply handling as WriteSingleCoil, with an 8-byte register frame.
	/// </summary>
	public bool WriteSingleRegister(byte slaveAddress, ushort startAddress, ushort value)
	{
		lock (Lock)
		{
			try
			{
				byte[] request = BuildWriteSingleRegister(slaveAddress, startAddress, value);
				SendDataMethod(request);
				for (int i = 0; i < 1000; i++)
				{
					if (base.BytesToRead > 1)
					{
						byte[] response = new byte[base.BytesToRead];
						Read(response, 0, response.Length);
						if (!IsMatchingResponse(request, response))
						{
							continue;
						}
						Alarm = false;
						AlarmID = 0;
						return true;
					}
					Thread.Sleep(1);
				}
				Alarm = true;
				AlarmID = slaveAddress;
				return false;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				Console.WriteLine(ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(2902));
				Alarm = true;
				AlarmID = slaveAddress;
				return false;
			}
		}
	}

	/// <summary>
	/// Same reply handling; more than 127 registers make BuildWriteMultipleRegisters throw an
	/// OverflowException, which the catch turns into an alarm and false.
	/// </summary>
	public bool WriteMultipleRegisters(byte slaveAddress, ushort startAddress, ushort[] data)
	{
		lock (Lock)
		{
			try
			{
				byte[] request = BuildWriteMultipleRegisters(slaveAddress, startAddress, data);
				SendDataMethod(request);
				for (int i = 0; i < 1000; i++)
				{
					if (base.BytesToRead > 1)
					{
						byte[] response = new byte[base.BytesToRead];
						Read(response, 0, response.Length);
						if (!IsMatchingResponse(request, response))
						{
							continue;
						}
						Alarm = false;
						AlarmID = 0;
						return true;
					}
					Thread.Sleep(1);
				}
				Alarm = true;
				AlarmID = slaveAddress;
				return false;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				Console.WriteLine(ArINp1rN63qU7o9vlH.PQ6olKnVRt28EhGOPJ.pqACblLvBu(2902));
				Alarm = true;
				AlarmID = slaveAddress;
				return false;
			}
		}
	}

	/// <summary>
	/// Delegates unchanged to BuildReadFrame.
	/// </summary>
	private static byte[] BuildReadRequest(byte slaveAddress, ReadFunctionCode functionCode, ushort startAddress, ushort numberOfPoints)
	{
		return BuildReadFrame(slaveAddress, functionCode, startAddress, numberOfPoints);
	}

	/// <summary>
	/// Picks the builder for a write function code and casts value to what it needs: bool, anything
	/// Convert.ToUInt16 accepts, IEnumerable&lt;bool&gt; or IEnumerable&lt;ushort&gt;. A wrong type
	/// throws InvalidCastException and an unknown code returns null.
	/// </summary>
	private static byte[] BuildWriteRequest(byte slaveAddress, WriteFunctionCode functionCode, ushort startAddress, object value)
	{
		switch (functionCode)
		{
		case WriteFunctionCode.WriteSingleCoil:
			return BuildWriteSingleCoil(slaveAddress, startAddress, (bool)value);
		case WriteFunctionCode.WriteSingleRegister:
			return BuildWriteSingleRegister(slaveAddress, startAddress, Convert.ToUInt16(value));
		case WriteFunctionCode.WriteMultipleCoils:
			return BuildWriteMultipleCoils(slaveAddress, startAddress, (IEnumerable<bool>)value);
		case WriteFunctionCode.WriteMultipleRegisters:
			return BuildWriteMultipleRegisters(slaveAddress, startAddress, (IEnumerable<ushort>)value);
		default:
			return null;
		}
	}

	/// <summary>
	/// Produces 8 bytes: address, function code, start and quantity each high byte first, then the
	/// CRC. Start 0x0010 with 3 points places 0x00 0x10 0x00 0x03 after the first two bytes.
	/// </summary>
	private static byte[] BuildReadFrame(byte slaveAddress, ReadFunctionCode functionCode, ushort startAddress, ushort numberOfPoints)
	{
		List<byte> frame = new List<byte>
		{
			slaveAddress,
			(byte)functionCode
		};
		byte[] address = BitConverter.GetBytes(startAddress);
		byte[] quantity = BitConverter.GetBytes(numberOfPoints);
		// BitConverter gives host byte order; reversing on little-endian hosts yields the
		// big-endian order Modbus uses for these fields.
		if (BitConverter.IsLittleEndian)
		{
			Array.Reverse(address);
			Array.Reverse(quantity);
		}
		frame.AddRange(address);
		frame.AddRange(quantity);
		frame.AddRange(CRC16(frame));
		return frame.ToArray();
	}

	private static byte[] BuildWriteSingleCoil(byte slaveAddress, ushort startAddress, bool value)
	{
		List<byte> frame = new List<byte>
		{
			slaveAddress,
			(byte)WriteFunctionCode.WriteSingleCoil
		};
		byte[] address = BitConverter.GetBytes(startAddress);
		if (BitConverter.IsLittleEndian)
		{
			Array.Reverse(address);
		}
		frame.Add(address[0]);
		frame.Add(address[1]);
		// Modbus encodes ON as 0xFF00 and OFF as 0x0000, so the high byte carries the state and
		// the low byte is always 0.
		frame.Add((byte)(value ? byte.MaxValue : 0));
		frame.Add(0);
		// The CRC covers the six bytes before it, giving an 8-byte frame.
		return frame.ToArray().Concat(CRC16(frame)).ToArray();
	}

	private static byte[] BuildWriteSingleRegister(byte slaveAddress, ushort startAddress, ushort value)
	{
		byte[] address = BitConverter.GetBytes(startAddress);
		byte[] valueBytes = BitConverter.GetBytes(value);
		if (BitConverter.IsLittleEndian)
		{
			Array.Reverse(address);
			Array.Reverse(valueBytes);
		}
		byte[] frame = new byte[2] { slaveAddress, (byte)WriteFunctionCode.WriteSingleRegister };
		// Frame so far is address, function code, two address bytes and two value bytes; writing
		// 0x1234 appends 0x12 then 0x34.
		frame = frame.Concat(address.Concat(valueBytes).ToArray()).ToArray();
		return frame.Concat(CRC16(frame)).ToArray();
	}

	private static byte[] BuildWriteMultipleCoils(byte slaveAddress, ushort startAddress, IEnumerable<bool> values)
	{
		List<byte> frame = new List<byte>
		{
			slaveAddress,
			(byte)WriteFunctionCode.WriteMultipleCoils
		};
		byte[] address = BitConverter.GetBytes(startAddress);
		// Convert.ToInt16 throws OverflowException above 32767 values.
		byte[] quantity = BitConverter.GetBytes(Convert.ToInt16(values.Count()));
		if (BitConverter.IsLittleEndian)
		{
			Array.Reverse(address);
			Array.Reverse(quantity);
		}
		frame.Add(address[0]);
		frame.Add(address[1]);
		frame.Add(quantity[0]);
		frame.Add(quantity[1]);
		List<byte> packed = new List<byte>();
		// Packs eight values per byte. For 10 values, i = 0 packs values 0–7 and i = 8 packs
		// values 8–9, giving 2 data bytes and a quantity of 10.
		for (int i = 0; i < values.Count(); i += 8)
		{
			List<bool> bits = values.Skip(i).Take(8).ToList();
			// Only the last group can be short; it holds values.Count() % 8 items, which land in
			// the low bits of the final byte.
			if (bits.Count != 8)
			{
				int count = values.Count() % 8;
				bits = values.Skip(i).Take(count).ToList();
			}
			byte packedByte = PackBits(bits);
			packed.Add(packedByte);
		}
		// Number of packed data bytes that follow, as the Modbus frame requires.
		byte byteCount = (byte)packed.Count;
		frame.Add(byteCount);
		frame.AddRange(packed);
		return frame.ToArray().Concat(CRC16(frame).ToArray()).ToArray();
	}

	private static byte[] BuildWriteMultipleRegisters(byte slaveAddress, ushort startAddress, IEnumerable<ushort> values)
	{
		List<byte> frame = new List<byte>
		{
			slaveAddress,
			(byte)WriteFunctionCode.WriteMultipleRegisters
		};
		byte[] address = BitConverter.GetBytes(startAddress);
		byte[] quantity = BitConverter.GetBytes(Convert.ToInt16(values.Count()));
		if (BitConverter.IsLittleEndian)
		{
			Array.Reverse(address);
			Array.Reverse(quantity);
		}
		frame.AddRange(address);
		frame.AddRange(quantity);
		List<byte> data = new List<byte>();
		foreach (ushort register in values)
		{
			byte[] registerBytes = BitConverter.GetBytes(register);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(registerBytes);
			}
			data.AddRange(registerBytes);
		}
		// Two bytes per register; Convert.ToByte throws OverflowException once this passes 255,
		// which is above 127 registers.
		byte byteCount = Convert.ToByte(data.Count);
		frame.Add(byteCount);
		frame.AddRange(data);
		return frame.ToArray().Concat(CRC16(frame).ToArray()).ToArray();
	}

	/// <summary>
	/// First value goes to bit 0: [true, false, true] packs to 0x05, matching the Modbus order
	/// where the lowest-addressed coil sits in the least significant bit. Fewer than eight values
	/// leave the upper bits 0.
	/// </summary>
	private static byte PackBits(IEnumerable<bool> bits)
	{
		byte packed = 0;
		int bit = 0;
		foreach (bool value in bits)
		{
			if (value)
			{
				packed |= (byte)(1 << bit);
			}
			bit++;
		}
		return packed;
	}

	private static BitArray ParseBits(byte[] response)
	{
		// response[2] is the byte count. BitArray puts bit 0 of the first data byte at index 0, so
		// index i is point start + i. The length is a multiple of 8, so 10 coils give 16 entries,
		// the last 6 being padding.
		return new BitArray(response.Skip(3).Take(response[2]).ToArray());
	}

	/// <summary>
	/// Reads byteCount / 2 registers starting at offset 3. Each big-endian pair is swapped before
	/// BitConverter.ToUInt16, so on a little-endian host 0x12 0x34 becomes 0x1234.
	/// </summary>
	private static List<ushort> ParseRegisters(byte[] response)
	{
		List<ushort> registers = new List<ushort>();
		int byteCount = response[2];
		for (int i = 3; i < byteCount + 3; i += 2)
		{
			byte[] value = new byte[2]
			{
				response[i + 1],
				response[i]
			};
			registers.Add(BitConverter.ToUInt16(value, 0));
		}
		return registers;
	}

	/// <summary>
	/// Modbus CRC-16: start at 0xFFFF, XOR in each byte, then shift right eight times, XORing
	/// 0xA001 whenever the bit shifted out is 1. On little-endian hosts the result comes back low
	/// byte first, the order appended to RTU frames. Empty input returns two zero bytes.
	/// </summary>
	public static byte[] CRC16(byte[] data)
	{
		if (data.Length > 0)
		{
			ushort crc = ushort.MaxValue;
			for (int i = 0; i < data.Length; i++)
			{
				crc ^= data[i];
				for (int j = 0; j < 8; j++)
				{
					crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
				}
			}
			byte hi = (byte)((crc & 0xFF00) >> 8);
			byte lo = (byte)(crc & 0xFF);
			if (BitConverter.IsLittleEndian)
			{
				return new byte[2] { lo, hi };
			}
			return new byte[2] { hi, lo };
		}
		return new byte[2];
	}

	/// <summary>
	/// Same computation for a List&lt;byte&gt;, used by the builders that assemble their frame in a
	/// list.
	/// </summary>
	public static byte[] CRC16(List<byte> data)
	{
		if (data.Count > 0)
		{
			ushort crc = ushort.MaxValue;
			for (int i = 0; i < data.Count; i++)
			{
				crc ^= data[i];
				for (int j = 0; j < 8; j++)
				{
					crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
				}
			}
			byte hi = (byte)((crc & 0xFF00) >> 8);
			byte lo = (byte)(crc & 0xFF);
			if (BitConverter.IsLittleEndian)
			{
				return new byte[2] { lo, hi };
			}
			return new byte[2] { hi, lo };
		}
		return new byte[2];
	}
}
