using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one dialog at a time: a RootDialog object under "Dialogs" gives the header and icon, and
/// the Text components under it give the lines.
/// </summary>
public class MyDialogManager : MonoBehaviour
{
    public GameObject dialogPanel;
    public Text dialogHeader;
    public Image dialogIcon;
    public Text dialogText;

    public delegate void CloseDialogAction();
    public event CloseDialogAction OnCloseDialog;

    public void OpenDialog(Transform dialog)
    {
        RootDialog rootDialog = dialog.GetComponent<RootDialog>();
        dialogHeader.text = rootDialog.header;
        dialogIcon.sprite = rootDialog.NPC_icon;

        string lines = string.Empty;
        foreach (Text text in dialog.GetComponentsInChildren<Text>(true))
        {
            if (lines != string.Empty)
            {
                lines += "\n";
            }
            lines += text.text;
        }
        dialogText.text = lines;

        dialogPanel.SetActive(true);

        // A quest task waiting on this dialog's name is done once the dialog is seen.
        FindObjectOfType<QuestManager>().TriggerTask(dialog.name);
    }

    public void CloseDialog()
    {
        dialogPanel.SetActive(false);

        if (OnCloseDialog != null)
        {
            OnCloseDialog();
        }
    }
}
