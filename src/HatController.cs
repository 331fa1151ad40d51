/*
 * Tracks locally spawned and server-sent hats in one dictionary keyed by hat id, with each object
 * named by its id. Update spawns local hats at a fixed rate, and CreateHat, bound to
 * InitDelegate.CreateHatDel, adds, replaces or removes hats from server messages. ClearAllHat
 * empties it at round end. GetHatDictionary exposes the live dictionary, which GameUI.ReGame
 * clears.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class HatController : MonoBehaviour {

    public GameObject hat;
    private Dictionary<int, GameObject> hatDictionary = new Dictionary<int, GameObject>();

    private List<GameObject> castHat = new List<GameObject>();
    private int id = 1;
    /// <summary>
    /// Starting at 1 makes the first Update spawn a hat at once.
    /// </summary>
    private float TotalTime = 1;
    // Use this for initialization
    void Start()
    {
        //绑定帽子消息
        InitDelegate.CreateHatDel = null;
        InitDelegate.CreateHatDel += CreateHat;
    }

    // Update is called once per frame
    void Update()
    {
        TotalTime += Time.deltaTime;
        // Every 0.1 s (6/60) one hat is added while the count is 50 or less, so the count tops out
        // at 51.
        if (TotalTime >= (6.0 / 60.00))
        {
            TotalTime = 0;
            if (hatDictionary.Count > 50)
            {
                return;
            }
            // Local ids and server ids share this dictionary: ids the server has taken are skipped.
            while (hatDictionary.ContainsKey(id))
            {
                id++;
            }
            // Positions lie within ±30, inside the ±32.5 border InitMap builds; local hats sit at
            // z 0, server hats at z -5.
            GameObject hatobj = Instantiate(hat, new Vector3(Random.Range(-30f, 30f), Random.Range(-30f, 30f)), Quaternion.identity);
            hatobj.transform.name = string.Empty + id;
            hatDictionary.Add(id,hatobj);
            id++;
        }
    }
    /// <summary>
    /// 响应GamePanel中帽子的消息
    /// </summary>
    /// <param name="msg"></param>
    public void CreateHat(string msg = "")
    {
        C_Hat hatObj = JsonMapper.ToObject<C_Hat>(msg);
        int hatID = hatObj.h;
        // An x of exactly 0 means a pickup: the body is reread as C_HatPickScuuess, and hat h is
        // removed if known.
        if (hatObj.x != 0)
        {
            //创建帽子
            GameObject h = Instantiate(hat, new Vector3((float)hatObj.x, (float)hatObj.y, -5), Quaternion.identity);
            h.transform.name = string.Empty + hatID;
            // 已有同id的帽子时，以服务器的帽子替换它
            if (hatDictionary.ContainsKey(hatID))
            {
                Destroy(hatDictionary[hatID]);
            }
            hatDictionary[hatID] = h;
        }
        else
        {
            C_HatPickScuuess scuuess = JsonMapper.ToObject<C_HatPickScuuess>(msg);
            int hid = scuuess.h;
            //是否存在此帽子
            if (hatDictionary.ContainsKey(hid))
            {
                GameObject ho = hatDictionary[hid];
                DestroyObject(ho);
                hatDictionary.Remove(hid);
            }
        }
    }

    public void PickUpHat(string msg)
    {
    }

    /// <summary>
    /// 清除所有帽子
    /// </summary>
    public void ClearAllHat()
    {
        foreach (KeyValuePair<int, GameObject> item in hatDictionary)
        {
            Destroy(item.Value);
        }
        hatDictionary.Clear();
    }

    public Dictionary<int, GameObject> GetHatDictionary()
    {
        return hatDictionary;
    }
}
