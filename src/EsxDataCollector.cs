/*
 * Opens a SOAP session with a vSphere server and reads inventory names and virtual machine
 * performance counters from it. openConnection builds the service reference and URL and calls
 * connect, which fills _service and _sic; every query reads through those two fields until
 * disconnect logs out and clears them. Inventory reads build a PropertyFilterSpec, often with
 * named traversal specs, send it through RetrieveProperties and flatten the answer with
 * getObjectContent. VM performance comes either in one pass from getPerformanceData or in two
 * steps: startWorkloadDataCollection caches each VM's counter definition in _virtualMachines, and
 * getWorkloadData later refreshes CounterValue from that cache.
 */
using System.Net;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using Vim25Api;

namespace vSphereDataCollector
{
    /// <summary>
    /// Keeps one SOAP session per instance. _service and _sic are set only between a successful
    /// connect and disconnect, and every query method dereferences them, so all queries need an
    /// open connection first.
    /// </summary>
    public class EsxDataCollector
    {

        #region Data Members

        // Proxy objects
        public VimService _service;             // points to the service
                                                // (access to all of the methods)
        protected ManagedObjectReference _svcRef;               // reference to "ServiceInstance"
        /// <summary>
        /// Holds the ServiceContent fetched in connect. Its propertyCollector, rootFolder,
        /// sessionManager and perfManager references are the starting points of every later call,
        /// and disconnect sets it back to null.
        /// </summary>
        public ServiceContent _sic;                        // returned by RetrieveServiceContent

        // State fields for connected or not
        protected ConnectionState _state;

        /// <summary>
        /// Filled by startWorkloadDataCollection with one entry per VM, in the order getVMsMORs
        /// returns them, and read again by getWorkloadData; it stays null until the first
        /// collection.
        /// </summary>
        private VirtualMachine[] _virtualMachines;


        #endregion Data Members


        #region  Constructors 


        /// <summary>
        /// Leaves _svcRef unset and the certificate policy unchanged. openConnection sets both
        /// through createServiceRef before connecting, so this constructor is enough for that path.
        /// </summary>
        public EsxDataCollector()
        {
            // connect is the only place that moves the state to Connected.
            _state = ConnectionState.Disconnected;

        }


        /// <summary>
        /// Constructor sets the certificate policy and creates the
        /// reference to the service instance.
        /// </summary>
        /// <param name="svcRefVal">The value of the service instance reference.</param>
        public EsxDataCollector(
                        string svcRefVal
                    )
        {
            _state = ConnectionState.Disconnected;

            // Ignore Certificate while using SSL
            String ignoreCert = System.Environment.GetEnvironmentVariable("VI_IGNORECERT");
            // The match is exact. Only "true" or "TRUE" selects TrustAllCertificatePolicy; "True",
            // "1" or an unset variable (null) all take the else branch.
            if (ignoreCert == "true" || ignoreCert == "TRUE")
            {
                // ServicePointManager.CertificatePolicy is a static, process-wide setting, so this
                // choice applies to every HTTPS request the process makes, not only to this
                // instance's proxy.
                ServicePointManager.CertificatePolicy =
                                    new TrustAllCertificatePolicy();
            }
            else
            {
                ServicePointManager.CertificatePolicy =
                                    new TrustOneCertPolicy();
            }


            // The reference names the root "ServiceInstance" object that connect passes to
            // RetrieveServiceContent; svcRefVal becomes its Value.
            _svcRef = new ManagedObjectReference();
            _svcRef.type = "ServiceInstance";
            _svcRef.Value = svcRefVal;
        }



        #endregion Constructors

        #region  Events 

        // Event Args
        // Your event should be named: "(On)ActionTypeName(Before/After)"
        public class ConnectionEventArgs : EventArgs
        {
            // Constructor
            public ConnectionEventArgs()
            {

            }
        }

        // The delegate that defines the list of params for your method
        // Your delegate should be named "ActionTypeNameEventHandler"
        public delegate void ConnectionEventHandler(object sender, ConnectionEventArgs e);

        /// <summary>
        /// Raised at the end of connect, after State has become Connected, with an empty
        /// ConnectionEventArgs.
        /// </summary>
        public event ConnectionEventHandler AfterConnect;
        /// <summary>
        /// Raised by disconnect after the proxy has been disposed and State is Disconnected. A
        /// NullReferenceException thrown by a handler is shown in a message box; other exceptions
        /// propagate to the caller of disconnect.
        /// </summary>
        public event ConnectionEventHandler AfterDisconnect;
        /// <summary>
        /// Raised by disconnect before Logout, while _service and _sic are still set, so handlers
        /// can still make calls on the open session.
        /// </summary>
        public event ConnectionEventHandler BeforeDisconnect;

        #endregion  Events



        #region  Enumerations 

        // Each state that the connection has
        public enum ConnectionState
        {
            /// <summary>
            /// connect sets this after login, and disconnect moves back to Disconnected.
            /// </summary>
            Connected,
            Disconnected
        } 

        #endregion  Enumerations



        #region  Public Properties 

        // Proxy objects
        public VimService Service
        {
            // Returns the live proxy, which is null before connect and after disconnect.
            get { return _service; }
        }

        public ManagedObjectReference ServiceRef
        {
            get { return _svcRef; }
        }

        public ServiceContent ServiceContent
        {
            get { return _sic; }
        }

        public ManagedObjectReference PropCol
        {
            // PropCol and Root read through _sic, so reading either while disconnected throws
            // NullReferenceException.
            get { return _sic.propertyCollector; }
        }

        public ManagedObjectReference Root
        {
            get { return _sic.rootFolder; }
        }

        // State fields for connected or not
        public ConnectionState State
        {
            get { return _state; }
        }


        /// <summary>
        /// Returns the cached array itself, so CounterValue updates made later by getWorkloadData
        /// are visible through a reference obtained earlier.
        /// </summary>
        public VirtualMachine[] CurrentVirtualMachines
        {
            get { return _virtualMachines; }
        }
        #endregion  Public Properties



        #region  Private Methods 

        /// <summary>
        /// Resets the certificate policy to TrustOneCertPolicy and rebuilds _svcRef. Because
        /// openConnection calls this, a policy chosen from VI_IGNORECERT in the one-argument
        /// constructor is replaced before connecting.
        /// </summary>
        private void createServiceRef(
                        string svcRefVal
                        )
        {
            ServicePointManager.CertificatePolicy =
                                    new TrustOneCertPolicy();
            _svcRef = new ManagedObjectReference();
            _svcRef.type = "ServiceInstance";
            _svcRef.Value = svcRefVal;
        }

        /// <summary>
        /// Using the url as arguement then validates User
        /// Acct and server at the same time. If successfull
        /// sets _service with the server.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        private void connect(
                                        string url,
                                        string userName,
                                        string password
                                    )
        {
            // if already connected then disconnect first
            if (_service != null)
            {
                // Disconnecting first logs out the old session and raises BeforeDisconnect and
                // AfterDisconnect before the new proxy replaces _service.
                disconnect();
            }

            // sets the service to the url then logs in with userName and password
            _service = new VimService();
            _service.Url = url;
            // Timeout is in milliseconds, so 600000 allows ten minutes for each SOAP call.
            _service.Timeout = 600000;
            // The cookie container keeps the session cookie that Login receives, so later calls on
            // this proxy are sent within the logged-in session.
            _service.CookieContainer = new CookieContainer();

            try
            {
                // Fetches the ServiceContent for _svcRef. This is the first network call, so a bad
                // host name or a rejected certificate surfaces here.
                _sic = _service.RetrieveServiceContent(_svcRef);
            }
            catch (Exception e)
            {
                MessageBox.Show(
                                "Error while retrieving ServiceContent object" +
                                "\nError message is: " + e.Message +
                                "\nError stack trace is: " + e.StackTrace,
                                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error
                               );
                // Clearing _service before rethrowing keeps State at Disconnected and makes a
                // later connect or disconnect skip this proxy; _sic keeps whatever value it had
                // before.
                _service = null;
                throw;
            }

            // Login is attempted only if the ServiceContent reports a session manager; without one
            // the method still marks the connection as Connected.
            if (_sic.sessionManager != null)
            {
                try
                {
                    _service.Login(_sic.sessionManager, userName, password, null);
                }
                catch (Exception e)
                {
                    MessageBox.Show(
                                    "Error while executing the login method" +
                                    "\nError message is: " + e.Message +
                                    "\nError stack trace is: " + e.StackTrace,
                                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error
                                   );
                    // Same cleanup as above, but here _sic already holds the new ServiceContent
                    // and is left in place.
                    _service = null;
                    throw;
                }
            }

            // changes the state to connected
            _state = ConnectionState.Connected;

            // Check for null to see if anyone is listening to the event
            if (AfterConnect != null)
            {
                // triggers all of the methods that are currently associated with event
                AfterConnect(this, new ConnectionEventArgs());
            }


        }


        #endregion  Private Methods



        #region  Public Methods

        public void openConnection(
                                        string hostName,
                                        string userName,
                                        string password
                                   )
        {
            // The argument "ServiceInstance" becomes the Value of the reference, the same string
            // as its type.
            createServiceRef("ServiceInstance");
            string url = "https://" + hostName + "/sdk/vimService";
            connect(url, userName, password);

        }


        /// <summary>
        /// Logs out of the server, releases the service and sets it to null.
        /// </summary>
        public void disconnect()
        {
            // Has no effect when no proxy exists, so calling it twice or before connecting does
            // nothing.
            if (_service != null)
            {

                try
                {
                    // Handlers run before Logout so they still see an open session.
                    if (BeforeDisconnect != null)
                    {
                        BeforeDisconnect(this, new ConnectionEventArgs());
                    }
                }
                catch (NullReferenceException e)
                {
                    MessageBox.Show("Error during the execution of " + this.ToString() +
                "\nError message is: " + e.Message + "\nError stack trace is: " + e.StackTrace, "Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                }

                try
                {
                    // Logout uses _sic.sessionManager. A failure is shown and then ignored, so the
                    // proxy is still disposed and the state is still reset.
                    _service.Logout(_sic.sessionManager);
                }
                catch (Exception e)
                {
                    MessageBox.Show(
                                    "Error while executing the login method" +
                                    "\nError message is: " + e.Message +
                                    "\nError stack trace is: " + e.StackTrace,
                                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error
                                   );
                }

                // Dispose and the nulling below happen whether or not Logout succeeded, which
                // leaves the instance ready for another connect.
                this._service.Dispose();
                _service = null;
                _sic = null;


                // changes the state to disconnected
                _state = ConnectionState.Disconnected;

                try
                {
                    if (AfterDisconnect != null)
                    {
                        AfterDisconnect(this, new ConnectionEventArgs());
                    }
                }
                catch (NullReferenceException e)
                {
                    MessageBox.Show("Error during the execution of " + this.ToString() +
                "\nError message is: " + e.Message + "\nError stack trace is: " + e.StackTrace, "Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #region Soap calls

        /// <summary>
        /// This method returns a MoRef for
        /// the requested entity ,if it finds the entity in the part of the tree
        /// it traverses.
        /// </summary>
        /// <param name="traversalSpecType"></param>
        /// <param name="traversalSpecPath"></param>
        /// <param name="propertySpecType"></param>
        /// <param name="startMOR"></param>
        /// <returns></returns>
        private ManagedObjectReference getMOR(
                                        string traversalSpecType,
                                        string traversalSpecPath,
                                        string propertySpecType,
                                        ManagedObjectReference startMOR
                                     )
        {
            // Follows one property path, traversalSpecPath, from startMOR when startMOR's type
            // equals traversalSpecType, and returns the first reached object of type
            // propertySpecType. For example, ("Datacenter", "vmFolder", "Folder", dc) returns the
            // VM folder of dc.
            ManagedObjectReference propCol = _sic.propertyCollector;
            TraversalSpec traversalSpec = new TraversalSpec();

            // Get group spec array.
            traversalSpec.type = traversalSpecType;
            traversalSpec.path = traversalSpecPath;
            // skip false on the traversal means the objects reached along the path are checked
            // against the property spec and can appear in the result.
            traversalSpec.skip = false;

            // Get propertyspec array
            PropertySpec[] propertySpecArray = new PropertySpec[1];
            propertySpecArray[0] = new PropertySpec();
            // all=false with no pathSet asks for no property values; only ObjectContent.obj is
            // used. allSpecified is set so that the false value is actually serialized into the
            // request.
            propertySpecArray[0].all = false;
            propertySpecArray[0].allSpecified = true;
            propertySpecArray[0].type = propertySpecType;

            // Get propertyfilterspec 
            PropertyFilterSpec pfs = new PropertyFilterSpec();
            pfs.propSet = propertySpecArray;

            // Get object spec 
            pfs.objectSet = new ObjectSpec[1];
            pfs.objectSet[0] = new ObjectSpec();
            pfs.objectSet[0].obj = startMOR;
            // skip true leaves startMOR itself out of the results, so objectContents[0] is an
            // object reached through the traversal rather than the start object.
            pfs.objectSet[0].skip = true;
            pfs.objectSet[0].selectSet = new SelectionSpec[] { traversalSpec };

            ObjectContent[] objectContents = _service.RetrieveProperties(
                                                                propCol,
                                                                new PropertyFilterSpec[] { pfs }
                                                        );

            // This will have the MoRef obj that is return object
            ManagedObjectReference returnMOR = null;

            try
            {

                // Check 2 levels of null in objectContents  
                if (objectContents != null)
                {
                    // Only the first match is returned. When several children match, for example a
                    // root folder with two datacenters, the second one is ignored.
                    if (objectContents.Length > 0)
                    {
                        returnMOR = objectContents[0].obj;
                    }
                    else
                    {
                        // An empty result returns null, and a null objectContents also ends up
                        // returning null through returnMOR's initial value.
                        return null;
                    }
                }

                return returnMOR;
            }
            catch (Exception e)
            {
                // Any failure while reading the result is rethrown as ApplicationException, with
                // the original message and stack trace placed in the text.
                throw new System.ApplicationException(

                                    "Error during the execution of " + this.ToString() + ".\n" +
                                    "  Error message is " + e.Message +
                                    " \n\n" +
                                    "  To debug the error the following stack trace can be used: " +
                                    e.StackTrace

                                );
            }
        }



        /// <summary>
        /// This method returns a arrays of MoRefs for the requested entities,
        /// if it finds them in the part of the tree it traverses.
        /// </summary>
        /// <param name="traversalSpecType"></param>
        /// <param name="traversalSpecPath"></param>
        /// <param name="propertySpecType"></param>
        /// <param name="startMOR"></param>
        /// <returns></returns>
        private ManagedObjectReference[] getMORs(
                                                    string traversalSpecType,
                                                    string traversalSpecPath,
                                                    string propertySpecType,
                                                    ManagedObjectReference startMOR
                                                )
        {
            // Get group spec array.
            TraversalSpec traversalSpec = new TraversalSpec();
            // Same one-level traversal as getMOR, but it returns every reached object of type
            // propertySpecType instead of only the first.
            traversalSpec.type = traversalSpecType;
            traversalSpec.path = traversalSpecPath;
            traversalSpec.skip = false;

            // Get propertyspec array
            PropertySpec[] propertySpecArray = new PropertySpec[1];
            propertySpecArray[0] = new PropertySpec();
            propertySpecArray[0].all = false;
            propertySpecArray[0].allSpecified = true;
            propertySpecArray[0].type = propertySpecType;

            // Get propertyfilterspec 
            PropertyFilterSpec propertyFilterSpec = new PropertyFilterSpec();
            propertyFilterSpec.propSet = propertySpecArray;

            // Get object spec 
            propertyFilterSpec.objectSet = new ObjectSpec[1];
            propertyFilterSpec.objectSet[0] = new ObjectSpec();
            propertyFilterSpec.objectSet[0].obj = startMOR;
            // Unlike getMOR, skip is false here, so startMOR itself is reported when its type
            // matches propertySpecType. The copy below drops index 0 for that reason.
            propertyFilterSpec.objectSet[0].skip = false;
            propertyFilterSpec.objectSet[0].selectSet = new SelectionSpec[] { traversalSpec };

            ObjectContent[] objectContents = _service.RetrieveProperties(_sic.propertyCollector, new PropertyFilterSpec[] { propertyFilterSpec });

            // Convert objectContents into list of MoReferences

            ManagedObjectReference[] returnMORs = new ManagedObjectReference[Math.Max(objectContents.Length - 1, 0)];

            // Results are copied shifted by one. With 4 ObjectContents the array has Math.Max(3,
            // 0) = 3 slots, filled from indexes 1 to 3. With 0 results the size is Math.Max(-1, 0)
            // = 0, and the method returns null instead of the empty array.
            try
            {
                // Check the entire stack of null objects

                if (!(objectContents.Length <= 0))
                {
                    for (int i = 0; i < returnMORs.Length; ++i)
                    {
                        returnMORs[i] = objectContents[i + 1].obj;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                throw new System.ApplicationException(

                                    "Error during the execution of " + this.ToString() + ".\n" +
                                    "  Error message is " + e.Message +
                                    " \n\n" +
                                    "  To debug the error the following stack trace can be used: " +
                                    e.StackTrace

                                 );
            }

            return returnMORs;
        }


        /// <summary>
        /// This method returns the HostSystem MoRef that is used for other more
        /// specific searches.
        /// </summary>
        /// <returns></returns>
        private ManagedObjectReference getHostSystemMOR()
        {
            // Walks four single steps, each taking the first match: the root folder's first
            // ManagedEntity child, used as a datacenter; that datacenter's host folder; the first
            // ComputeResource in that folder; and that resource's first HostSystem.
            ManagedObjectReference rootFolderMOR = getMOR("Folder", "childEntity", "ManagedEntity", _sic.rootFolder);

            ManagedObjectReference dataCenterMOR = getMOR("Datacenter", "hostFolder", "Folder", rootFolderMOR);

            ManagedObjectReference computeResourceMOR = getMOR("Folder", "childEntity", "ComputeResource", dataCenterMOR);

            ManagedObjectReference hostSystemMOR = getMOR("ComputeResource", "host", "HostSystem", computeResourceMOR);

            return hostSystemMOR;
        }






        /// <summary>
        /// Builds named traversal specs that refer to each other by name. A SelectionSpec carrying
        /// only a name points back to the TraversalSpec of that name in the same set, so
        /// visitFolders can recurse into itself and move from datacenters, compute resources,
        /// resource pools and hosts down to VMs.
        /// </summary>
        private SelectionSpec[] getSelectionSpecifications()
        {
            /* Selection Spec for ResourcePool to VM 				 				*/
            TraversalSpec rpToVm = new TraversalSpec();
            rpToVm.name = "rpToVm";
            rpToVm.type = "ResourcePool";
            rpToVm.path = "vm";
            rpToVm.skip = false;

            /* Selection Spec for ResourcePool to ResourcePool 						*/
            TraversalSpec rpToRp = new TraversalSpec();
            rpToRp.name = "rpToRp";
            rpToRp.type = "ResourcePool";
            rpToRp.path = "resourcePool";
            rpToRp.skip = false;
            // rpToRp names itself and rpToVm, so nested resource pools are followed to any depth
            // and the VMs in each pool are reached.
            rpToRp.selectSet = new SelectionSpec[] { new SelectionSpec(), new SelectionSpec() };
            rpToRp.selectSet[0].name = "rpToRp";
            rpToRp.selectSet[1].name = "rpToVm";

            /* Selection Spec for ComputeResource to ResourcePool					 */
            TraversalSpec crToRp = new TraversalSpec();
            crToRp.name = "crToRp";
            crToRp.type = "ComputeResource";
            crToRp.path = "resourcePool";
            crToRp.skip = false;
            crToRp.selectSet = new SelectionSpec[] { new SelectionSpec(), new SelectionSpec() };
            crToRp.selectSet[0].name = "rpToRp";
            crToRp.selectSet[1].name = "rpToVm";

            /* Selection Spec for ComputeResource to HostSystem						 */
            TraversalSpec crToH = new TraversalSpec();
            crToH.name = "crToH";
            crToH.type = "ComputeResource";
            crToH.path = "host";
            crToH.skip = false;

            /* Selection Spec for Datacenter to HostFolder							 */
            TraversalSpec dcToHf = new TraversalSpec();
            dcToHf.name = "dcToHf";
            dcToHf.type = "Datacenter";
            dcToHf.path = "hostFolder";
            dcToHf.skip = false;
            dcToHf.selectSet = new SelectionSpec[] { new SelectionSpec() };
            dcToHf.selectSet[0].name = "visitFolders";

            /* Selection Spec for Datacenter to VM Folder 							 */
            TraversalSpec dcToVmf = new TraversalSpec();
            dcToVmf.name = "dcToVmf";
            dcToVmf.type = "Datacenter";
            dcToVmf.path = "vmFolder";
            dcToVmf.skip = false;
            dcToVmf.selectSet = new SelectionSpec[] { new SelectionSpec() };
            dcToVmf.selectSet[0].name = "visitFolders";

            /* Selection Spec for HostSystem to VirutalMachine						 */
            TraversalSpec HToVm = new TraversalSpec();
            HToVm.name = "HToVm";
            HToVm.type = "HostSystem";
            HToVm.path = "vm";
            HToVm.skip = false;
            HToVm.selectSet = new SelectionSpec[] { new SelectionSpec() };
            HToVm.selectSet[0].name = "visitFolders";

            /* Selection Spec for visiting folders	 								*/
            TraversalSpec visitFolders = new TraversalSpec();
            visitFolders.name = "visitFolders";
            visitFolders.type = "Folder";
            visitFolders.path = "childEntity";
            visitFolders.skip = false;
            visitFolders.selectSet = new SelectionSpec[]
            {
                new SelectionSpec(), new SelectionSpec(), new SelectionSpec(), new SelectionSpec(),
                new SelectionSpec(), new SelectionSpec(), new SelectionSpec()
            };
            // Index 0 makes folder traversal recursive. The other names let a folder walk continue
            // into whatever type each child turns out to be, because each TraversalSpec applies
            // only to objects of its own type.
            visitFolders.selectSet[0].name = "visitFolders";
            visitFolders.selectSet[1].name = "dcToHf";
            visitFolders.selectSet[2].name = "dcToVmf";
            visitFolders.selectSet[3].name = "crToH";
            visitFolders.selectSet[4].name = "crToRp";
            visitFolders.selectSet[5].name = "HToVm";
            visitFolders.selectSet[6].name = "rpToVm";

            // All eight specs are returned together because the name-only references resolve only
            // against specs present in the same selection set.
            SelectionSpec[] selectionSpecArray =
                                                new SelectionSpec[]
            {visitFolders, dcToVmf, dcToHf, crToH, crToRp, rpToRp, HToVm, rpToVm};

            return selectionSpecArray;
        }


        /// <summary>
        /// Reads one property, propertyPath, of mor without traversal and returns its value. For a
        /// scalar value, such as a name, the last non-array value seen is kept.
        /// </summary>
        private object getProperty(ManagedObjectReference mor, string propertySpecType,
                                     string propertyPath)
        {
            // Get propSpec
            PropertySpec[] propSpecArray = new PropertySpec[1];
            propSpecArray[0] = new PropertySpec();
            propSpecArray[0].all = false;
            propSpecArray[0].allSpecified = true;
            propSpecArray[0].type = propertySpecType;
            propSpecArray[0].pathSet = new string[] { propertyPath };

            PropertyFilterSpec propertyFilterSpec = new PropertyFilterSpec();


            // Get objectspecs 
            propertyFilterSpec.propSet = propSpecArray;
            propertyFilterSpec.objectSet = new ObjectSpec[1];
            propertyFilterSpec.objectSet[0] = new ObjectSpec();
            propertyFilterSpec.objectSet[0].obj = mor;
            propertyFilterSpec.objectSet[0].skip = false;
            // An empty selectSet keeps the query on mor alone.
            propertyFilterSpec.objectSet[0].selectSet = new SelectionSpec[0];

            ObjectContent[] objectContent = Service.RetrieveProperties(
                                                                        _sic.propertyCollector,
                                                                        new PropertyFilterSpec[] { propertyFilterSpec }
                                                                     );

            object returnObj = null;

            try
            {
                if (objectContent != null)
                {
                    ObjectContent oc = null;
                    DynamicProperty[] dProps = null;
                    DynamicProperty dp = null;

                    for (int i = 0; i < objectContent.Length; ++i)
                    {
                        oc = objectContent[i];
                        dProps = oc.propSet;

                        if (dProps != null)
                        {
                            for (int j = 0; j < dProps.Length; ++j)
                            {
                                dp = dProps[j];
                                if (dp != null)
                                {
                                    // Scalar values are taken as they are; array values go through
                                    // the branch below.
                                    if (!dp.val.GetType().IsArray)
                                    {
                                        returnObj = dp.val;
                                    }
                                    else
                                    {
                                        string[] strAry = (string[])dp.val;
                                        for (int k = 0; k < strAry.Length; ++k)
                                        {
                                            object obj = strAry.GetValue(k);
                                            // Only MoRef objects are expected here
                                            if (obj.GetType().Name.IndexOf("ManagedObjectReference") >= 0)
                                            {
                                                ManagedObjectReference tmpMor = (ManagedObjectReference)obj;
                                            }
                                            else
                                            {
                                                return null;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A null response yields null.
                    return null;
                }
            }
            catch (Exception) { }

            // Any exception raised while reading the response is discarded, so the caller gets the
            // value found before it, or null.
            return returnObj;
        }

        /// <summary>
        /// Collects VMs only from the root folder's first child. It takes that datacenter's
        /// vmFolder and lists the folder's direct children, so VMs in subfolders of the VM folder
        /// or in other datacenters are not returned.
        /// </summary>
        private ManagedObjectReference[] getVMsMORs()
        {
            ManagedObjectReference rootFolderMor = getMOR(
                                                            "Folder", "childEntity",
                                                            "ManagedEntity", _sic.rootFolder
                                                         );

            ManagedObjectReference vmFolderMor = getMOR(
                                                        "Datacenter", "vmFolder",
                                                         "Folder", rootFolderMor
                                                        );

            // getMORs goes one level along childEntity with type ManagedEntity, so subfolders come
            // back alongside VMs and have to be removed by the filter below.
            ManagedObjectReference[] vmMors = getMORs(
                                                        "Folder", "childEntity", "ManagedEntity",
                                                        vmFolderMor
                                                     );

            List<ManagedObjectReference> lMors = new List<ManagedObjectReference>();
            foreach (ManagedObjectReference mor in vmMors)
            {
                // The type comparison is exact and case-sensitive; only "VirtualMachine" entries
                // are kept, in the order the server returned them.
                if (mor.type == "VirtualMachine")
                {
                    lMors.Add(mor);
                }
            }

            return lMors.ToArray();
        }


        /// <summary>
        /// Requests only the root folder's name. With no selectSet no other object is visited, so
        /// one ObjectContent carrying one name is expected.
        /// </summary>
        private ObjectContent[] getRootFolderNameObjectContent()
        {
            // Get objectspecs 
            ObjectSpec os = new ObjectSpec();
            os.obj = _sic.rootFolder;

            // Get propSpec
            PropertySpec ps_Folder = new PropertySpec();
            ps_Folder.all = false;
            ps_Folder.type = "Folder";
            ps_Folder.pathSet = new string[] { "name" };

            PropertyFilterSpec[] pfs = new PropertyFilterSpec[1];
            pfs[0] = new PropertyFilterSpec();
            pfs[0].objectSet = new ObjectSpec[] { os };
            pfs[0].propSet = new PropertySpec[] { ps_Folder };

            return _service.RetrieveProperties(_sic.propertyCollector, pfs);
        }

        /// <summary>
        /// Starts at the root folder and, through the recursive visitFolders spec, walks
        /// childEntity of every folder. The Datacenter property spec makes only datacenters report
        /// their name; the folders passed through report nothing.
        /// </summary>
        private ObjectContent[] getDatacenterNameObjectContent()
        {
            // Get objectspecs            
            ObjectSpec os = new ObjectSpec();
            os.obj = _sic.rootFolder;

            // Get propSpec
            PropertySpec ps_Datacenter = new PropertySpec();
            ps_Datacenter.all = false;
            ps_Datacenter.type = "Datacenter";
            ps_Datacenter.pathSet = new string[] { "name" };

            SelectionSpec[] ss = getFolderToDatacenterTraversalSpec();
            os.selectSet = ss;

            PropertyFilterSpec[] pfs = new PropertyFilterSpec[1];
            pfs[0] = new PropertyFilterSpec();
            pfs[0].objectSet = new ObjectSpec[] { os };
            pfs[0].propSet = new PropertySpec[] { ps_Datacenter };

            return _service.RetrieveProperties(_sic.propertyCollector, pfs);
        }


        /// <summary>
        /// Reads the root folder's childEntity property, which is an array of references.
        /// getObjectContent flattens it so that each direct child becomes one element.
        /// </summary>
        private ObjectContent[] getDatacenterMorsObjectContent()
        {

            // Get objectspecs
            ObjectSpec os = new ObjectSpec();
            os.obj = _sic.rootFolder;

            // Get propSpec
            PropertySpec ps_Folder = new PropertySpec();
            ps_Folder.all = false;
            ps_Folder.type = "Folder";
            ps_Folder.pathSet = new string[] { "childEntity" };

            PropertyFilterSpec[] pfs = new PropertyFilterSpec[1];
            pfs[0] = new PropertyFilterSpec();
            pfs[0].objectSet = new ObjectSpec[] { os };
            pfs[0].propSet = new PropertySpec[] { ps_Folder };

            return _service.RetrieveProperties(_sic.propertyCollector, pfs);
        }


        /// <summary>
        /// Reads a datacenter's vmFolder reference, with no traversal.
        /// </summary>
        private ObjectContent[] getVirtualMachinesFolderMorObjectContent(
                                                                            ManagedObjectReference datacenter
                                                                        )
        {
            // Get objectspecs
            ObjectSpec os = new ObjectSpec();
            os.obj = datacenter;

            // Get propSpec
            PropertySpec ps_Datacenter = new PropertySpec();
            ps_Datacenter.all = false;
            ps_Datacenter.type = "Datacenter";
            ps_Datacenter.pathSet = new string[] { "vmFolder" };

            PropertyFilterSpec[] pfs = new PropertyFilterSpec[1];
            pfs[0] = new PropertyFilterSpec();
            pfs[0].objectSet = new ObjectSpec[] { os };
            pfs[0].propSet = new PropertySpec[] { ps_Datacenter };

            return _service.RetrieveProperties(_sic.propertyCollector, pfs);
        }


        /// <summary>
        /// Starts at a datacenter. dcToHf applies to it and moves to its hostFolder, and
        /// visitFolders then recurses through childEntity, so the host folder and every folder
        /// below it report a name. The datacenter itself is not a Folder and reports nothing.
        /// </summary>
        private ObjectContent[] getHostFolderNameObjectContent(
                                                                    ManagedObjectReference datacenter
                                                              )
        {
            // Get objectspecs
            ObjectSpec os = new ObjectSpec();
            os.obj = datacenter;

            // Get propSpec
            PropertySpec ps_Folder = new PropertySpec();
            ps_Folder.all = false;
            ps_Folder.type = "Folder";
            ps_Folder.pathSet = new string[] { "name" };


            SelectionSpec[] ss = getRootFolderToHostFolderTraversalSpec();
            os.selectSet = ss;

            PropertyFilterSpec[] pfs = new PropertyFilterSpec[1];
            pfs[0] = new PropertyFilterSpec();
            pfs[0].objectSet = new ObjectSpec[] { os };
            pfs[0].propSet = new PropertySpec[] { ps_Folder };

            return _service.RetrieveProperties(_sic.propertyCollector, pfs);
        }

        /// <summary>
        /// The traversal specs apply only to Datacenter and Folder objects, so starting at a
        /// VirtualMachine nothing is traversed and only the VM's own name comes back.
        /// </summary>
        private ObjectContent[] getVmNameObjectContent(
                                                            ManagedObjectReference vm
                                                      )
        {
            // Get objectspecs
            ObjectSpec os = new ObjectSpec();
            os.obj = vm;

            // Get propSpec
            PropertySpec ps_Vm = new PropertySpec();
            ps_Vm.all = false;
            ps_Vm.type = "VirtualMachine";
            ps_Vm.pathSet = new string[] { "name" };


            SelectionSpec[] ss = getRootFolderToVirtualMachinesTraversalSpec();
            os.selectSet = ss;

            PropertyFilterSpec[] pfs = new PropertyFilterSpec[1];
            pfs[0] = new PropertyFilterSpec();
            pfs[0].objectSet = new ObjectSpec[] { os };
            pfs[0].propSet = new PropertySpec[] { ps_Vm };

            return _service.RetrieveProperties(_sic.propertyCollector, pfs);
        }

        /// <summary>
        /// Flattens the property values of all ObjectContents into one list. A scalar value adds
        /// one element and an array value adds each of its items, so a childEntity array of 3
        /// references adds 3 elements. Returns null when ocary is null.
        /// </summary>
        private object[] getObjectContent(ObjectContent[] ocary)
        {
            List<object> objs = new List<object>();
            ObjectContent oc = null;
            DynamicProperty[] dProps = null;
            DynamicProperty dp = null;

            try
            {
                if (ocary != null)
                {
                    for (int i = 0; i < ocary.Length; ++i)
                    {
                        oc = ocary[i];
                        dProps = oc.propSet;

                        if (dProps != null)
                        {
                            for (int j = 0; j < dProps.Length; ++j)
                            {
                                dp = dProps[j];
                                if (dp != null)
                                {
                                    if (!dp.val.GetType().IsArray)
                                    {
                                        objs.Add(dp.val);
                                    }
                                    else
                                    {
                                        // The cast to object[] works for arrays of reference
                                        // types, such as ManagedObjectReference[], through array
                                        // covariance; an array of a value type cannot be cast this
                                        // way and throws InvalidCastException.
                                        object[] strAry = (object[])dp.val;
                                        foreach (object o in strAry)
                                        {
                                            objs.Add(o);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return objs.ToArray();
        }
        #endregion  Soap calls

        /// <summary>
        /// Returns the root folder's name and requires exactly one value; zero or several values
        /// throw, with the count in the message.
        /// </summary>
        public string getRootFolderName()
        {
            ObjectContent[] objectContents = getRootFolderNameObjectContent();
            object[] objs = getObjectContent(objectContents);

            if (objs.Length == 1)
            {
                return objs[0].ToString();
            }
            else
            {
                throw new Exception("Error during the execution of " + this.ToString() +
                                    "; The array objs has length " + objs.Length + " while the expected length is 1");
            }
        }


        /// <summary>
        /// Throws unless the whole inventory holds exactly one datacenter, because each datacenter
        /// found by the traversal adds one name.
        /// </summary>
        public string getDatacenterName()
        {
            ObjectContent[] objectContents = getDatacenterNameObjectContent();
            object[] objs = getObjectContent(objectContents);

            if (objs.Length == 1)
            {
                return objs[0].ToString();
            }
            else
            {
                throw new Exception("Error during the execution of " + this.ToString() +
                                    "; The array objs has length " + objs.Length + " while the expected length is 1");
            }
        }


        /// <summary>
        /// Casts each direct child of the root folder to ManagedObjectReference. The query does not
        /// filter by type, so children that are folders are included as well.
        /// </summary>
        private ManagedObjectReference[] getDatacenterMors()
        {
            List<ManagedObjectReference> datacenters = new List<ManagedObjectReference>();
            ObjectContent[] objectContents = getDatacenterMorsObjectContent();
            object[] objs = getObjectContent(objectContents);
            foreach (object o in objs)
            {
                ManagedObjectReference mor = (ManagedObjectReference)o;
                datacenters.Add(mor);
            }
            return datacenters.ToArray();
        }


        /// <summary>
        /// Runs the same query as getDatacenterMors but returns the Value string of each reference
        /// rather than the reference itself.
        /// </summary>
        public string[] getDatacenterMorStrings()
        {
            ObjectContent[] objectContents = getDatacenterMorsObjectContent();
            object[] objs = getObjectContent(objectContents);
            ManagedObjectReference[] mors = new ManagedObjectReference[objs.Length];
            for (int i = 0; i < mors.Length; ++i)
            {
                mors[i] = (ManagedObjectReference)objs[i];
            }

            List<string> response = new List<string>();
            foreach (ManagedObjectReference mor in mors)
            {
                response.Add(mor.Value);
            }

            return response.ToArray();
        }


        /// <summary>
        /// Requires exactly one Folder name under the datacenter. That holds only when the host
        /// folder has no subfolders; otherwise it throws with the count found.
        /// </summary>
        public string getHostFolderName(
                                    ManagedObjectReference datacenter
                                   )
        {
            ObjectContent[] objectContents = getHostFolderNameObjectContent(datacenter);
            object[] objs = getObjectContent(objectContents);

            if (objs.Length == 1)
            {
                return objs[0].ToString();
            }
            else
            {
                throw new Exception("Error during the execution of " + this.ToString() +
                                    "; The array objs has length " + objs.Length + " while the expected length is 1");
            }
        }

        /// <summary>
        /// Returns the VM's name. The traversal adds nothing for a VM, so exactly one value is
        /// expected.
        /// </summary>
        public string getVmName(
                                    ManagedObjectReference vm
                                   )
        {
            ObjectContent[] objectContents = getVmNameObjectContent(vm);
            object[] objs = getObjectContent(objectContents);

            if (objs.Length == 1)
            {
                return objs[0].ToString();
            }
            else
            {
                throw new Exception("Error during the execution of " + this.ToString() +
                                    "; The array objs has length " + objs.Length + " while the expected length is 1");
            }
        }

        /// <summary>
        /// For every direct child of the root folder, adds the names of its host folder and of all
        /// folders under it. Names are not deduplicated, so two datacenters whose host folders
        /// share a name add that name twice.
        /// </summary>
        public string[] getHostFolderNames()
        {
            List<string> folderNames = new List<string>();

            ManagedObjectReference[] datacenters = getDatacenterMors();
            foreach (ManagedObjectReference mor in datacenters)
            {
                ObjectContent[] objectContents = getHostFolderNameObjectContent(mor);
                object[] objs = getObjectContent(objectContents);
                foreach (object o in objs)
                {
                    folderNames.Add(o.ToString());
                }
            }

            return folderNames.ToArray();
        }

        /// <summary>
        /// visitFolders alone, recursing through childEntity of every Folder; datacenters are
        /// reached as children but not entered.
        /// </summary>
        private SelectionSpec[] getFolderToDatacenterTraversalSpec()
        {
            /* Selection Spec for visiting folders	 								*/
            TraversalSpec visitFolders = new TraversalSpec();
            visitFolders.name = "visitFolders";
            visitFolders.type = "Folder";
            visitFolders.path = "childEntity";
            visitFolders.skip = false;
            visitFolders.selectSet = new SelectionSpec[] { new SelectionSpec() };
            visitFolders.selectSet[0].name = "visitFolders";

            SelectionSpec[] selectionSpecArray =
                                                new SelectionSpec[]
            {visitFolders};

            return selectionSpecArray;
        }

        /// <summary>
        /// Two specs. visitFolders recurses through folders and switches to dcToHf when it meets a
        /// datacenter, and dcToHf moves from a datacenter to its host folder and hands back to
        /// visitFolders.
        /// </summary>
        private SelectionSpec[] getRootFolderToHostFolderTraversalSpec()
        {
            /* Selection Spec for Datacenter to HostFolder							 */
            TraversalSpec dcToHf = new TraversalSpec();
            dcToHf.name = "dcToHf";
            dcToHf.type = "Datacenter";
            dcToHf.path = "hostFolder";
            dcToHf.skip = false;
            dcToHf.selectSet = new SelectionSpec[] { new SelectionSpec() };
            dcToHf.selectSet[0].name = "visitFolders";

            /* Selection Spec for visiting folders	 								*/
            TraversalSpec visitFolders = new TraversalSpec();
            visitFolders.name = "visitFolders";
            visitFolders.type = "Folder";
            visitFolders.path = "childEntity";
            visitFolders.skip = false;
            visitFolders.selectSet = new SelectionSpec[] { new SelectionSpec(), new SelectionSpec() };
            visitFolders.selectSet[0].name = "visitFolders";
            visitFolders.selectSet[1].name = "dcToHf";

            SelectionSpec[] selectionSpecArray =
                                                new SelectionSpec[]
            {visitFolders, dcToHf};

            return selectionSpecArray;
        }

        /// <summary>
        /// Same shape as the host-folder version, but the datacenter step follows vmFolder, so the
        /// walk reaches the VM folders and everything below them.
        /// </summary>
        private SelectionSpec[] getRootFolderToVirtualMachinesTraversalSpec()
        {
            /* Selection Spec for Datacenter to VM Folder 							 */
            TraversalSpec dcToVmf = new TraversalSpec();
            dcToVmf.name = "dcToVmf";
            dcToVmf.type = "Datacenter";
            dcToVmf.path = "vmFolder";
            dcToVmf.skip = false;
            dcToVmf.selectSet = new SelectionSpec[] { new SelectionSpec() };
            dcToVmf.selectSet[0].name = "visitFolders";

            /* Selection Spec for visiting folders	 								*/
            TraversalSpec visitFolders = new TraversalSpec();
            visitFolders.name = "visitFolders";
            visitFolders.type = "Folder";
            visitFolders.path = "childEntity";
            visitFolders.skip = false;
            visitFolders.selectSet = new SelectionSpec[] { new SelectionSpec(), new SelectionSpec() };
            visitFolders.selectSet[0].name = "visitFolders";
            visitFolders.selectSet[1].name = "dcToVmf";

            SelectionSpec[] selectionSpecArray =
                                                new SelectionSpec[]
            {visitFolders, dcToVmf};

            return selectionSpecArray;
        }

        /// <summary>
        /// Looks for the counter definition whose group and name keys equal groupInfo and nameInfo
        /// among the counters that have data for vmMor in the last interval. Returns null when the
        /// provider supports neither current nor summary statistics, or when no counter matches.
        /// </summary>
        private PerfCounterInfo getPerfCounterInfo(
                                                        ManagedObjectReference vmMor,
                                                        string vmName,
                                                        string groupInfo,
                                                        string nameInfo
                                                  )
        {
            PerfCounterInfo pci = null;
            ManagedObjectReference perfMgrRef = _sic.perfManager;
            PerfProviderSummary perfSummary = _service.QueryPerfProviderSummary(perfMgrRef, vmMor);

            // When neither flag is set, no further calls are made and null is returned.
            if (perfSummary.currentSupported || perfSummary.summarySupported)
            {
                DateTime currentTime = _service.CurrentTime(_svcRef);
                // The window is taken from server time, not local time. With refreshRate 20 it
                // starts at server time minus 40 s and ends at minus 20 s, so it is one refresh
                // interval long and ends one interval before now.
                DateTime time = currentTime.Subtract(new TimeSpan(0, 0, 2 * perfSummary.refreshRate));
                DateTime endTime = currentTime.Subtract(new TimeSpan(0, 0, perfSummary.refreshRate));
                // QueryAvailablePerfMetric lists the metric ids that have data in that window at
                // that interval; all of them are then queried together.
                PerfMetricId[] metricIds = _service.QueryAvailablePerfMetric(
                                                                                perfMgrRef, vmMor, time, false,
                                                                                endTime, false, perfSummary.refreshRate, false
                                                                               );
                // maxSample 1 limits each series to at most one value. intervalId equal to
                // refreshRate asks for samples at the provider's own rate. format "normal" makes
                // the server return PerfEntityMetric objects, which the loop below casts to.
                PerfQuerySpec querySpec = new PerfQuerySpec
                {
                    entity = vmMor,
                    metricId = metricIds,
                    maxSample = 1,
                    maxSampleSpecified = true,
                    startTime = time,
                    startTimeSpecified = true,
                    endTime = endTime,
                    endTimeSpecified = true,
                    intervalId = perfSummary.refreshRate,
                    intervalIdSpecified = true,
                    format = "normal"
                };

                PerfEntityMetricBase[] perfEntityBase = _service.QueryPerf(perfMgrRef, new PerfQuerySpec[] { querySpec });

                // foreach casts each PerfEntityMetricBase to PerfEntityMetric, relying on the
                // "normal" format requested above.
                foreach (PerfEntityMetric pem in perfEntityBase)
                {
                    PerfMetricSeries[] pms = pem.value;
                    foreach (PerfMetricSeries pms2 in pms)
                    {
                        // QueryPerfCounter is called once per series, which costs one round trip
                        // each. When several series match, the last one found wins.
                        PerfCounterInfo[] perfMetricInfoArray = (_service.QueryPerfCounter(perfMgrRef, new int[] { pms2.id.counterId }));
                        if ((groupInfo == perfMetricInfoArray[0].groupInfo.key) && (nameInfo == perfMetricInfoArray[0].nameInfo.key))
                        {
                            pci = perfMetricInfoArray[0];
                        }
                    }
                }
            }
            return pci;
        }

        /// <summary>
        /// Runs the same query as getPerfCounterInfo, but returns the sample value as a string for
        /// the counter matching groupInfo and nameInfo. It returns "" when nothing matches or
        /// statistics are unsupported.
        /// </summary>
        private string getPerformanceData(
                                            ManagedObjectReference vmMor,
                                            string vmName,
                                            string groupInfo,
                                            string nameInfo
        )
        {
            string returnStr = "";
            ManagedObjectReference perfMgrRef = _sic.perfManager;
            PerfProviderSummary perfSummary = _service.QueryPerfProviderSummary(perfMgrRef, vmMor);

            if (perfSummary.currentSupported || perfSummary.summarySupported)
            {
                System.DateTime currentTime = _service.CurrentTime(_svcRef);
                // Same window as in getPerfCounterInfo: from two refresh intervals before server
                // time to one interval before it.
                System.DateTime time = currentTime.Subtract(new System.TimeSpan(0, 0, 2 * perfSummary.refreshRate));
                System.DateTime endTime = currentTime.Subtract(new System.TimeSpan(0, 0, perfSummary.refreshRate));

                PerfMetricId[] metricIds = _service.QueryAvailablePerfMetric(
                                                                             perfMgrRef, vmMor, time, false,
                                                                        endTime, false, perfSummary.refreshRate, false
                );

                PerfQuerySpec querySpec = new PerfQuerySpec();
                querySpec.entity = vmMor;
                querySpec.metricId = metricIds;
                querySpec.maxSample = 1;
                querySpec.maxSampleSpecified = true;
                querySpec.startTime = time;
                querySpec.startTimeSpecified = true;
                querySpec.endTime = endTime;
                querySpec.endTimeSpecified = true;
                querySpec.intervalId = perfSummary.refreshRate;
                querySpec.intervalIdSpecified = true;
                querySpec.format = "normal";

                PerfEntityMetricBase[] perfEntityBase = _service.QueryPerf(perfMgrRef, new PerfQuerySpec[] { querySpec });

                foreach (PerfEntityMetric pem in perfEntityBase)
                {
                    PerfMetricSeries[] pms = pem.value;
                    foreach (PerfMetricSeries pms2 in pms)
                    {
                        PerfCounterInfo[] pci = (_service.QueryPerfCounter(perfMgrRef, new int[] { pms2.id.counterId }));

                        // Each series is cast to PerfMetricIntSeries to read its long values.
                        PerfMetricIntSeries series = (PerfMetricIntSeries)pms2;
                        long[] val = series.value;

                        foreach (long v in val)
                        {
                            double d = System.Convert.ToDouble(v);

                            if ((groupInfo == pci[0].groupInfo.key) && (nameInfo == pci[0].nameInfo.key))
                            {
                                // Percent counters are divided by 100, so a raw value of 4567
                                // becomes 45.67.
                                if (pci[0].unitInfo.key == "percent")
                                {
                                    d = d / 100;
                                }
                                // returnStr is overwritten on each match, so the last matching
                                // value is returned. ToString uses the current culture, producing
                                // "45,67" under a culture with a decimal comma.
                                returnStr = d.ToString();
                            }
                        }
                    }
                }
            }

            return returnStr;
        }


        /// <summary>
        /// Variant used by getWorkloadData. Instead of calling QueryPerfCounter for every series,
        /// it compares each series' counterId with counterInfo[0].key, the definition cached by
        /// startWorkloadDataCollection, which saves one round trip per series.
        /// </summary>
        private string getPerformanceData(
                                            ManagedObjectReference vmMor,
                                            string vmName,
                                            string groupInfo,
                                            string nameInfo,
                                            PerfCounterInfo[] counterInfo
        )
        {
            string returnStr = "";
            ManagedObjectReference perfMgrRef = _sic.perfManager;
            PerfProviderSummary perfSummary = _service.QueryPerfProviderSummary(perfMgrRef, vmMor);

            if (perfSummary.currentSupported || perfSummary.summarySupported)
            {
                System.DateTime currentTime = _service.CurrentTime(_svcRef);
                System.DateTime time = currentTime.Subtract(new System.TimeSpan(0, 0, 2 * perfSummary.refreshRate));
                System.DateTime endTime = currentTime.Subtract(new System.TimeSpan(0, 0, perfSummary.refreshRate));

                PerfMetricId[] metricIds = _service.QueryAvailablePerfMetric(
                                                                             perfMgrRef, vmMor, time, false,
                                                                        endTime, false, perfSummary.refreshRate, false
                );

                PerfQuerySpec querySpec = new PerfQuerySpec();
                querySpec.entity = vmMor;
                querySpec.metricId = metricIds;
                querySpec.maxSample = 1;
                querySpec.maxSampleSpecified = true;
                querySpec.startTime = time;
                querySpec.startTimeSpecified = true;
                querySpec.endTime = endTime;
                querySpec.endTimeSpecified = true;
                querySpec.intervalId = perfSummary.refreshRate;
                querySpec.intervalIdSpecified = true;
                querySpec.format = "normal";

                PerfEntityMetricBase[] perfEntityBase = _service.QueryPerf(perfMgrRef, new PerfQuerySpec[] { querySpec });

                foreach (PerfEntityMetric pem in perfEntityBase)
                {
                    PerfMetricSeries[] pms = pem.value;
                    foreach (PerfMetricSeries pms2 in pms)
                    {

                        PerfMetricIntSeries series = (PerfMetricIntSeries)pms2;
                        long[] val = series.value;

                        foreach (long v in val)
                        {
                            double d = System.Convert.ToDouble(v);

                            // Matching on counterId ensures only the cached counter's series
                            // contributes, and the key checks tie it to the requested group and
                            // name.
                            if ((pms2.id.counterId == counterInfo[0].key) && (groupInfo == counterInfo[0].groupInfo.key) && (nameInfo == counterInfo[0].nameInfo.key))
                            {
                                if (counterInfo[0].unitInfo.key == "percent")
                                {
                                    d = d / 100;
                                }
                                returnStr = d.ToString();
                            }
                        }
                    }
                }
            }

            return returnStr;
        }

        /// <summary>
        /// Runs the one-shot query for every VM from getVMsMORs and returns an n-by-2 array. For 3
        /// VMs, rows 0 to 2 hold the name in column 0 and the value string, or "", in column 1.
        /// Each VM costs several SOAP calls: name, summary, time, available metrics, query, and one
        /// counter lookup per series.
        /// </summary>
        public string[,] getPerformanceData(string groupInfo, string nameInfo)
        {
            string[,] returnData;

            ManagedObjectReference[] vmMors = getVMsMORs();
            returnData = new string[vmMors.Length, 2];

            for (int i = 0; i < vmMors.Length; ++i)
            {
                string vmName = getVmName(vmMors[i]);
                string data = getPerformanceData(vmMors[i], vmName, groupInfo, nameInfo);
                returnData[i, 0] = vmName;
                returnData[i, 1] = data;
            }

            return returnData;
        }

        /// <summary>
        /// First half of the workload pair. It rebuilds _virtualMachines with the name, reference
        /// and matched counter definition of each VM, which getWorkloadData then reuses.
        /// getWorkloadData does not refresh this list, so this has to run again for a changed VM
        /// set to be picked up.
        /// </summary>
        public void startWorkloadDataCollection(string groupInfo, string nameInfo)
        {
            ManagedObjectReference[] vmMors = getVMsMORs();
            _virtualMachines = new VirtualMachine[vmMors.Length];

            int id = 0;
            foreach (ManagedObjectReference vmMor in vmMors)
            {
                string vmName = getVmName(vmMor);
                _virtualMachines[id] = new VirtualMachine();
                _virtualMachines[id].Name = vmName;
                _virtualMachines[id].Mor = vmMor;

                // CounterInfo stays null for a VM whose provider supports no statistics or that
                // lacks the requested counter.
                PerfCounterInfo counterInfo = getPerfCounterInfo(vmMor, vmName, groupInfo, nameInfo);
                _virtualMachines[id].CounterInfo = counterInfo;

                id++;
            }
        }

        /// <summary>
        /// Second half of the pair. For each cached VM, it reads the current value of that VM's
        /// cached counter into CounterValue. startWorkloadDataCollection must have run first,
        /// because _virtualMachines is null until then and a foreach over null throws
        /// NullReferenceException.
        /// </summary>
        public void getWorkloadData(string groupInfo, string nameInfo)
        {
            foreach (VirtualMachine vm in _virtualMachines)
            {
                // The cached definition is wrapped in a one-element array because the overload
                // reads counterInfo[0].
                PerfCounterInfo[] counterInfo = new PerfCounterInfo[] { vm.CounterInfo };
                string data = getPerformanceData(vm.Mor, vm.Name, groupInfo, nameInfo, counterInfo);

                // An empty string, meaning no sample matched, is stored as -1. Otherwise the
                // string is parsed back with the same current culture it was formatted in.
                if (data != "")
                {
                    vm.CounterValue = System.Convert.ToDouble(data);
                }
                else
                {
                    vm.CounterValue = -1;
                }
            }
        }

        #endregion  Public Methods





    }
}
