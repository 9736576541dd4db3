/*
 * Error dialog with a single button that hides the dialog and then runs an optional callback,
 * after a delay taken from GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorUI : UIBase
{
    public delegate void ClickCallback();
    
    /// <summary>
    /// Blocks repeated clicks while the delayed close is pending. Show clears it so a reused dialog
    /// accepts clicks again.
    /// </summary>
    private bool m_Lock;

    public ClickCallback OnClick;

    public override void Show()
    {
        base.Show();
        m_Lock = false;
    }

    #region External

    public void OnButton_Click()
    {
        if (m_Lock)
            return;

        m_Lock = true;

        // The lock is released only inside the delayed action, so every click before it fires is
        // ignored. OnClick runs after Hide.
        GameManager.DoDelayButton(this, () =>
        {
            m_Lock = false;
            Hide();

            if (OnClick != null)
                OnClick();
        });

    }

    #endregion
}
