/*
 * Popup form that creates or edits a server entry and hands it back as the popup's result when
 * saved.
 */
using TORSARIA;

#nullable disable

namespace HQ.Pages.Other
{
    public partial class ServerPage: CommunityToolkit.Maui.Views.Popup
    {
        private APIServer mServer;
        private APIServerGroup mServerGroup;

        /// <summary>
        /// Create mode: no server yet, so saving builds a new one in this group.
        /// </summary>
        public ServerPage(APIServerGroup inServerGroup)
        {
            InitializeComponent();
            mServer = null;
            mServerGroup = inServerGroup;
        }

        /// <summary>
        /// Edit mode: the fields are prefilled, and saving changes this server in place.
        /// </summary>
        public ServerPage(APIServer inServer)
        {
            InitializeComponent();
            mServer = inServer;
            nameFld.Text = mServer.Name;
            addressFld.Text = mServer.Address;
        }
        
        private void saveBtn_Clicked(object sender, EventArgs e)
        {
            string address = addressFld.Text ?? string.Empty;
            if (!address.StartsWith("http"))
            {
                address = "http://" + address;
            }

            if(mServer == null)
            {
                mServer = new APIServerClone(nameFld.Text, address, mServerGroup);
            }
            else
            {
                mServer.Name = nameFld.Text;
                mServer.Address = address;
            }

            // The caller receives the new or edited server as the popup result.
            this.Close(mServer);
        }
    }
}
