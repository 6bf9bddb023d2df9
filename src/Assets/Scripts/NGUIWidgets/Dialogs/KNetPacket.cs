using System;

/// <summary>Sends the packets to the game server and keeps the last one to send it again.</summary>
public class KNetPacket
{
    private static Action _lastPacket;

    public static void Send(Action packet)
    {
        _lastPacket = packet;
        packet();
    }

    public static void ResendPacket()
    {
        _lastPacket();
    }
}
