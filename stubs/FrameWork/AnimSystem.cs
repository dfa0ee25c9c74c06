// Stand-in for the framework's AnimSystem: moves an object (its position, or a UI object's
// anchored position) from one point to another over the engine's frames, then calls back.
// AnimData is one such animation, or a plain delayed callback.
using System.Collections.Generic;
using UnityEngine;

public delegate void AnimCallBack(params object[] arg);
public delegate Vector3 AnimCustomMethodVector3(Vector3 from, Vector3 to, float t);

public enum InterpType
{
    Default,
    Linear,
}

public enum RepeatType
{
    Once,
    Loop,
    PingPang,
}

public class AnimData
{
    public GameObject m_animGameObejct;
    public Vector3 m_fromV3, m_toV3;
    public bool m_isLocal, m_isUgui;
    public float m_delayTime;
    public float m_totalTime;
    public float m_currentTime;
    public AnimCallBack m_callBack;
    public object[] m_parameter;

    public void ExecuteCallBack()
    {
        m_callBack?.Invoke(m_parameter);
    }

    /// <summary>Advances the move; true when it has ended.</summary>
    internal bool Step(float dt)
    {
        if (m_animGameObejct == null) return true;
        if (m_delayTime > 0) { m_delayTime -= dt; return false; }
        m_currentTime += dt;
        float t = m_totalTime <= 0 ? 1 : Mathf.Clamp01(m_currentTime / m_totalTime);
        Vector3 p = Vector3.LerpUnclamped(m_fromV3, m_toV3, t);
        Transform tf = m_animGameObejct.transform;
        if (m_isUgui && tf is RectTransform rt) rt.anchoredPosition3D = p;
        else if (m_isLocal) tf.localPosition = p;
        else tf.position = p;
        return t >= 1;
    }
}

public static class AnimSystem
{
    static readonly List<AnimData> s_Anims = new List<AnimData>();

    sealed class Runner : MonoBehaviour
    {
        void Update()
        {
            foreach (AnimData a in s_Anims.ToArray())
            {
                if (!a.Step(Time.deltaTime)) continue;
                s_Anims.Remove(a);
                if (a.m_animGameObejct != null) a.ExecuteCallBack();
            }
        }
    }

    static void Start(AnimData data)
    {
        if (Object.FindObjectOfType<Runner>() == null)
        {
            var go = new GameObject("[AnimSystem]");
            Object.DontDestroyOnLoad(go);
            go.AddComponent<Runner>();
        }
        s_Anims.Add(data);
    }

    public static AnimData Move(GameObject animObject, Vector3? from, Vector3 to, float delayTime = 0, float time = 0.5f,
        bool isLocal = true, InterpType interp = InterpType.Default, bool IsIgnoreTimeScale = false,
        RepeatType repeatType = RepeatType.Once, int repeatCount = -1, AnimCustomMethodVector3 customMethod = null,
        AnimCallBack callBackFunc = null, params object[] parameter)
    {
        Transform tf = animObject.transform;
        var data = new AnimData
        {
            m_animGameObejct = animObject, m_isLocal = isLocal, m_toV3 = to, m_delayTime = delayTime, m_totalTime = time,
            m_fromV3 = from ?? (isLocal ? tf.localPosition : tf.position), m_callBack = callBackFunc, m_parameter = parameter
        };
        Start(data);
        return data;
    }

    public static AnimData UguiMove(GameObject animObject, Vector3? from, Vector3 to, float time = 0.5f, float delayTime = 0,
        InterpType interp = InterpType.Default, bool IsIgnoreTimeScale = false, RepeatType repeatType = RepeatType.Once,
        int repeatCount = -1, AnimCallBack callBack = null, params object[] parameter)
    {
        var rt = (RectTransform)animObject.transform;
        var data = new AnimData
        {
            m_animGameObejct = animObject, m_isUgui = true, m_toV3 = to, m_delayTime = delayTime, m_totalTime = time,
            m_fromV3 = from ?? rt.anchoredPosition3D, m_callBack = callBack, m_parameter = parameter
        };
        Start(data);
        return data;
    }
}
