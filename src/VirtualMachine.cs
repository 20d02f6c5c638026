/*
 * Holds one virtual machine's name, managed object reference, counter description and last
 * collected counter value as plain get/set properties with no checks. FormMain reads Name and
 * CounterValue from CurrentVirtualMachines.
 */
using System;
using Vim25Api;

namespace vSphereDataCollector {
    public class VirtualMachine {
        private String vmName;
        private ManagedObjectReference vmMor;
        private PerfCounterInfo perfCounterInfo;
        private Double counterValue;

        public String Name {
            get { return vmName; }
            set { vmName = value; }
        }

        public ManagedObjectReference Mor {
            get { return vmMor; }
            set { vmMor = value; }
        }

        public PerfCounterInfo CounterInfo {
            get { return perfCounterInfo; }
            set { perfCounterInfo = value; }
        }

        public Double CounterValue {
            get { return counterValue; }
            set { counterValue = value; }
        }
    }
}
