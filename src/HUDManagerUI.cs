/*
 * Keeps one step balloon per character, keyed by the entity. The balloon is created from a
 * template on the first call; later calls only re-follow and show it, and hiding keeps the
 * instance for reuse. A single cookie popup is created on the first CreatePacmanStep and parented
 * under that pacman's balloon. CreatePacmanStepUp therefore needs CreatePacmanStep to have run
 * first, as it uses the popup without a null check. Init sets Instance and the dictionary, so it
 * must run before any create call.
 */
using System.Collections.Generic;
using UnityEngine;

public class HUDManagerUI : UIBase
{
    public static HUDManagerUI Instance;
    public GameObject pacmanStepTemplate;
    public GameObject pacmanStepUpTemplate;
    public GameObject ghostStepTemplate;

    private Dictionary<EntityCharacter, HUDStepUI> m_HUDStepUI;
    private HUDPacmanEatCookieUI m_HUDPacmanEatCookieUI;

    public override void Init()
    {
        Instance = this;
        base.Init();
        m_HUDStepUI = new Dictionary<EntityCharacter, HUDStepUI>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_HUDStepUI.Clear();
    }

    public void CreatePacmanStep(EntityCharacter pacman)
    {
        if (pacman == null)
        {
            return;
        }
        HUDStepUI pacmanStep;
        if (!m_HUDStepUI.TryGetValue(pacman, out pacmanStep))
        {
            // Init runs before InitFollow because following needs the parent rect that Init
            // caches.
            GameObject pacmanStepObj = Instantiate<GameObject>(pacmanStepTemplate);
            pacmanStepObj.transform.SetParent(transform, false);
            pacmanStep = pacmanStepObj.GetComponent<HUDStepUI>();
            pacmanStep.Init();
            InitFollow(pacmanStep, pacman);
            m_HUDStepUI[pacman] = pacmanStep;
        }
        else
        {
            InitFollow(pacmanStep, pacman);
        }
        
        if (m_HUDPacmanEatCookieUI == null)
        {
            GameObject pacmanEatCookieObj = Instantiate<GameObject>(pacmanStepUpTemplate);
            pacmanEatCookieObj.transform.SetParent(transform, false);
            m_HUDPacmanEatCookieUI = pacmanEatCookieObj.GetComponent<HUDPacmanEatCookieUI>();
            m_HUDPacmanEatCookieUI.Init();
            HUDStepUI pacmanstepUI;
            // The entry was either just added or already existed, so the popup always ends up
            // under the pacman balloon.
            if (m_HUDStepUI.TryGetValue(pacman, out pacmanstepUI))
            {
                pacmanEatCookieObj.transform.SetParent(pacmanstepUI.gameObject.transform, false);
            }
        }   
    }

    public void HidePacmanStep(EntityCharacter pacman)
    {
        if (pacman == null)
        {
            return;
        }
        HUDStepUI pacmanStep;
        if (m_HUDStepUI.TryGetValue(pacman, out pacmanStep))
        {
            pacmanStep.Hide();
        }
    }

    public void CreatePacmanStepUp(EntityCharacter pacman, int stepUp) 
    {
        if (pacman == null)
        {
            return;
        }
        // stepUp selects stepText[stepUp - 1], so it must be at least 1.
        m_HUDPacmanEatCookieUI.SetValue(stepUp);
        m_HUDPacmanEatCookieUI.Reset();
    }

    public void CreateGhostIjikeStep(EntityCharacter ghost)
    {
        if (ghost == null)
        {
            return;
        }
        HUDStepUI ghostStep;
        if (!m_HUDStepUI.TryGetValue(ghost, out ghostStep))
        {
            GameObject ghostStepObj = Instantiate<GameObject>(ghostStepTemplate);
            ghostStepObj.transform.SetParent(transform, false);
            ghostStep = ghostStepObj.GetComponent<HUDStepUI>();
            ghostStep.Init();
            InitFollow(ghostStep, ghost);
            // Ghost balloons move to the first sibling, so they are drawn behind the other HUD
            // children.
            ghostStep.rectTransform.SetAsFirstSibling();
            m_HUDStepUI[ghost] = ghostStep;
        }
        else
        {
            InitFollow(ghostStep, ghost);
        }
    }

    public void HideGhostIjikeStep(EntityCharacter ghost)
    {
        if (ghost == null)
        {
            return;
        }
        HUDStepUI ghostStep;
        if (m_HUDStepUI.TryGetValue(ghost, out ghostStep))
        {
            ghostStep.Hide();
        }
    }

    private void InitFollow(HUDStepUI stepUI, EntityCharacter entity)
    {
        stepUI.SetFollow(entity);
        stepUI.Show();
    }
}
