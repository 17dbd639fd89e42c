/*
 * Holds a static device key and a device description string, which is built on first read from the
 * MAUI DeviceInfo manufacturer, model and name and then cached.
 */
namespace TORSARIA.App
{
    public class DeviceMgr
    {
        private static string sDeviceID { get; set; }

        public static PrimaryKey DeviceKey { get; set; } 

        public static string DeviceID
        {
            get
            {
                if (sDeviceID == null)
                    sDeviceID = $"{Microsoft.Maui.Devices.DeviceInfo.Manufacturer} {Microsoft.Maui.Devices.DeviceInfo.Model} {Microsoft.Maui.Devices.DeviceInfo.Name}";

                return sDeviceID;
            }
        }
    }
}
