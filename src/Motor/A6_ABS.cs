/*
 * Pairs a shared ModbusRTU with the serial settings one device needs, defaulting to 9600 baud, 8
 * data bits, one stop bit and even parity. SyncPortSettings copies those settings onto Master
 * under Master.Lock, and Alm reports Master's alarm state.
 */
using IxroNix.Communication.Modbus;
using System.IO.Ports;
namespace IxroNix.Communication.Motor;

public class A6_ABS
{
	public ModbusRTU Master;

	public int BaudRate = 9600;

	public int DataBits = 8;

	public StopBits StopBits = StopBits.One;

	public Parity Parity = Parity.Even;

	public readonly int Bit;

	/// <summary>
	/// Reflects the last transaction on Master, whichever slave it addressed.
	/// </summary>
	public bool Alm
	{
		get
		{
			return Master.Alarm;
		}
	}

	public A6_ABS(ModbusRTU Master, int Bit = 23, int BaudRate = 9600, int DataBits = 8, StopBits StopBits = StopBits.One, Parity Parity = Parity.Even)
	{
		XoB4I3bKEkj1JteqvZ.okyGxZX5UFafZ6h7U1.QbdevVdzZxHbh();
		this.Master = Master;
		this.Bit = Bit;
		this.BaudRate = BaudRate;
		this.DataBits = DataBits;
		this.StopBits = StopBits;
		this.Parity = Parity;
	}

	/// <summary>
	/// Holds Master.Lock so the port settings change only between transactions, and assigns only
	/// the values that differ.
	/// </summary>
	private void SyncPortSettings()
	{
		lock (Master.Lock)
		{
			if (Master.BaudRate != BaudRate)
			{
				Master.BaudRate = BaudRate;
			}
			if (Master.DataBits != DataBits)
			{
				Master.DataBits = DataBits;
			}
			if (Master.StopBits != StopBits)
			{
				Master.StopBits = StopBits;
			}
			if (Master.Parity != Parity)
			{
				Master.Parity = Parity;
			}
		}
	}
}
