// Stand-in for Plugin.Connectivity: the connection type comes from env FORMS_CONNECTION (WiFi (default), Cellular, None).
using System;
using System.Collections.Generic;

namespace Plugin.Connectivity.Abstractions
{
    public enum ConnectionType { Cellular, WiFi }
    public class ConnectivityChangedEventArgs : EventArgs { }
}

namespace Plugin.Connectivity
{
    using Plugin.Connectivity.Abstractions;

    public class CrossConnectivity
    {
        public static CrossConnectivity Current { get; } = new CrossConnectivity();
        static string Mode => Environment.GetEnvironmentVariable("FORMS_CONNECTION") ?? "WiFi";
        public bool IsConnected => !Mode.Equals("None", StringComparison.OrdinalIgnoreCase);
        public IEnumerable<ConnectionType> ConnectionTypes =>
            IsConnected ? new[] { Enum.Parse<ConnectionType>(Mode, true) } : new ConnectionType[0];
#pragma warning disable CS0067
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}
