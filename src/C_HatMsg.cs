/// <summary>
/// 产生帽子消息
/// </summary>
public class C_Hat {
    public int h;
    public string a;
    public string t;
    /// <summary>
    /// CreateHat spawns a hat when x is nonzero; an x of zero sends the message down its pickup
    /// path.
    /// </summary>
    public double x;
    public double y;
}

public class C_HatPickScuuess{
    public string t;
    public string a;
    public int h;
    public int p;
}

public class C_HatSuccess {
    public int p;
    public int h;
    public string a;
    public string t;
}
