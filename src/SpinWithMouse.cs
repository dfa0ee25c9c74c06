/*
 * Shows a 3D soldier inside the UI and lets the user spin it by dragging. CreateSoldier destroys
 * any previous model and builds a new one through App.Game.CharacterMgr under characterParent. It
 * moves every transform to layer 5 and keeps the first material of the body mesh. It then applies
 * the soldier's equipped skin texture and weapon from SkinManager. ChangeSoldierSkin and
 * ChangeWeapon are also called directly by the skin rows. The pointer methods toggle isRotating,
 * and Update turns the model by horizontal mouse movement.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
/// <summary>
/// 旋转英雄
/// </summary>
public class SpinWithMouse : MonoBehaviour
{
    public Transform characterParent;
    /// <summary>
    /// Multiplied by frame time and the "Mouse X" axis. With a deltaTime of 0.016 and an axis value
    /// of 0.1, the model turns 1.6 degrees per frame.
    /// </summary>
    public float rotateSpeed = 1000f;
    private bool isRotating;
    public static SpinWithMouse Instance;
    private Material equipMaterial;
    /// <summary>
    /// Combine flag that ChangeWeapon passes on, separate from the combine field used when the
    /// character is generated.
    /// </summary>
    private const bool DEFAULT_COMBINEMATERIAL = true;
    //角色
    private UCharacterController character;
    //动画组件
    public Animator anim;
    //启动合并材质功能
    private bool combine = true;

    public void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// 创建士兵
    /// </summary>
    /// <param name="soldierId"></param>
    public void CreateSoldier(string soldierId)
    {
        SoldierTableGenerate soldierTable = DataGenerateManager<SoldierTableGenerate>.GetData(soldierId);
        // The weapon skin is looked up first because its m_Source is needed to generate the
        // character.
        SkinTableGenerate table = DataGenerateManager<SkinTableGenerate>.GetData(SkinManager.GetInstance().GetWeaponSkin(int.Parse(soldierId)));
        // The display scale goes on the parent; the model itself is kept at scale one.
        characterParent.localScale = Vector3.one * soldierTable.m_ShowScale;
        if (character != null)
        {
            GameObject.Destroy(character.Instance.gameObject);
        }
        // Replaces the reference only after the old model's GameObject has been destroyed, so one
        // preview model exists at a time.
        character = App.Game.CharacterMgr.Generatecharacter(soldierId, soldierTable.m_Res, table.m_Source, combine);
        character.Instance.transform.parent = characterParent.transform;
        character.Instance.transform.localPosition = Vector3.zero;
        character.Instance.transform.rotation = Quaternion.identity;
        // Sets the model to a half turn about Y relative to its parent; this overrides the
        // identity rotation set just before.
        character.Instance.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        character.Instance.transform.localScale = Vector3.one;
        anim = character.Instance.gameObject.GetComponent<Animator>();
        anim.Play("Idle");
        // Adds the idle/action animation cycle on the same object as the Animator.
        character.Instance.transform.gameObject.AddComponent<SkinAmin>();
        // GetComponentsInChildren includes the root, but inactive children are skipped because
        // includeInactive is not passed.
        Transform[] transformCharacter = character.Instance.transform.GetComponentsInChildren<Transform>();
        foreach (var transform in transformCharacter)
        {
            transform.gameObject.layer = 5;//UI层
        }
        // The child named m_Res must exist and carry a SkinnedMeshRenderer, or this throws.
        // ChangeSoldierSkin needs this material, so the order matters.
        equipMaterial = character.Instance.transform.Find(soldierTable.m_Res).GetComponent<SkinnedMeshRenderer>().materials[0];
        ChangeSoldierSkin(SkinManager.GetInstance().GetEquipSkin(int.Parse(soldierId)), SkinToggleState.Equip);
        ChangeWeapon(SkinManager.GetInstance().GetWeaponSkin(int.Parse(soldierId)));
    }
    /// <summary>
    /// 改变士兵皮肤
    /// </summary>
    /// <param name="skinId"></param>
    /// <param name="skinToggleType"></param>
    public void ChangeSoldierSkin(string skinId, SkinToggleState skinToggleType)
    {
        SkinTableGenerate table = DataGenerateManager<SkinTableGenerate>.GetData(skinId);
        // Only the Equip state changes the texture; any other state leaves the material as it is.
        if (skinToggleType == SkinToggleState.Equip)
        {
            equipMaterial.mainTexture = null;
            // Resources.Load returns null for a missing path, which leaves the material without a
            // main texture.
            equipMaterial.mainTexture = Resources.Load<Texture>("Prefab/Skin/SkinTexture/" + table.m_Source);
        }

    }
    /// <summary>
    /// 改变士兵武器
    /// </summary>
    /// <param name="skinId"></param>
    public void ChangeWeapon(string skinId)
    {
        SkinTableGenerate table = DataGenerateManager<SkinTableGenerate>.GetData(skinId);
        // Weapon swapping is delegated to the character controller, with DEFAULT_COMBINEMATERIAL
        // as its combine flag.
        character.ChangeWeapon(table.m_Source, DEFAULT_COMBINEMATERIAL);
    }
    /// <summary>
    /// 指针按下
    /// </summary>
    public void OnPointerDown()
    {
        isRotating = true;
    }
    /// <summary>
    /// 指针退出
    /// </summary>
    public void OnPointerExit()
    {
        // Leaving the area and releasing the pointer both stop rotation, so a drag ends either
        // way.
        if (isRotating)
        {
            isRotating = false;
        }
    }
    /// <summary>
    /// 指针抬起
    /// </summary>
    public void OnPointerUp()
    {
        if (isRotating)
        {
            isRotating = false;
        }
    }
    void Update()
    {
        if (isRotating)
        {
            // The negative sign turns the model against the horizontal mouse movement, around its
            // own up axis.
            character.Instance.transform.Rotate(Vector3.up, -Time.deltaTime * rotateSpeed * Input.GetAxis("Mouse X"), Space.Self);
        }
    }
}
