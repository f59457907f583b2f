// Stand-in for the OpenHardwareMonitor library's interfaces and enums (namespace
// OpenHardwareMonitor.Hardware), with only the members 033_Dranetia calls.
namespace OpenHardwareMonitor.Hardware
{
    public delegate void HardwareEventHandler(IHardware hardware);

    // Same member order as the library: 033's own SensorType is compared to this one by value.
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
        Data
    }

    public enum HardwareType
    {
        Mainboard,
        SuperIO,
        CPU,
        RAM,
        GpuNvidia,
        GpuAti,
        TBalancer,
        Heatmaster,
        HDD
    }

    public interface IVisitor
    {
        void VisitComputer(IComputer computer);
        void VisitHardware(IHardware hardware);
        void VisitSensor(ISensor sensor);
        void VisitParameter(IParameter parameter);
    }

    public interface IComputer
    {
        void Accept(IVisitor visitor);
        void Traverse(IVisitor visitor);
    }

    public interface IHardware
    {
        HardwareType HardwareType { get; }
        ISensor[] Sensors { get; }
        IHardware[] SubHardware { get; }
        void Update();
        void Accept(IVisitor visitor);
    }

    public interface ISensor
    {
        SensorType SensorType { get; }
        float? Value { get; }
    }

    // The stand-in's sensors carry no parameters; the type is here for IVisitor.
    public interface IParameter
    {
    }
}
