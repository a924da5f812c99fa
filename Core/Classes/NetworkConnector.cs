using System.Runtime.InteropServices;

namespace BELTATRO.Core.Classes
{
    /// <summary>Logs on to a Windows network share (WNetAddConnection2 of mpr.dll).</summary>
    public class NetworkConnector
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NetResource
        {
            public int Scope;
            public int Type = 1; // RESOURCETYPE_DISK
            public int DisplayType;
            public int Usage;
            public string LocalName;
            public string RemoteName;
            public string Comment;
            public string Provider;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(NetResource netResource, string password, string userName, int flags);

        /// <summary>Connects to the share; 0 on success, else the Windows error code.</summary>
        public int TryConnectNetwork(string remoteName, string userName, string password)
        {
            return WNetAddConnection2(new NetResource { RemoteName = remoteName }, password, userName, 0);
        }
    }
}
