// Stand-in for the data types of the vSphere web services proxy (namespace Vim25Api) that the
// vSphere SDK generates from its WSDL. Only the members that the collector uses; see README.md.
using System;

namespace Vim25Api
{
    public class ManagedObjectReference
    {
        public string type;
        public string Value;
    }

    public class ServiceContent
    {
        public ManagedObjectReference rootFolder;
        public ManagedObjectReference propertyCollector;
        public ManagedObjectReference sessionManager;
        public ManagedObjectReference perfManager;
    }

    public class SelectionSpec
    {
        public string name;
    }

    public class TraversalSpec : SelectionSpec
    {
        public string type;
        public string path;
        public bool skip;
        public SelectionSpec[] selectSet;
    }

    public class PropertySpec
    {
        public string type;
        public bool all;
        public bool allSpecified;
        public string[] pathSet;
    }

    public class ObjectSpec
    {
        public ManagedObjectReference obj;
        public bool skip;
        public SelectionSpec[] selectSet;
    }

    public class PropertyFilterSpec
    {
        public PropertySpec[] propSet;
        public ObjectSpec[] objectSet;
    }

    public class DynamicProperty
    {
        public object val;
    }

    public class ObjectContent
    {
        public ManagedObjectReference obj;
        public DynamicProperty[] propSet;
    }

    public class PerfProviderSummary
    {
        public bool currentSupported;
        public bool summarySupported;
        public int refreshRate;
    }

    public class PerfMetricId
    {
        public int counterId;
        public string instance;
    }

    public class PerfQuerySpec
    {
        public ManagedObjectReference entity;
        public PerfMetricId[] metricId;
        public int maxSample;
        public bool maxSampleSpecified;
        public DateTime startTime;
        public bool startTimeSpecified;
        public DateTime endTime;
        public bool endTimeSpecified;
        public int intervalId;
        public bool intervalIdSpecified;
        public string format;
    }

    /// <summary>
    /// The body is empty in this stub, while the proxy's PerfEntityMetricBase has an entity field
    /// naming the measured object.
    /// </summary>
    public class PerfEntityMetricBase
    {
    }

    public class PerfEntityMetric : PerfEntityMetricBase
    {
        public PerfMetricSeries[] value;
    }

    public class PerfMetricSeries
    {
        public PerfMetricId id;
    }

    public class PerfMetricIntSeries : PerfMetricSeries
    {
        public long[] value;
    }

    public class ElementDescription
    {
        public string key;
    }

    public class PerfCounterInfo
    {
        public int key;
        public ElementDescription groupInfo;
        public ElementDescription nameInfo;
        public ElementDescription unitInfo;
    }
}
