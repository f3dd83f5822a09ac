// Stand-in for LibreHardwareMonitorLib (namespace LibreHardwareMonitor.Hardware), which no
// registry serves and which reads the PC's sensor hardware. It holds only the members that
// GetCPUTemp calls. It reports the hardware and sensors listed in an XML file named by the
// environment variable LHM_SENSORS_FILE (or the appSettings key of the same name):
//   <Computer>
//     <Hardware Type="Cpu" Name="...">
//       <Sensor Type="Temperature" Name="CPU Package" Value="48.5"/>
//       <Hardware Type="SuperIO" Name="..."> ...sub-hardware... </Hardware>
//     </Hardware>
//   </Computer>
// With no file there is no hardware. Update() reads the values again from the file.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace LibreHardwareMonitor.Hardware
{
    public enum HardwareType { Cpu, Memory, Motherboard, SuperIO, GpuNvidia, GpuAmd, GpuIntel, Network, Storage, Psu, Cooler }

    public enum SensorType { Voltage, Current, Power, Clock, Temperature, Load, Frequency, Fan, Flow, Control, Level, Factor, Data, SmallData, Throughput }

    public interface IParameter { }

    public interface ISensor
    {
        SensorType SensorType { get; }
        string Name { get; }
        float? Value { get; }
    }

    public interface IHardware
    {
        HardwareType HardwareType { get; }
        string Name { get; }
        ISensor[] Sensors { get; }
        IHardware[] SubHardware { get; }
        void Update();
        void Accept(IVisitor visitor);
    }

    public interface IComputer
    {
        void Traverse(IVisitor visitor);
    }

    public interface IVisitor
    {
        void VisitComputer(IComputer computer);
        void VisitHardware(IHardware hardware);
        void VisitSensor(ISensor sensor);
        void VisitParameter(IParameter parameter);
    }

    public class Computer : IComputer
    {
        public const string SensorsSetting = "LHM_SENSORS_FILE";
        private List<IHardware> all = new List<IHardware>();

        public bool IsCpuEnabled { get; set; }
        public bool IsControllerEnabled { get; set; }
        public bool IsGpuEnabled { get; set; }
        public bool IsMemoryEnabled { get; set; }
        public bool IsMotherboardEnabled { get; set; }
        public bool IsPsuEnabled { get; set; }
        public bool IsStorageEnabled { get; set; }
        public bool IsNetworkEnabled { get; set; }

        /// <summary>The listed hardware whose group is switched on.</summary>
        public IList<IHardware> Hardware => all.Where(h => IsEnabled(h.HardwareType)).ToList();

        internal static string SensorsFile
        {
            get
            {
                string file = Environment.GetEnvironmentVariable(SensorsSetting);
                return string.IsNullOrEmpty(file) ? ConfigurationManager.AppSettings[SensorsSetting] : file;
            }
        }

        /// <summary>
        /// The hardware list is read from the XML file, and an unset or missing file gives no
        /// hardware; the library instead detects the machine's own devices.
        /// </summary>
        public void Open()
        {
            string file = SensorsFile;
            all = string.IsNullOrEmpty(file) || !File.Exists(file)
                ? new List<IHardware>()
                : XDocument.Load(file).Root.Elements("Hardware").Select((e, i) => (IHardware)new ListedHardware(e, i.ToString())).ToList();
        }

        public void Close()
        {
            all = new List<IHardware>();
        }

        public void Accept(IVisitor visitor)
        {
            visitor.VisitComputer(this);
        }

        public void Traverse(IVisitor visitor)
        {
            foreach (var hardware in Hardware)
                hardware.Accept(visitor);
        }

        private bool IsEnabled(HardwareType type)
        {
            switch (type)
            {
                case HardwareType.Cpu: return IsCpuEnabled;
                case HardwareType.Memory: return IsMemoryEnabled;
                case HardwareType.Motherboard: return IsMotherboardEnabled;
                case HardwareType.GpuNvidia:
                case HardwareType.GpuAmd:
                case HardwareType.GpuIntel: return IsGpuEnabled;
                case HardwareType.Network: return IsNetworkEnabled;
                case HardwareType.Storage: return IsStorageEnabled;
                case HardwareType.Psu: return IsPsuEnabled;
                default: return IsControllerEnabled;
            }
        }
    }

    internal class ListedSensor : ISensor
    {
        public SensorType SensorType { get; set; }
        public string Name { get; set; }
        public float? Value { get; set; }

        internal static float? Parse(string value)
        {
            return string.IsNullOrEmpty(value) ? (float?)null : float.Parse(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>One Hardware element of the file; its path of positions finds it again on Update.</summary>
    internal class ListedHardware : IHardware
    {
        private readonly string path;

        public ListedHardware(XElement element, string path)
        {
            this.path = path;
            HardwareType = (HardwareType)Enum.Parse(typeof(HardwareType), (string)element.Attribute("Type"));
            Name = (string)element.Attribute("Name");
            Sensors = Read(element);
            SubHardware = element.Elements("Hardware").Select((e, i) => (IHardware)new ListedHardware(e, path + "/" + i)).ToArray();
        }

        public HardwareType HardwareType { get; }
        public string Name { get; }
        public ISensor[] Sensors { get; private set; }
        public IHardware[] SubHardware { get; }

        private static ISensor[] Read(XElement element)
        {
            return element.Elements("Sensor").Select(s => (ISensor)new ListedSensor
            {
                SensorType = (SensorType)Enum.Parse(typeof(SensorType), (string)s.Attribute("Type")),
                Name = (string)s.Attribute("Name"),
                Value = ListedSensor.Parse((string)s.Attribute("Value"))
            }).ToArray();
        }

        /// <summary>
        /// The sensors are read again from the file, where this element is found by its position
        /// path, such as "0/1" for the second sub-hardware of the first Hardware. The library
        /// instead reads current values from the device.
        /// </summary>
        public void Update()
        {
            string file = Computer.SensorsFile;
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                return;
            XElement element = XDocument.Load(file).Root;
            foreach (string index in path.Split('/'))
                element = element?.Elements("Hardware").ElementAtOrDefault(int.Parse(index));
            if (element != null)
                Sensors = Read(element);
        }

        public void Accept(IVisitor visitor)
        {
            visitor.VisitHardware(this);
        }
    }
}
