/// <summary>
/// Holds a lobby's ID, serial and lock and dispatched flags as public fields that the constructors
/// set without checking.
/// </summary>
public class ZombieLobbyData
{
    public int ID;
    
    public bool IsLock = false;
    
    public long Serial = 0;
    
    public bool IsDispatched = false;
    
    /// <summary>
    /// Leaves both flags false, the same as their field defaults.
    /// </summary>
    public ZombieLobbyData(int id, long serial)
    {
        ID = id;
        Serial = serial;
        IsLock = false;
        IsDispatched = false;
    }

    public ZombieLobbyData(int id, long serial, bool isLock, bool isDispatched)
    {
        ID = id;
        Serial = serial;
        IsLock = isLock;
        IsDispatched = isDispatched;
    }
}
