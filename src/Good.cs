/// <summary>
/// Plain shop entry data; fields are public and never validated here.
/// </summary>
public class Good
{
    // 物品唯一ID
    public string itemUUID;
    // 物品配置ID
    public string key;
    // 物品类型
    public ItemType itemType;
    // 物品数量
    public int count;
    // 打开时间
    public long openTime;
}
