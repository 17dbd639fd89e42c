/*
 * Defines the servers that API calls can target and how one is chosen. An APIServer is either a
 * remote address or a localhost process that Check launches on Windows when it is not running.
 * APIServerGroup holds the Primary and Support lists built by CreateDefaultGroups, each with a
 * Current server that delegates may override. APIServerClone is an editable copy whose changes
 * reach the real list only through Activate. SelectServer prompts through a registered page when a
 * group has several servers.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using static System.Net.WebRequestMethods;

namespace TORSARIA {
    public class APIServer {
        public delegate Task<APIServer> ShowServerSelectionPageDelegate(APIServerGroup inGroup, Page inPage);

        /// <summary>
        /// If this is left null, SelectServer returns null for any group of two or more servers.
        /// </summary>
        public static ShowServerSelectionPageDelegate ShowServerSelectionPage;

        public virtual string Name { get; set; }

        public virtual string Address { get; set; }

        public bool Active { get; set; } = true;

        public bool ReqLogin { get; set; }

        public bool BuiltIn { get; set; }

        public bool IsLocalProcess { get; protected set; }

        // -- used if auto-run local app
        public string LocalProcName { get; set; }
        public string ProcPath { get; protected set; }
        /// <summary>
        /// Id of the process Check found or started. A value of 0 means none is known, and Check
        /// then searches by name.
        /// </summary>
        private int ProcID { get; set; }

        public string NameWithStatus => Active ? Name : Name + " (inactive)";

        public APIServer(string inName, string inAddress, bool inReqLogin, bool inBuiltIn = false) {
            Name = inName;
            Address = inAddress;
            ReqLogin = inReqLogin;
            BuiltIn = inBuiltIn;
            
        }

        /// <summary>
        /// Local-process constructor. The address is localhost on the given port, or 5200 when no
        /// port is given, and login is never required. LocalProcName is the executable that Check
        /// looks for and starts.
        /// </summary>
        public APIServer(string inName, string inLocalProcessName, int? inPort = null, bool inBuiltIn = false) {
            Name = inName;
            Address = inPort is not int p ? $"http://localhost:5200" : $"http://localhost:{p}";
            ReqLogin = false;
            BuiltIn = inBuiltIn;
            IsLocalProcess = true;
            LocalProcName = inLocalProcessName;

            // A built-in local server takes this machine's host name and keeps the given name only
            // if the host name is null.
            if (BuiltIn) {
                // On Android, NetworkInterface doesn't work. Need to ask the Environment/
                Name = IPGlobalProperties.GetIPGlobalProperties().HostName ?? Name;
            }
        }

        protected APIServer() {

        }

        /// <summary>
        /// Ensures a local-process server is running, on Windows only. The cheapest steps come
        /// first: reuse the remembered id, then look for a live process with the executable's name,
        /// and only then start it.
        /// </summary>
        public virtual void Check() {
            if (!IsLocalProcess) {
                return;
            }
            
            if (DeviceInfo.Platform == DevicePlatform.WinUI) {
                if (ProcID != 0) {
                    var existingProcessByID = Process.GetProcesses().FirstOrDefault(p => p.Id == ProcID);  // null once it is gone
                    if (existingProcessByID != null && !existingProcessByID.HasExited) {
                        return;
                    } else {
                        ProcID = 0;
                    }
                }

                // Process names have no extension, so 'HQ3_Support.exe' is matched as
                // 'HQ3_Support'; any directory part is dropped as well.
                var existingProcess = from Process p in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(LocalProcName))
                                      where !p.HasExited
                                      select p;
                var first = existingProcess.FirstOrDefault();
                if (first != null) {
                    ProcID = first.Id;
                    return;
                }
                

                // The path is resolved once and cached. LocalProcName is tried as given, relative
                // to the current directory, then under the HQ3_Support folder in Program Files.
                if (ProcPath == null) {
                    string testProc = LocalProcName;
                    FileInfo info = new FileInfo(testProc);
                    if (!info.Exists) {
                        // Check installation path for PS
                        testProc = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                            "HQ3_Support", testProc);
                        info = new FileInfo(testProc);
                        if (!info.Exists) {
                            // this proc not there, don't try to start, just assume it's running somewhere else (not our problem).
                            return;
                        }
                    }
                    ProcPath = testProc;
                }

                // The id is kept only if the process is still alive right after starting.
                // Otherwise the next Check searches by name again.
                var proc = Process.Start(new ProcessStartInfo(ProcPath) { UseShellExecute = true });
                if (proc != null && !proc.HasExited) {
                    ProcID = proc.Id;
                }
            }
        }

        public static async Task<APIServer> SelectPrimaryServer() {

            return await SelectServer(APIServerGroup.Primary);
        }

        public static async Task<APIServer> SelectPrimaryServer(Page inPage) {

            return await SelectServer(APIServerGroup.Primary, inPage);
        }

        public static async Task<APIServer> SelectSupportServer() {
            return await SelectServer(APIServerGroup.Support);
        }

        public static async Task<APIServer> SelectSupportServer(Page inPage) {
            return await SelectServer(APIServerGroup.Support, inPage);
        }

        private static async Task<APIServer> ShowSelectionPage(APIServerGroup inGroup, Page inPage) {
            if (ShowServerSelectionPage == null) {
                return null;
            }
            return await ShowServerSelectionPage.Invoke(inGroup, inPage);
        }

        /// <summary>
        /// Returns null when there is no page or the group is empty, and the single server without
        /// a prompt. Otherwise it returns whatever the registered page gives back, always showing
        /// that page on the main thread. The group's Current is not changed here.
        /// </summary>
        public static async Task<APIServer> SelectServer(APIServerGroup inGroup, Page inPage = null) {
            inPage ??= Shell.Current.CurrentPage;
            if (inPage == null) {
                return null;
            }

            switch (inGroup.Count) {
                case 0: {
                    return null;
                }
                   
                case 1: {
                    return inGroup[0];
                }
                    
            }

            APIServer res = null;
            if (MainThread.IsMainThread) {
                res = await ShowSelectionPage(inGroup, inPage);
            } else {
                await MainThread.InvokeOnMainThreadAsync(async () => {
                    res = await ShowSelectionPage(inGroup, inPage);
                });
            }

            return res;
        }

    }

    /// <summary>
    /// Original is null for a server being added. ServerGroup records which static group the copy
    /// belongs to.
    /// </summary>
    public class APIServerClone : APIServer {

        public APIServerGroup ServerGroup { get; private set; }

        public APIServer Original { get; private set; }

        /// <summary>
        /// Set by any assignment to Name or Address through this class. Activate copies both back
        /// to Original only when it is set.
        /// </summary>
        public bool Changed { get; private set; }

        public bool WillDelete { get; set; }

        public bool Checking { get; set; }

        public bool ShowStatus => !Checking;

        public override string Name {
            get { return base.Name; }
            set {
                Changed = true;
                base.Name = value;
            }
        }

        public override string Address {
            get { return base.Address; }
            set {
                Changed = true;
                base.Address = value;
            }
        }

        /// <summary>
        /// Icons are chosen by priority. WillDelete shows delete. A new server shows add if active
        /// and alert if not. An inactive existing server shows alert. The group's current server
        /// shows star. Any other server shows seal if built-in and arrow if user-added.
        /// </summary>
        public ImageSource StatusImage {
            get {
                if (WillDelete) {
                    return ImageSource.FromFile("delete.png");
                }
                if (Original == null) {
                    return Active ? ImageSource.FromFile("add.png") : ImageSource.FromFile("alert.png");
                }
                if (!Active) {
                    return ImageSource.FromFile("alert.png");
                }
                if (ServerGroup.Current == Original) return ImageSource.FromFile("star.png");

                return !BuiltIn ? ImageSource.FromFile("arrow.png") : ImageSource.FromFile("seal.png");
            }
        }

        public APIServerClone(string inName, string inAddress, APIServerGroup inGroup) {
            Original = null;
            ServerGroup = inGroup;
            Active = false;
            BuiltIn = false;
            Name = inName;
            Address = inAddress;
            IsLocalProcess = false;
            Changed = true;
        }

        public APIServerClone(APIServer inOriginal) {
            Original = inOriginal;
            Active = inOriginal.Active;
            BuiltIn = inOriginal.BuiltIn;
            Name = inOriginal.Name;
            Address = inOriginal.Address;
            ReqLogin = inOriginal.ReqLogin;
            IsLocalProcess = inOriginal.IsLocalProcess;
            LocalProcName = inOriginal.LocalProcName;
            ProcPath = inOriginal.ProcPath;

            // Membership is checked by reference. If the original is in neither static group,
            // ServerGroup stays null.
            if (APIServerGroup.Primary.Contains(inOriginal)) {
                ServerGroup = APIServerGroup.Primary;
            } else if (APIServerGroup.Support.Contains(inOriginal)) {
                ServerGroup = APIServerGroup.Support;
            }
        }

        /// <summary>
        /// Built-in servers and ones marked for deletion are left alone. A new clone becomes a
        /// fresh remote APIServer appended to the group, and it is active whatever the clone's
        /// Active says. An existing one gets Name and Address copied back. With inMakeCurrent, the
        /// result then becomes the group's Current.
        /// </summary>
        public void Activate(bool inMakeCurrent = false) {
            if (WillDelete || BuiltIn) {
                return;
            }

            if (Original == null) {
                var newServer = new APIServer(Name, Address, ReqLogin);
                ServerGroup.Add(newServer);
                if (inMakeCurrent) {
                    ServerGroup.Current = newServer;
                }
            } else {
                if (Changed) {
                    Original.Name = Name;
                    Original.Address = Address;
                }
                if (inMakeCurrent) {
                    ServerGroup.Current = Original;
                }
            }
        }
    }
    public class APIServerGroup : List<APIServer> {
        public delegate APIServer GetCurrentServerDelegate();
        public delegate Task<APIServer> GetCurrentServerAsyncDelegate();

        public GetCurrentServerDelegate OnCurrentServer;
        public GetCurrentServerAsyncDelegate OnCurrentServerAsync;

        public static string BaseURL { get; private set; }

        public static APIServerGroup Primary;
        public static APIServerGroup Support;

        /// <summary>
        /// Replaces both static groups. Each group first gets its built-in servers, then OnNewGroup
        /// may add servers or set Current; LoadServers fits this signature. If Current is still
        /// null afterwards, the first server is used. Off Windows, Support starts empty.
        /// </summary>
        public static async Task CreateDefaultGroups(string inBaseURL, Func<APIServerGroup, Task> OnNewGroup) {
            // -- main primary group
            BaseURL = inBaseURL;
            APIServerGroup.Primary = new APIServerGroup("Primary");
            APIServerGroup.Primary.Add(new APIServer("HQServer", "https://hqserver.example", true, true));
            APIServerGroup.Primary.Add(new APIServer("Azure", "https://hqserver-azure.example", true, true));
            if (OnNewGroup != null) {
                await OnNewGroup(APIServerGroup.Primary);
            }
            if (APIServerGroup.Primary.Current == null && APIServerGroup.Primary.Count > 0) {
                APIServerGroup.Primary.Current = APIServerGroup.Primary[0];
            }
            // -- support group
            APIServerGroup.Support = new APIServerGroup("Support");
            if (DeviceInfo.Platform == DevicePlatform.WinUI) {
                APIServerGroup.Support.Add(new APIServer("Local Support", "HQ3_Support.exe", null, true));
            }
            if (OnNewGroup != null) {
                await OnNewGroup(APIServerGroup.Support);
            }
            if (APIServerGroup.Support.Current == null && APIServerGroup.Support.Count > 0) {
                APIServerGroup.Support.Current = APIServerGroup.Support[0];
            }
        }

        /// <summary>
        /// The delegate's result wins, even when it is null. Current is used only when no delegate
        /// is set or the delegate throws.
        /// </summary>
        public APIServer GetCurrentServer() {
            var res = Current;
            if (OnCurrentServer != null) {
                try {
                    res = OnCurrentServer();
                } catch {
                    // -- eh, try again later
                }
            }
            return res;
        }

        /// <summary>
        /// Tries the async delegate first, then the sync one, then Current. If the async delegate
        /// throws, Current is returned and the sync delegate is not tried.
        /// </summary>
        public async Task<APIServer> GetCurrentServerAsync() {
            var res = Current;
            if (OnCurrentServerAsync != null) {
                try {
                    res = await OnCurrentServerAsync();
                } catch {
                    // -- eh, try again later
                }
            } else if (OnCurrentServer != null) {
                try {
                    res = OnCurrentServer();
                } catch {
                    // -- eh, try again later
                }
            }
            return res;
        }

        public APIServer Current { get; set; }

        public string Name { get; set; }

        protected APIServerGroup(string inName) {
            Name = inName;
        }

        /// <summary>
        /// Keeps Current while it is active; otherwise takes the first active server in list order.
        /// If none is active, Current is left as it was, possibly null.
        /// </summary>
        public void UpdateCurrentServer() {
            lock (this) {
                if (Current != null && Current.Active) {
                    // -- use this one, it's working
                    return;
                }

                foreach (var s in this) {
                    if (s.Active) {
                        Current = s;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Appends servers saved under the key '&lt;group name&gt;_Servers'. Entries are joined by
        /// '&amp;' and each has the form 'name|address|reqLogin', so 'A|x|true&amp;B|y' adds A and
        /// silently skips B, which has only two fields. A reqLogin that fails to parse is logged
        /// and its entry skipped. Loaded servers are remote, active and not built-in, and
        /// duplicates are not checked.
        /// </summary>
        public static async Task LoadServers(APIServerGroup inGroup) {
            try {
                var backup = await SecureStorage.Default.GetAsync(inGroup.Name + "_Servers");
                if (String.IsNullOrEmpty(backup)) {
                    return;
                }

                foreach (var s in backup.Split('&')) {
                    var fields = s.Split('|');
                    if (fields.Length == 3) {
                        try {
                            APIServer server = new APIServer(fields[0], fields[1], bool.Parse(fields[2]));
                            inGroup.Add(server);
                        } catch (Exception e) {
                            App.Logger.gLogger.Error(e, $"Failed to load server {fields[0]}");
                        }
                    }
                }
            } catch (Exception e) {
                // probably no SecureStorage on this platform
                App.Logger.gLogger.Error(e, "SecureStorage is not available");
            }
        }

    }
}
