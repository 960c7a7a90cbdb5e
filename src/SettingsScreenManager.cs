using UnityEngine;

/// <summary>
/// Shows and hides the settings panel, for example from UI buttons.
/// </summary>
public class SettingsScreenManager : MonoBehaviour
{
    public GameObject panel;
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OpenUI()
    {
        panel.SetActive(true);
    }

    public void CloseUI()
    {
        panel.SetActive(false);
    }
}
