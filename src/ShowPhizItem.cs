using UnityEngine.UI;
using UnityEngine;


/// <summary>
/// Holds only the icon image for an emote being shown.
/// </summary>
public class ShowPhizItem : MonoBehaviour
{
    public Image Icon;
    // Start is called before the first frame update
    void Start()
    {

    }
}
