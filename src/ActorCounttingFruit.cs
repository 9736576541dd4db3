/*
 * Countdown fruit: each finished pacman move lowers its shown counter by one; at three it begins
 * blinking red, and at zero it hides, kills the pacman and raises game over.
 */
using UnityEngine;
using Mogo.Util;

/// <summary>
/// 倒计时果实
/// </summary>
public class ActorCounttingFruit : ActorFruit
{
    private TextMesh m_Text;
    private int m_Count;

    private bool m_Animation;
    private float m_timer;
    private Sprite m_Sprite;
    private bool m_Red;

    protected override void Start()
    {
        base.Start();
        EventDispatcher.AddEventListener("PacmanFinishedMove", OnPlayerEndturn);

        m_Sprite = m_SpriteRenderer.sprite;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventDispatcher.RemoveEventListener("PacmanFinishedMove", OnPlayerEndturn);
    }

    public override void Eated()
    {
        base.Eated();

		// Eaten fruit stops counting, so no game over follows from it.
		EventDispatcher.RemoveEventListener("PacmanFinishedMove", OnPlayerEndturn);
    }

    /// <summary>
    /// Finds the child TextMesh lazily, including inactive ones, and shows it; call this before the
    /// first move.
    /// </summary>
    public void SetCount (int value)
    {
        if (m_Text == null)
        {
            m_Text = GetComponentInChildren<TextMesh>(true);
            
        }
        m_Text.gameObject.SetActive(true);        
        this.m_Count = value;
        m_Text.text = value.ToString();

    }

    void OnPlayerEndturn ()
    {
        m_Count--;
        m_Text.text = m_Count.ToString();

        // After SetCount(5), the second move leaves 3 and starts blinking; the fifth leaves 0 and
        // ends the game.
        if (m_Count <= 0)
        {
            gameObject.SetActive(false);
			GameManager.Instance.playerManager.pacman.Die ();
			EventDispatcher.TriggerEvent<GameOverStatus>("OnGameOver", GameOverStatus.Condition);
        }
        else if (m_Count == 3) {
            m_Animation = true;
        }
    }

    void Update()
    {
        // Toggles every 0.25 seconds between the red sprite and the one cached in Start.
        if (m_Animation && Time.time - m_timer > 0.25f)
        {
            m_timer = Time.time;
            m_Red = !m_Red;

            if (m_Red)
            {
                m_SpriteRenderer.sprite = SpriteConstant.Instance.MelonRed;
            }
            else
            {
                m_SpriteRenderer.sprite = m_Sprite;
            }
        }
    }
}
