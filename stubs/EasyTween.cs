// Stand-in for the EasyTween UI animation component: opens or closes its panel.
using UnityEngine;

public class EasyTween : MonoBehaviour
{
    /// <summary>The object it opens and closes.</summary>
    public RectTransform rectTransform;
    private bool m_Opened;

    public void ChangeSetState(bool opened)
    {
        m_Opened = opened;
    }

    /// <summary>Opens (activates) the object when closed, closes it when open, then flips the state.</summary>
    public void OpenCloseObjectAnimation()
    {
        rectTransform.gameObject.SetActive(!m_Opened);
        m_Opened = !m_Opened;
    }
}
