/*
 * Shows itself on start and offers two buttons that load the intro scene or the floor scene
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeUI : UIBase
{
    #region methods

    protected override void Start()
    {
        base.Start();
        Init();
        Show();
    }

    public void OnButtonIntro_Click()
    {
        GameManager.Instance.sceneManager.LoadScene("IntroScene");
    }

    public void OnButtonFloor_Click()
    {
        GameManager.Instance.sceneManager.LoadScene("FloorScene");
    }

    #endregion
}
