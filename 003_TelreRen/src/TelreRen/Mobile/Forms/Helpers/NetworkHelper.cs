/*
 * Decides whether syncing may run now, based on the connection state and the persisted SyncMode.
 */
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using System;
using System.Linq;
using Xamarin.Forms;

namespace TelreRen.Mobile.Forms.Helpers
{
    public class NetworkHelper
    {
        public NetworkHelper()
        {
        }

        /// <summary>
        /// Returns false when offline or with Never, true on WiFi for any other mode, and true on
        /// cellular only with Always. So JustWLan with only a cellular connection gives false.
        /// </summary>
        public static bool IsSyncAllowedAndPossible()
        {
            if (CrossConnectivity.Current.IsConnected == false || Settings.Instance.SyncMode == SyncModes.Never)
            {
                return false;
            }
            var connections = CrossConnectivity.Current.ConnectionTypes;

            if (CrossConnectivity.Current.IsConnected && connections.Contains(ConnectionType.WiFi) && Settings.Instance.SyncMode != SyncModes.Never)
            {
                return true;
            }

            if (CrossConnectivity.Current.IsConnected && connections.Contains(ConnectionType.Cellular) && Settings.Instance.SyncMode == SyncModes.Always)
            {
                return true;
            }
            return false;
        }
    }
}
