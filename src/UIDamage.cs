/*
 * Floats a damage label: StartAnimation shows it, Update moves it up at speed units per second,
 * and it is destroyed after 1.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDamage : MonoBehaviour
{
    [Range(0.5f, 3f)]
    public float speed = 1;
    bool isMove;
    public void StartAnimation()
    {
        this.gameObject.SetActive(true);
        isMove = true;
        Destroy(this.gameObject, 1.5f);
    }
    void Update()
    {
        if (isMove)
        {
            transform.localPosition += Vector3.up * Time.deltaTime * speed;
        }
    }
}
