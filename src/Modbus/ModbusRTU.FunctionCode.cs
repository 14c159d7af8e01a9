/*
 * Names the standard Modbus function codes by number, split into codes that read and codes that
 * write.
 */
namespace IxroNix.Communication.Modbus;

public partial class ModbusRTU
{
	public enum ReadFunctionCode : byte
	{
		ReadCoils = 1,
		ReadInputs = 2,
		ReadHoldingRegisters = 3,
		ReadInputRegisters = 4
	}

	public enum WriteFunctionCode : byte
	{
		WriteSingleCoil = 5,
		WriteSingleRegister = 6,
		WriteMultipleCoils = 15,
		WriteMultipleRegisters = 16
	}
}
