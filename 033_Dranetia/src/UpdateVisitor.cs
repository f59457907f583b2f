/*
 * Refreshes readings by calling Update on each hardware item reached and recursing through its
 * sub-hardware, starting from a computer or single item; sensors and parameters are ignored.
 */
using OpenHardwareMonitor.Hardware;

namespace Dranetia {
    internal class UpdateVisitor : IVisitor {

        public void VisitComputer(IComputer computer) {
            computer.Traverse(this);
        }

        public void VisitHardware(IHardware hardware) {
            hardware.Update();
            IHardware[] subs = hardware.SubHardware;
            foreach (IHardware sub in subs) {
                sub.Accept(this);
            }
        }

        public void VisitSensor(ISensor sensor) { }

        public void VisitParameter(IParameter parameter) { }
    }
}
