/*
 * Declares the panel contract: setting one light or all lights with a color and an off, on or
 * blink state, reading temperatures and their names by index, and sending special function codes.
 */
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

namespace Dranetia.UniversalKeyboard.FrontPanel
{
	public enum LightStates
	{
		Off = 0, On = 1, Blink = 2
	}

	public interface IFrontPanel
	{
		void SetLight(byte lightNumber, byte color, LightStates state);
		void AllLightsOn(byte color);
		void AllLightsOff();
        void AllLightsBlink(byte color);
		void SwitchToDownload();
		float GetTemperature(int index);
		string GetTemperatureNameFromIndex(int index);
		void SendSpecialFunction(uint function);
		void SendSpecialFunction2(uint function, uint data1, uint data2 );
		int LightCount { get; }
		int MaxColor { get; }
	}
}
