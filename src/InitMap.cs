/*
 * Builds the square arena border from the first prefab in mapPre: 100 tiles along each edge,
 * spaced 0.65 apart at ±32.5, all parented under the map object. Tile i sits at i*0.65 - 32.5, so
 * positions run from -32.5 to 31.85, a span of 65 units.
 */
using UnityEngine;
/// <summary>
/// 创建地图
/// </summary>
public class InitMap : MonoBehaviour {
    public GameObject[] mapPre;
    private Transform map;
    // Use this for initialization
    void Start () {
        map = GameObject.Find("map").transform;
	    CreateMap();
    }
	
    void Update () {
	
    }
    /// <summary>
    /// 创建地图
    /// </summary>
    void CreateMap()
    {
        for (int i = 0; i < 100; i ++ )
        {
            GameObject map1 = Instantiate(mapPre[0], new Vector3(i*0.65f - 32.5f, 32.5f, 0), Quaternion.identity);
            map1.transform.parent = map;
            map1 = Instantiate(mapPre[0], new Vector3(i * 0.65f - 32.5f, -32.5f, 0), Quaternion.identity);
            map1.transform.parent = map;
        }
        for (int i = 0; i < 100; i++)
        {

            GameObject map1 = Instantiate(mapPre[0], new Vector3(32.5f, i * 0.65f - 32.5f, 0), Quaternion.identity);
            map1.transform.parent = map;
            map1 = Instantiate(mapPre[0], new Vector3(-32.5f, i * 0.65f - 32.5f, 0), Quaternion.identity);
            map1.transform.parent = map;
        }
    }
}
