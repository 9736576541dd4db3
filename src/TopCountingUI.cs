/*
 * Shows the player's heart, candy and fruit counts and a heart refill countdown, all read from the
 * data manager. RefreshUI fills every label at start and whenever it is called again through the
 * static Instance. Update polls CalculatorHeart for the countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopCountingUI : UIBase
{
    #region members

    public Text lblHeartCount;
    public Text lblHeartTimer;
    public Text lblCandyCount;
    public Text lblFruitCount;
    public Text lblFruitLeft;
    private DataInfoManager m_DataInfoManager;
    public static TopCountingUI Instance;
    private bool isFull;
    private float m_Timer;

    #endregion

    #region methods

    protected override void Start()
    {
        m_DataInfoManager = GameManager.Instance.dataInfoManager;
        Instance = this;
        isFull = false;
        m_Timer = Time.time;
        RefreshUI();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Instance = null;
    }

    private void Update()
    {
        CalculatorHeart();
    }

    /// <summary>
    /// Runs at most every 0.2 s. While the hearts stay full, this method stops updating the timer
    /// and count. RefreshUI still sets the count.
    /// </summary>
    private void CalculatorHeart()
    {
        // isFull latches once the label shows Full; because hearts are rechecked too, updates
        // resume as soon as they are no longer full.
        if (isFull == true && m_DataInfoManager.playerData.ISFullHeart())
        {
            return;
        }

        // Throttles the countdown to about five updates per second.
        if (Time.time - m_Timer < 0.2f)
        {
            return;
        }

        m_Timer = Time.time;

        int totalSecond;
        int minute, second;
        m_DataInfoManager.playerData.GetTimerLeft(out minute, out second, out totalSecond);
        if (!m_DataInfoManager.playerData.ISFullHeart())
        {
            // D2 pads to two digits, e.g. 3 minutes 7 seconds shows as 03:07.
            lblHeartTimer.text = string.Format("{0:D2}:{1:D2}", minute, second);
        }
        else
        {
            lblHeartTimer.text = "Full";
            isFull = true;
        }


        // The heart count changes here only while time remains on the countdown; otherwise it
        // keeps its last value.
        if (totalSecond > 0)
        {
            lblHeartCount.text = m_DataInfoManager.playerData.heartCount.ToString();
        }
    }

    public void RefreshUI()
    {
        lblHeartCount.text = m_DataInfoManager.playerData.heartCount.ToString();
        lblCandyCount.text = m_DataInfoManager.playerData.lollipopCount.ToString();
        lblFruitCount.text = m_DataInfoManager.playerData.fruitCount.ToString();

        int? fruitLeft = GameManager.Instance.playerManager.GetFruitLeftOpenNextFloor();
        if (fruitLeft != null)
        {
            // A negative result is shown as 0, e.g. -5 becomes 0.
            fruitLeft = Mathf.Max(fruitLeft.Value, 0);
            lblFruitLeft.text = fruitLeft.Value.ToString();
        }
        else
        {
            // With no next-floor target the label reads 0 and its parent object is hidden.
            fruitLeft = 0;
            lblFruitLeft.text = "0";
            lblFruitLeft.transform.parent.gameObject.SetActive(false);
        }
    }
    #endregion
}
