/*
 * C_position holds t and a list p, empty not null, of PosMsgSub entries.
 */
using System.Collections.Generic;

public class C_position {
    public string t;
    public List<PosMsgSub> p = new List<PosMsgSub>();
}
public class PosMsgSub{
    public int p;
    public double x;
    public double y;
}
