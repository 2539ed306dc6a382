// Stand-in for Photon Unity Networking (PUN 1): no server; the host sets the room and connection state, Disconnect/LeaveRoom change it as a client sees it.
public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }

public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, none = 4, au = 5, usw = 6, sa = 7, cae = 8, kr = 9, @in = 10, ru = 11, rue = 12 }

public class NetworkingPeer
{
    public CloudRegionCode CloudRegion { get; set; } = CloudRegionCode.none;
}

public static class PhotonNetwork
{
    public static bool isMessageQueueRunning = true;
    public static NetworkingPeer networkingPeer = new NetworkingPeer();

    public static bool inRoom { get; set; }
    public static ConnectionState connectionState { get; set; }

    public static void Disconnect()
    {
        inRoom = false;
        connectionState = ConnectionState.Disconnected;
    }

    public static bool LeaveRoom()
    {
        bool was = inRoom;
        inRoom = false;
        return was;
    }

    internal static void Reset()
    {
        Disconnect();
        isMessageQueueRunning = true;
        networkingPeer = new NetworkingPeer();
    }
}
