/// <summary>
/// 技能组, the skill level table's m_SkillGroup: skill (10+N)001 is group N, its levels 1NNLL
/// (12001 BingDongle, level 1 is 10201).
/// </summary>
public enum SkillType
{
    ZiBaoJi = 1,
    BingDongle = 2,
    FuLu = 3,
    MeiHuo = 4,
    KongHe = 5,
    OMYGOD = 6,
    ChouDan = 7,
    LeiJi = 8,
    HaLiLuYa = 9,
    ShuiShi = 11,
    FanGunBa = 12,
    HandOfGod = 13,
    JingXiXianJin = 14,
    BaoNuWaWa = 15,
    ShiYaoZhe = 16,
    DaXingXingWang = 17,
    ZhanZhenMiwu = 18,
    GanShe = 19
}
