/*
 * C_playerInfo holds t, r and a list i, null until set, of InfoMsgSub rows.
 */
using System.Collections.Generic;

public class C_playerInfo {
    public string t;
    public int r { get; set; }
    public List<InfoMsgSub> i { get; set; }
}
public class InfoMsgSub{
    public string n;
    public int hg;
    public int hp;
    public int p;
    public double x;
    public double y;
}
