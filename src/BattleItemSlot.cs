/*
 * Shows one battle item's stock count and icon on a button and keeps both in step with game
 * events. Start subscribes to the global UseBattleItem and GummyCandy enable/disable events, and
 * OnDestroy removes the same handlers, so a slot reacts only while it exists. SetItem must run
 * before anything else, since every path reads m_BattleItem. A click opens the item shop when the
 * stock is zero and the item info panel otherwise. The actual use arrives later as a UseBattleItem
 * event, which every slot receives but only the matching slot acts on.
 */
using UnityEngine;
using UnityEngine.UI;
using Mogo.Util;

public class BattleItemSlot : UIBase
{
    public Button button;
    public Text lblAmount;

    /// <summary>
    /// Item this slot stands for. SetItem sets it, and it is compared against each broadcast event
    /// so that a slot reacts only to its own item.
    /// </summary>
    private BattleItem m_BattleItem;

    protected override void Start()
    {
        base.Start();
        EventDispatcher.AddEventListener<BattleItem>("UseBattleItem", UseItem);
        EventDispatcher.AddEventListener("GummyCandy_Enable", GummyCandy_Enable);
        EventDispatcher.AddEventListener("GummyCandy_Disable", GummyCandy_Disable);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventDispatcher.RemoveEventListener<BattleItem>("UseBattleItem", UseItem);
        EventDispatcher.RemoveEventListener("GummyCandy_Enable", GummyCandy_Enable);
        EventDispatcher.RemoveEventListener("GummyCandy_Disable", GummyCandy_Disable);
    }

    public void SetItem(BattleItem item, int amount, Sprite sprite)
    {
        m_BattleItem = item;
        // The label shows the count stored in player data.
        lblAmount.text = GameManager.Instance.dataInfoManager.playerData.GetItemAmount(m_BattleItem).ToString();
        button.image.sprite = sprite;
    }

    /// <summary>
    /// Sprite arrays are indexed by the enum value minus one. For example, an item whose value is 3
    /// takes element 2 of ItemImage or ItemImageLock.
    /// </summary>
    public void UpdateAmount()
    {
        int amount = GameManager.Instance.dataInfoManager.playerData.GetItemAmount(m_BattleItem);
        lblAmount.text = amount.ToString();
        // A count of zero or less shows the locked icon.
        if (amount <= 0)
        {
            button.image.sprite =  GamePlayUI.Instance.ItemImageLock[(int)m_BattleItem - 1];
        }
        else
        {
            button.image.sprite =  GamePlayUI.Instance.ItemImage[(int) m_BattleItem - 1];
        }

        // Gummy candy is shown locked even when in stock while it is the selected item or while
        // the power-cookie effect still has turns left. This overrides the icon chosen above.
        if (m_BattleItem == BattleItem.GummyCandy)
        {
            if (GameManager.Instance.playerManager.GetItemSelected() == BattleItem.GummyCandy ||
                GameManager.Instance.playerManager.pacman.powerCookieTurnLeft > 0)
            {
                button.image.sprite =  GamePlayUI.Instance.ItemImageLock[(int)m_BattleItem - 1];
            }
        }
    }

    public void OnButton_Click()
    {
        // The click sound plays before the guards below, so blocked clicks still make a sound.
        SoundManager.PlaySound(SoundName.Sound_CommonButton);
        if (GameManager.Instance.IsGameOver() == true)
        {
            return;
        }

        if (GameManager.Instance.uiManager.container.useBarrierJellyItemUI != null)
        {
            if (GameManager.Instance.uiManager.container.useBarrierJellyItemUI.IsShowing() == true)
            {
                return;
            }
        }

        // The casts expect a turn-based battle system whose Playing state is a BattlePlayingState.
        // Clicks outside the player's turn are ignored.
        if (((Battle.TurnBase.BattlePlayingState)((Battle.TurnBase.TurnBaseBattleSystem)GameManager.Instance.battleManager.battleSystem).GetState(BattleState.Playing)).GetTurn() !=
            TurnType.Player)
        {
            return;
        }

        if (GameManager.Instance.dataInfoManager.playerData.GetItemAmount(m_BattleItem) <= 0)
        {
            // When out of stock, the shop opens under the first child of the root transform in
            // place of the info panel.
            GameManager.Instance.uiManager.ShowItemShop(transform.root.GetChild(0));
        }
        else
        {
            GameManager.Instance.uiManager.ShowItemInfoUI(transform.root.GetChild(0), delegate (ItemInfoUI info)
            {
                // The callback fills the newly created info panel with this slot's item.
                info.SetItem(m_BattleItem);
            });
        }
    }

    /// <summary>
    /// Every slot hears each UseBattleItem event. Only the slot holding that item deducts it from
    /// player data and redraws itself.
    /// </summary>
    private void UseItem(BattleItem item)
    {
        if (item == m_BattleItem)
        {
            GameManager.Instance.dataInfoManager.playerData.UseItem(item);
            UpdateAmount();
        }
    }

    private void GummyCandy_Enable()
    {
        // Skipped while gummy candy is itself the selected item, so its locked icon stays.
        if (GameManager.Instance.playerManager.GetItemSelected() == BattleItem.GummyCandy)
        {
            return;
        }
        if (m_BattleItem == BattleItem.GummyCandy)
        {
            // The button is re-enabled here, but the normal icon is restored only when stock
            // remains. At zero, the current icon is left as it is.
            button.enabled = true;
            int amount = GameManager.Instance.dataInfoManager.playerData.GetItemAmount(m_BattleItem);
            if (amount > 0)
            {
                button.image.sprite = GamePlayUI.Instance.ItemImage[(int)m_BattleItem - 1];
            }
        }
    }

    private void GummyCandy_Disable()
    {
        if (m_BattleItem == BattleItem.GummyCandy)
        {
            // Locks the gummy slot both visually and by disabling the Button component, so it
            // takes no clicks.
            button.image.sprite = GamePlayUI.Instance.ItemImageLock[(int)m_BattleItem - 1];
            button.enabled = false;
        }
    }
}
