using UnityEngine;

/// <summary>
/// Root of the match scene VSFlagMain. The match code reaches the map, the flag and the alarm
/// through Instance, which is null while no match scene is loaded.
/// </summary>
public class FlagGameManager : MonoBehaviour
{
    public static FlagGameManager Instance;
    public Transform MapTF;         //地图
    public Transform FlogTF;        //旗子
    public MeshRenderer Flag;       //旗面
    public MeshRenderer UpFlag;     //上飞旗
    public MeshRenderer UpFlag1;
    public GameObject JingBao;      //警报

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
