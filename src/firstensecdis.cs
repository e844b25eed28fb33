/*
 * Every frame, shows the first child while the parent's Button is interactable and the second
 * child otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
public class firstensecdis : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        bool interactable = transform.parent.gameObject.GetComponent<Button>().interactable;
        transform.GetChild(0).gameObject.SetActive(interactable);
        transform.GetChild(1).gameObject.SetActive(!interactable);
    }
}
