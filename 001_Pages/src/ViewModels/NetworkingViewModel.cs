/*
 * Keeps editable Primary and Support lists of APIServerClone wrappers, built at construction with
 * one per APIServer in each group. ServerChanged adds newly created clones, and VerifyServer sends
 * a HealthCheck through a given server and records whether it answered. ActivateServers applies
 * the edits: it drops entries flagged WillDelete that are not built in, calls Activate(false) on
 * the rest and writes each group's user-added servers to SecureStorage.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Net.NetworkInformation;
using TORSARIA;
using HQApp;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;

namespace HQ.ViewModels
{
    internal class NetworkingViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string name = "")
            => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        public ObservableCollection<APIServerClone> Primary { get; set; }
        public ObservableCollection<APIServerClone> Support { get; set; }

        public NetworkingViewModel()
        {
            this.Primary = CloneServers(APIServerGroup.Primary);
            this.Support = CloneServers(APIServerGroup.Support);
        }


        /// <summary>
        /// Wraps each server of the group in its own clone, collected into a new
        /// ObservableCollection.
        /// </summary>
        ObservableCollection<APIServerClone> CloneServers(APIServerGroup inGroup)
        {
            ObservableCollection<APIServerClone> o = new ObservableCollection<APIServerClone>();
            foreach (APIServer item in inGroup)
            {
                o.Add(new APIServerClone(item));
            }

            return (o);
        }


        public void ServerChanged(APIServerClone inServer)
        {
            // A clone with no Original that neither list holds is a newly created server; it goes
            // into the list matching its ServerGroup, and any other group is ignored.
            if (inServer.Original == null && !this.Primary.Contains(inServer) && !this.Support.Contains(inServer))
            {
                if (inServer.ServerGroup == APIServerGroup.Primary)
                {
                    this.Primary.Add(inServer);
                    this.OnPropertyChanged(nameof(Primary));
                }
                else if (inServer.ServerGroup == APIServerGroup.Support)
                {
                    this.Support.Add(inServer);
                    this.OnPropertyChanged(nameof(Support));
                }
            }
            else
            {
                // For an existing server, only name and address notifications are raised, on this
                // view model.
                this.OnPropertyChanged(nameof(APIServer.Name));
                this.OnPropertyChanged(nameof(APIServer.Address));
            }

            this.OnPropertyChanged(nameof(APIServerClone.Checking));
            this.OnPropertyChanged(nameof(APIServerClone.ShowStatus));
        }



        public void VerifyServer(APIServerClone inServer)
        {
            if (inServer == null)
            {
                return;
            }

            // Checking is set and announced before the request starts, so the status indicator
            // shows during the call.
            inServer.Checking = true;
            this.ServerChanged(inServer);

            var check = new HealthCheck("0", DeviceInfo.Platform.ToString(), DeviceInfo.Idiom.ToString());

            // Both the success and the error callback go to UpdateServer, which sets Active from
            // the Result; the clone is passed as the final argument.
            Requester.StartRequest<HealthCheck>(check, (HealthCheck inRequest) =>
            {
                UpdateServer(inRequest, inServer);
            },
            (HealthCheck inRequest) =>
            {
                UpdateServer(inRequest, inServer);
            }, null, false, inServer);
        }

        void UpdateServer(HealthCheck inRequest, APIServerClone server)
        {
            var results = inRequest.Result;
            // Active only when a result came back with Status -1; a missing result counts as
            // inactive.
            server.Active = results != null && results.Status == -1;
            server.Checking = false;
            this.OnPropertyChanged(nameof(APIServerClone.Checking));
            this.OnPropertyChanged(nameof(APIServerClone.StatusImage));
            this.OnPropertyChanged(nameof(APIServerClone.ShowStatus));
        }

        void RemoveServers(ICollection<APIServerClone> inServers)
        {
            // Marked entries are copied to a list first, because removing from the collection
            // while enumerating it would throw.
            List<APIServerClone> removalList = inServers.Where(s => s.WillDelete).ToList();

            if (removalList == null && removalList.Count() == 0)
            {
                return;
            }

            foreach (var i in removalList)
            {
                // You cannot remove the built-in servers
                if (!i.BuiltIn)
                {
                    // Built-in entries flagged WillDelete stay in the list, and SaveServers still
                    // omits them because it skips built-in servers.
                    inServers.Remove(i);

                    if (i.Original != null)
                    {
                        // A clone of a pre-existing server also removes that server from its
                        // group; new clones have no Original to remove.
                        i.ServerGroup.Remove(i.Original);
                    }
                }
            }
        }


        public void ActivateServers()
        {
            // Removal runs first, so deleted entries are neither activated nor saved.
            RemoveServers(this.Primary);
            RemoveServers(this.Support);

            this.Primary.ToList().ForEach((s) => s.Activate(false));
            this.Support.ToList().ForEach((s) => s.Activate(false));

            SaveServers(this.Primary, APIServerGroup.Primary);
            SaveServers(this.Support, APIServerGroup.Support);
        }
        /// <summary>
        /// Stores each non-built-in, non-deleted server as Name|Address|ReqLogin and joins the
        /// entries with '&amp;', so two servers give Name1|Addr1|R1&amp;Name2|Addr2|R2 under the
        /// key &lt;group name&gt;_Servers. When there is nothing to store, the key is removed
        /// rather than written empty. Being async void, it cannot be awaited by callers.
        /// </summary>
        public static async void SaveServers(ObservableCollection<APIServerClone> inServers, APIServerGroup inGroup)
        {
            var sb = new System.Text.StringBuilder();
            bool first = true;

            foreach (var s in inServers)
            {
                if (s.BuiltIn == false && s.WillDelete == false)
                {
                    // first suppresses the separator before the initial entry.
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        sb.Append('&');
                    }
                    sb.Append($"{s.Name}|{s.Address}|{s.ReqLogin}");
                }
            }

            if (sb.Length > 0)
            {
                await SecureStorage.Default.SetAsync(inGroup.Name + "_Servers", sb.ToString());
            }
            else
            {
                SecureStorage.Default.Remove(inGroup.Name + "_Servers");
            }
        }
    }
}
