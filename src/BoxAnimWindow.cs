/*
 * Plays a box-opening reward sequence: BoxAnimWindow shows one of several box animators, lays out
 * reward items from a flat list of id/count pairs, and flies each item from the box to a slot.
 * CreateItemObj must run before TweenMoveItem, because it fills ListBoxAni, which TweenMoveItem
 * drains and clears. Items come from a pool: GetPoolItem dequeues one or clones the "BoxAnimItem"
 * template under "Boxpraent", and pushPoolLand hides one and queues it again.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BoxAnimItem : MonoBehaviour
{
    public Image ItemIcon;

    public Text ItemNameLabel;

    public Text CountLabel;
    public GameObject bg;
    /// <summary>
    /// Fills the entry from a Good's key and count; unlike the overload below, it leaves the scale
    /// unchanged.
    /// </summary>
    public void InitData(Good good)
    {
        CountLabel.text = "+" + good.count.ToString();

        ItemTableGenerate itemdata = DataGenerateManager<ItemTableGenerate>.GetData(good.key);

        ItemNameLabel.text = itemdata.m_ItemName;

        ItemIcon.sprite = ResManager.GetItemAtlas().GetSprite(itemdata.m_Icon);

        ItemIcon.SetNativeSize();

        if (itemdata.m_ItemName == "金币")
        {
            ItemIcon.rectTransform.sizeDelta = new Vector2(148, 150);
        }
        else if (itemdata.m_ItemName == "钻石")
        {
            ItemIcon.rectTransform.sizeDelta = new Vector2(148, 150);
        }
    }

    public void InitData(string itemId, int num)
    {
        // The item starts at scale 0 so that the DOScale in TweenMoveItem grows it to full size
        // while it travels.
        this.transform.SetScale(new Vector3(0, 0, 0));
        CountLabel.text = "+" + num.ToString();

        ItemTableGenerate itemdata = DataGenerateManager<ItemTableGenerate>.GetData(itemId);

        ItemNameLabel.text = itemdata.m_ItemName;

        ItemIcon.sprite = ResManager.GetItemAtlas().GetSprite(itemdata.m_Icon);

        ItemIcon.SetNativeSize();

        // When the item name equals either of the two fixed names, the native icon size is
        // replaced by a fixed 148x150.
        if (itemdata.m_ItemName == "金币")
        {
            ItemIcon.rectTransform.sizeDelta = new Vector2(148, 150);
        }
        else if (itemdata.m_ItemName == "钻石")
        {
            ItemIcon.rectTransform.sizeDelta = new Vector2(148, 150);
        }
    }
    /// <summary>
    /// Flies the item along a Catmull-Rom curve from its current position through centralPos to
    /// endPos over one second, after a wait of Delayed × 0.35 s; for example, Delayed 2 starts the
    /// flight at 0.7 s.
    /// </summary>
    public void TweenMoveItem(Vector3 endPos, Vector3 centralPos,int Delayed)
    {
        Vector3[] targetPos = new Vector3[3];
        Sequence seq = DOTween.Sequence();
        targetPos[0] = gameObject.transform.position;

        targetPos[1] = centralPos;

        targetPos[2] = endPos;
        seq.AppendInterval(Delayed*0.35f);
        seq.Append(gameObject.transform.DOPath(targetPos, 1, PathType.CatmullRom, PathMode.Full3D, 10,default).OnComplete(on_tween_end))
        .SetEase(Ease.InSine);
        // Join runs the scale alongside the path rather than after it, so an item initialised at
        // scale 0 grows during its flight.
        seq.Join(gameObject.transform.DOScale(new Vector3(1,1,1),1)).SetEase(Ease.InSine);

    }

    void on_tween_end()
    {
    }

    /// <summary>
    /// The item is destroyed whenever it is disabled with the window, as when the window hides on
    /// close; one that pushPoolLand disables while the window is shown stays, for GetPoolItem.
    /// </summary>
    void OnDisable()
    {
        if (!transform.parent.gameObject.activeInHierarchy)
            Destroy(gameObject);
    }

    private void Update()
    {
        // Subtracts 0.1 degree every frame, so the spin speed depends on the frame rate.
        bg.transform.localEulerAngles=new Vector3(0,0,  bg.transform.localEulerAngles.z-0.1f);
    }
}

public class BoxAnimWindow : UIWindowBase
{
    public static BoxAnimWindow Instance;
    public Animator[] boxAniS;
    private Queue<BoxAnimItem> PoolItemList = new Queue<BoxAnimItem>();
    public RectTransform[] PosObj1;
    public RectTransform[] PosObj2;
    public RectTransform[] PosObj3;
    public RectTransform[] PosObj4;
    public RectTransform[] PosObj;

    private Queue<IList> Listdata = new Queue<IList>();

    List<BoxAnimItem> ListBoxAni = new List<BoxAnimItem>();

    public int m_type;
    void Awake()
    {
        Instance = this;
    }

    void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true,
            (UIWindowBase UI, object[] objs) => { UIManager.DestroyUI(this); });
    }

    void OnEnable()
    {
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
    }

    void OnDisable()
    {
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
    }


    public override void OnOpen()
    {
        AddOnClickListener("CloseBtn", OnClickCloseBtn, null);

        GetText("CloseText").text = GameManager.GetLanguageByString("BoxAnim_0");
    }

    public void Translation()
    {
        GetText("CloseText").text = GameManager.GetLanguageByString("BoxAnim_0");
    }
    /// <summary>
    /// Stops every box animator and clears pending items before hiding the window; items not yet
    /// tweened are dropped from the list, not returned to the pool.
    /// </summary>
    public void OnClickCloseBtn(InputUIOnClickEvent inputEvent)
    {
        for (int i = 0; i < boxAniS.Length; i++)
        {
            boxAniS[i].gameObject.SetActive(false);

            boxAniS[i].speed = 0;
        }
        this.ListBoxAni.Clear();
        this.gameObject.SetActive(false);

    }

    /// <summary>
    /// Shows only the animator at index type and restarts its "GoldBox" state from time 0 on layer
    /// 0; type must be a valid index into boxAniS.
    /// </summary>
    public void initAni(int type = 0)
    {
        m_type = type;
        for (int i = 0; i < boxAniS.Length; i++)
        {
            boxAniS[i].gameObject.SetActive(false);

            boxAniS[i].speed = 0;

        }
        boxAniS[m_type].gameObject.SetActive(true);
        boxAniS[m_type].speed = 1;
        boxAniS[m_type].Play("GoldBox", 0, 0);
    }

    /// <summary>
    /// Pending item i flies to slot PosObj[i] by way of the "Boxpraent" position, with a delay of i
    /// steps; the list is cleared afterwards, so a second call moves nothing.
    /// </summary>
    public void TweenMoveItem()
    {
        for (int i = 0; i < ListBoxAni.Count; i++)
        {
            ListBoxAni[i].TweenMoveItem(PosObj[i].transform.position, GetGameObject("Boxpraent").transform.position,i);
        }
        ListBoxAni.Clear();
    }

    public void PlayLoop()
    {
        boxAniS[m_type].Play("GoldBox_Loop", 0, 0);
    }

    /// <summary>
    /// data alternates item id and count, so its length picks the layout: 2, 4, 6 or 8 entries
    /// select PosObj1 to PosObj4, and any other length keeps the previous PosObj.
    /// </summary>
    public void CreateItemObj(IList data)
    {

        if (data.Count == 2)
        {
            PosObj = PosObj1;
        }
        else if (data.Count == 4)
        {
            PosObj = PosObj2;
        }
        else if (data.Count == 6)
        {
            PosObj = PosObj3;
        }
        else if (data.Count == 8)
        {
            PosObj = PosObj4;
        }
        gameObject.SetActive(true);
        for (int j = 0; j < PosObj.Length; j++)
        {
            PosObj[j].gameObject.SetActive(false);
        }
        // The loop advances by two per item: the index expression below adds one to read the
        // count, and the loop adds one more.
        for (int i = 0; i < data.Count; i++)
        {
            BoxAnimItem item = GetPoolItem();

            item.gameObject.transform.localPosition = new Vector3(0, -576, 1);
            // (i + 1) / 2 turns the id position into its pair number: i = 0 gives slot 0, i = 2
            // gives slot 1, i = 4 gives slot 2.
            PosObj[(i + 1) / 2].gameObject.SetActive(true);
            item.InitData(data[i].ToString(), int.Parse(data[i = i + 1].ToString()));
            ListBoxAni.Add(item);
        }
    }

    private BoxAnimItem GetPoolItem()
    {
        BoxAnimItem item = null;

        if (PoolItemList.Count <= 0)
        {
            GameObject itemObj = Instantiate(GetGameObject("BoxAnimItem"), GetGameObject("Boxpraent").transform);
            // New clones get scale 1 here, but InitData(string, int) sets them back to 0 before
            // the tween.
            itemObj.transform.SetScale(new Vector3(1,1,1), true);
            item = itemObj.GetComponent<BoxAnimItem>();
        }
        else
        {
            item = PoolItemList.Dequeue();
            item.gameObject.SetActive(true);
        }
        return item;
    }

    public void pushPoolLand(BoxAnimItem item)
    {
        item.gameObject.active = false;
        PoolItemList.Enqueue(item);
    }

    private void Update()
    {

    }
}
