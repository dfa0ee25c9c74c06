/*
 * Caches shared sprite atlases and the UIGray material in static fields. Each getter loads its
 * asset by name through ResourceManager.Load on the first request and returns the cached object on
 * later requests. Nothing in the class clears these fields, so a loaded asset stays referenced for
 * the life of the process.
 */
using UnityEngine;
using UnityEngine.U2D;

public class ResManager
{

    /// <summary>
    /// Each field is filled only by its own getter. Unity's overloaded null check also treats a
    /// destroyed asset as null, so such an asset is loaded again.
    /// </summary>
    private static SpriteAtlas itemAtlas;
    private static SpriteAtlas btnBGAtlas;//公共界面按鈕 
    private static SpriteAtlas rankAtlas;
    private static SpriteAtlas emotionAtlas;
    private static SpriteAtlas DanIcon;
    private static SpriteAtlas SpecAtlas;
    private static SpriteAtlas headIconAtlas;
    private static SpriteAtlas achievementAtlas;
    private static Material uiGray;
    public static SpriteAtlas GetHeadIconAtlas()
    {
        // If Load returns null, the field stays null and the next call tries again.
        if (headIconAtlas == null)
        {
            headIconAtlas = ResourceManager.Load<SpriteAtlas>("HeadIconAtlas");
            return headIconAtlas;
        }
        else
        {
            return headIconAtlas;
        }
    }

    public static SpriteAtlas GetItemAtlas()
    {
        if (itemAtlas == null)
        {
            itemAtlas = ResourceManager.Load<SpriteAtlas>("ItemIconAtlas");
            return itemAtlas;
        }
        else
        {
            return itemAtlas;
        }
    }

    public static SpriteAtlas GetDanIconAtlas()
    {
        if (DanIcon == null)
        {
            DanIcon = ResourceManager.Load<SpriteAtlas>("DanIcon");
            return DanIcon;
        }
        else
        {
            return DanIcon;
        }
    }

    public static SpriteAtlas GetSpecAtlas()
    {
        if (SpecAtlas == null)
        {
            SpecAtlas = ResourceManager.Load<SpriteAtlas>("specAtlas");
            return SpecAtlas;
        }
        else
        {
            return SpecAtlas;
        }
    }

    public static SpriteAtlas GetBtnBGAtlas()
    {
        if (btnBGAtlas == null)
        {
            // The button atlas is loaded under the key SetBtnBG, which differs from the field
            // name.
            btnBGAtlas = ResourceManager.Load<SpriteAtlas>("SetBtnBG");
            return btnBGAtlas;
        }
        else
        {
            return btnBGAtlas;
        }
    }

    public static SpriteAtlas GetRankAtlas()
    {
        if (rankAtlas == null)
        {
            rankAtlas = ResourceManager.Load<SpriteAtlas>("RankAtlas");
            return rankAtlas;
        }
        else
        {
            return rankAtlas;
        }
    }

    public static SpriteAtlas GetEmotionAtlas()
    {
        if (emotionAtlas == null)
        {
            emotionAtlas = ResourceManager.Load<SpriteAtlas>("EmotionAtlas");
            return emotionAtlas;
        }
        else
        {
            return emotionAtlas;
        }
    }

    public static SpriteAtlas GetAchievementAtlas()
    {
        if (achievementAtlas == null)
        {
            achievementAtlas = ResourceManager.Load<SpriteAtlas>("AchievementAtlas");
            return achievementAtlas;
        }
        else
        {
            return achievementAtlas;
        }
    }

    /// <summary>
    /// Same lazy pattern, for a Material instead of a SpriteAtlas.
    /// </summary>
    public static Material GetUIGray()
    {
        if (uiGray == null)
        {
            uiGray = ResourceManager.Load<Material>("UIGray");

            return uiGray;
        }
        return uiGray;

    }
}
