/*
 * Displays one reward item: upitemBox sets the icon from the item atlas and shows the count as x
 * followed by the number.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeasonItemBox : MonoBehaviour
{
    public Image image;
    public Text text;
    
    public void upitemBox(string url,int Num)
    {
        image.sprite = ResManager.GetItemAtlas().GetSprite(url);
        text.text = "x" + Num;
    }
   
    void Start()
    {
        
    }
 
    
    void Update()
    {
        
    }
}
