/*
 * Shows the second child when the I2 Localization current language is English and the first child
 * otherwise, once at start and then every frame unless isnotdoonupdate is set.
 */
using UnityEngine;

public class firstthsecconden : MonoBehaviour {
    public bool isnotdoonupdate = false;

    private void Start()
    {
        ShowForLanguage();
    }
    void ShowForLanguage()
    {
        if (I2.Loc.LocalizationManager.CurrentLanguage.Equals("English"))
        {
            this.transform.GetChild(1).gameObject.SetActive(true);
            this.transform.GetChild(0).gameObject.SetActive(false);

        }
        else
        {
            this.transform.GetChild(1).gameObject.SetActive(false);
            this.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update () {
        if (!isnotdoonupdate)
        {
            ShowForLanguage();
        }
	}
}
