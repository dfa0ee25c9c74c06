/*
 * Creates one App when the class is first used and exposes it through Game. That App owns a single
 * UCharacterMgr, which callers reach through CharacterMgr, for example when building a soldier
 * model.
 */
using UnityEngine;


#region App单例
/// <summary>

/// 全局单例，主要用于快速访问重要对象或管理器的实例

/// </summary>

public class App
{

    #region static attribute 静态属性

    public static App Game

    {

        get

        {

            return app;

        }

    }

    //角色创建管理器
    public UCharacterMgr CharacterMgr
    {
        get
        {
            return characterMgr;
        }
    }

    #endregion

    #region Private Field 私有字段

    /// <summary>
    /// A static initializer creates this instance, and nothing shown reassigns it, so Game always
    /// returns the same object.
    /// </summary>
    private static App app = new App();

    private UCharacterMgr characterMgr = new UCharacterMgr();

    #endregion

    #region lifecycle(生命周期)

    public App()
    {
        //预留给外部使用。
    }

    #endregion

}
#endregion
