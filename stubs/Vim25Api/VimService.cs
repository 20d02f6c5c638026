// Stand-in for the vSphere web services proxy class VimService and, at the same time, for the
// ESX host behind it: no network is used. The host named in Url is the file
// hosts/<host name>.txt in the program's folder, read again at each call; README.md gives its
// format. Only the calls that the collector makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web.Services.Protocols;

namespace Vim25Api
{
    public class VimService : IDisposable
    {
        private bool loggedOn;

        public string Url { get; set; }

        /// <summary>
        /// Timeout and CookieContainer are stored but never used. In the proxy they set the request
        /// timeout and carry the session cookie, whereas here a call never times out and the
        /// session is only the loggedOn flag of this instance.
        /// </summary>
        public int Timeout { get; set; }

        public CookieContainer CookieContainer { get; set; }

        public void Dispose()
        {
        }

        public ServiceContent RetrieveServiceContent(ManagedObjectReference _this)
        {
            Host host = Host.Read(Url);
            ServiceContent content = new ServiceContent();
            content.rootFolder = host.Entities[0].Mor;
            content.propertyCollector = Mor("PropertyCollector", "propertyCollector");
            content.sessionManager = Mor("SessionManager", "SessionManager");
            content.perfManager = Mor("PerformanceManager", "PerfMgr");
            return content;
        }

        /// <summary>
        /// This stub returns nothing, whereas the proxy's Login returns a UserSession. Logging on
        /// also sets the flag on this object only, so a second VimService for the same host is not
        /// logged on.
        /// </summary>
        public void Login(ManagedObjectReference _this, string userName, string password, string locale)
        {
            Host host = Host.Read(Url);
            if (userName != host.User || password != host.Password)
            {
                throw new SoapException("Cannot complete login due to an incorrect user name or password.",
                                        SoapException.ClientFaultCode);
            }
            loggedOn = true;
        }

        public void Logout(ManagedObjectReference _this)
        {
            loggedOn = false;
        }

        /// <summary>
        /// The property collector: reports each start object (unless its ObjectSpec skips it) and
        /// each object reached through the TraversalSpecs, where a PropertySpec asks for its type.
        /// </summary>
        public ObjectContent[] RetrieveProperties(ManagedObjectReference _this, PropertyFilterSpec[] specSet)
        {
            // PropertySpec.all is ignored here: only the paths listed in pathSet come back,
            // whereas the real collector returns every property when all is set.
            Host host = Session();
            List<ObjectContent> found = new List<ObjectContent>();
            foreach (PropertyFilterSpec spec in specSet)
            {
                foreach (ObjectSpec os in spec.objectSet)
                {
                    Dictionary<string, TraversalSpec> named = new Dictionary<string, TraversalSpec>();
                    foreach (SelectionSpec ss in os.selectSet ?? new SelectionSpec[0])
                    {
                        if (ss is TraversalSpec && ss.name != null)
                        {
                            named[ss.name] = (TraversalSpec)ss;
                        }
                    }
                    Visit(host.Find(os.obj), !os.skip, os.selectSet, named, spec.propSet, new HashSet<Entity>(), found);
                }
            }
            return found.ToArray();
        }

        public PerfProviderSummary QueryPerfProviderSummary(ManagedObjectReference _this, ManagedObjectReference entity)
        {
            Session();
            PerfProviderSummary summary = new PerfProviderSummary();
            // These are fixed values: only the entity's type decides currentSupported,
            // summarySupported stays false and refreshRate is always 20, whereas the real call
            // reports what the server holds for that entity.
            summary.currentSupported = entity.type == "VirtualMachine" || entity.type == "HostSystem";
            summary.refreshRate = 20;
            return summary;
        }

        public DateTime CurrentTime(ManagedObjectReference _this)
        {
            Session();
            // This is the local clock, whereas the real call returns the server's time.
            return DateTime.Now;
        }

        public PerfMetricId[] QueryAvailablePerfMetric(ManagedObjectReference _this, ManagedObjectReference entity,
                                                       DateTime beginTime, bool beginTimeSpecified,
                                                       DateTime endTime, bool endTimeSpecified,
                                                       int intervalId, bool intervalIdSpecified)
        {
            // The time range and interval are ignored, and instance is always empty.
            Host host = Session();
            List<PerfMetricId> ids = new List<PerfMetricId>();
            foreach (KeyValuePair<string, long> reading in host.Find(entity).Readings)
            {
                PerfMetricId id = new PerfMetricId();
                id.counterId = host.CounterKey(reading.Key);
                id.instance = "";
                ids.Add(id);
            }
            return ids.ToArray();
        }

        public PerfEntityMetricBase[] QueryPerf(ManagedObjectReference _this, PerfQuerySpec[] querySpec)
        {
            // This stub gives one sample per matching reading and ignores the spec's times,
            // interval, maxSample and format.
            Host host = Session();
            List<PerfEntityMetricBase> metrics = new List<PerfEntityMetricBase>();
            foreach (PerfQuerySpec spec in querySpec)
            {
                List<PerfMetricSeries> series = new List<PerfMetricSeries>();
                foreach (PerfMetricId id in spec.metricId ?? new PerfMetricId[0])
                {
                    foreach (KeyValuePair<string, long> reading in host.Find(spec.entity).Readings)
                    {
                        if (host.CounterKey(reading.Key) == id.counterId)
                        {
                            PerfMetricIntSeries intSeries = new PerfMetricIntSeries();
                            intSeries.id = id;
                            intSeries.value = new long[] { reading.Value };
                            series.Add(intSeries);
                        }
                    }
                }
                PerfEntityMetric metric = new PerfEntityMetric();
                metric.value = series.ToArray();
                metrics.Add(metric);
            }
            return metrics.ToArray();
        }

        public PerfCounterInfo[] QueryPerfCounter(ManagedObjectReference _this, int[] counterId)
        {
            Host host = Session();
            List<PerfCounterInfo> infos = new List<PerfCounterInfo>();
            foreach (int key in counterId)
            {
                string[] counter = host.Counters[key];
                PerfCounterInfo info = new PerfCounterInfo();
                info.key = key;
                info.groupInfo = Description(counter[0]);
                info.nameInfo = Description(counter[1]);
                info.unitInfo = Description(counter[2]);
                infos.Add(info);
            }
            return infos.ToArray();
        }

        private Host Session()
        {
            if (!loggedOn)
            {
                throw new SoapException("The session is not authenticated.", SoapException.ServerFaultCode);
            }
            return Host.Read(Url);
        }

        private void Visit(Entity entity, bool report, SelectionSpec[] selectSet, Dictionary<string, TraversalSpec> named,
                           PropertySpec[] propSet, HashSet<Entity> visited, List<ObjectContent> found)
        {
            if (!visited.Add(entity))
            {
                return;
            }
            if (report)
            {
                Report(entity, propSet, found);
            }
            foreach (SelectionSpec ss in selectSet ?? new SelectionSpec[0])
            {
                TraversalSpec ts = ss as TraversalSpec;
                if (ts == null)
                {
                    named.TryGetValue(ss.name, out ts);
                }
                if (ts == null || ts.type != entity.Mor.type)
                {
                    continue;
                }
                foreach (Entity held in entity.Held(ts.path))
                {
                    Visit(held, !ts.skip, ts.selectSet, named, propSet, visited, found);
                }
            }
        }

        private static void Report(Entity entity, PropertySpec[] propSet, List<ObjectContent> found)
        {
            bool wanted = false;
            List<DynamicProperty> props = new List<DynamicProperty>();
            foreach (PropertySpec ps in propSet)
            {
                if (ps.type != entity.Mor.type && ps.type != "ManagedEntity")
                {
                    continue;
                }
                wanted = true;
                foreach (string path in ps.pathSet ?? new string[0])
                {
                    DynamicProperty prop = new DynamicProperty();
                    prop.val = entity.Property(path);
                    props.Add(prop);
                }
            }
            if (wanted)
            {
                ObjectContent content = new ObjectContent();
                content.obj = entity.Mor;
                content.propSet = props.ToArray();
                found.Add(content);
            }
        }

        private static ManagedObjectReference Mor(string type, string value)
        {
            ManagedObjectReference mor = new ManagedObjectReference();
            mor.type = type;
            mor.Value = value;
            return mor;
        }

        private static ElementDescription Description(string key)
        {
            ElementDescription description = new ElementDescription();
            description.key = key;
            return description;
        }

        /// <summary>
        /// A managed entity of the host: its reference, its name, the entities that its properties
        /// hold and its performance readings, in the file's order.
        /// </summary>
        private class Entity
        {
            public ManagedObjectReference Mor;
            public string Name;
            public Dictionary<string, List<Entity>> Holds = new Dictionary<string, List<Entity>>();
            public List<KeyValuePair<string, long>> Readings = new List<KeyValuePair<string, long>>();

            public List<Entity> Held(string path)
            {
                if (!Holds.ContainsKey(path))
                {
                    Holds[path] = new List<Entity>();
                }
                return Holds[path];
            }

            public object Property(string path)
            {
                if (path == "name")
                {
                    return Name;
                }
                ManagedObjectReference[] mors = Held(path).ConvertAll(held => held.Mor).ToArray();
                if (path == "hostFolder" || path == "vmFolder")
                {
                    return mors.Length > 0 ? mors[0] : null;
                }
                return mors;
            }
        }

        /// <summary>
        /// The host file: login, counters (key: group, name, unit) and entities, the root folder first.
        /// </summary>
        private class Host
        {
            public string User;
            public string Password;
            public Dictionary<int, string[]> Counters = new Dictionary<int, string[]>();
            public List<Entity> Entities = new List<Entity>();

            public static Host Read(string url)
            {
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "hosts", new Uri(url).Host + ".txt");
                if (!File.Exists(file))
                {
                    throw new WebException("Unable to connect to the remote server", WebExceptionStatus.ConnectFailure);
                }
                Host host = new Host();
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] f = line.Split('#')[0].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (f.Length == 0)
                    {
                        continue;
                    }
                    if (f[0] == "login")
                    {
                        host.User = f[1];
                        host.Password = f[2];
                    }
                    else if (f[0] == "counter")
                    {
                        host.Counters[int.Parse(f[1])] = new string[] { f[2], f[3], f[4] };
                    }
                    else
                    {
                        Entity entity = new Entity();
                        entity.Mor = Mor(f[0], f[1]);
                        entity.Name = f[2];
                        int i = 3;
                        if (f.Length > 4 && f[3].IndexOf('=') < 0)
                        {
                            host.Find(Mor(null, f[3])).Held(f[4]).Add(entity);
                            i = 5;
                        }
                        for (; i < f.Length; i++)
                        {
                            string[] reading = f[i].Split('=');
                            entity.Readings.Add(new KeyValuePair<string, long>(reading[0], long.Parse(reading[1])));
                        }
                        host.Entities.Add(entity);
                    }
                }
                return host;
            }

            public Entity Find(ManagedObjectReference mor)
            {
                return Entities.Find(entity => entity.Mor.Value == mor.Value);
            }

            public int CounterKey(string groupAndName)
            {
                foreach (KeyValuePair<int, string[]> counter in Counters)
                {
                    if (counter.Value[0] + "." + counter.Value[1] == groupAndName)
                    {
                        return counter.Key;
                    }
                }
                throw new KeyNotFoundException("No counter " + groupAndName);
            }
        }
    }
}
