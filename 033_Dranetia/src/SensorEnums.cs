using System;

namespace Dranetia {
	/// <summary>
	/// Flags values so categories can be combined; All is the union of every category.
	/// </summary>
	[Flags]
	public enum Sensors {
		None = 0,
		CPU = 1,
		FanController = 2,
		GPU = 4,
		HDD = 8,
		MainBoard = 16,
		RAM = 32,
		All = CPU | FanController | GPU | HDD | MainBoard | RAM
	}

	/// <summary>
	/// Enum of different sensor types contained within OpenHardware monitor 
	/// </summary>
	public enum SensorType
	{
		Voltage,
		Clock,
		Temperature,
		Load,
		Fan,
		Flow,
		Control,
		Level,
		Factor,
		Power,
		Data,
	}
}
