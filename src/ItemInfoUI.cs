/*
 * Panel describing a battle item. SetItem fills the sprites and text for the item, and the use
 * button plays a one-second effect, then fires the "UseBattleItem" event and closes. m_Lock blocks
 * further use clicks while the effect runs, and a barrier jelly with no eligible fruit closes the
 * panel without being used.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Mogo.Util;

public class ItemInfoUI : UIBase
{
    public Image imgHeader;
    public Image imgItem;
    public Text lblInfo;
    public ImageItem[] imageItems;
    public Image imgEffect;

    private BattleItem m_BattleItem;
    private bool m_Lock;

    [System.Serializable]
    public struct ImageItem
    {
        public Sprite header;
        public Sprite Item;
    }

    public override void Show()
    {
        base.Show();
        GAManager.Instance.LogScreen(SceneNameLog.ItemInfo);
    }

    public void SetItem(BattleItem item)
    {
        m_BattleItem = item;
        // Indexed by (int)item - 1, so item value 1 uses imageItems[0]. Items without a case below
        // keep the previous text.
        imgHeader.sprite = imageItems[(int)item - 1].header;
        imgHeader.SetNativeSize();
        imgItem.sprite = imageItems[(int)item - 1].Item;
        imgEffect.sprite = imageItems[(int)item - 1].Item;
        imgItem.SetNativeSize();
        switch (m_BattleItem)
        {
            case BattleItem.BarrierJelly:
                lblInfo.text = "配置するとフルーツのポイントにゴーストが止まれなくなる";
                break;

            case BattleItem.GummyCandy:
                lblInfo.text = "１回だけゴーストを\rすり抜けられる";
                break;

            case BattleItem.MeringueCookie:
                lblInfo.text = "１ターンだけ＋3ステップ進める";
                break;
        }

    }

    public void OnButtonUse_Click()
    {
        SoundManager.PlaySound(SoundName.Sound_CommonButton);
        if (m_Lock)
        {
            return;
        }

        if (m_BattleItem == BattleItem.BarrierJelly && !GameManager.Instance.battleManager.mapManager.HasFruitNoBarrierJelly())
        {
            Hide();
            return;
        }

        imgEffect.gameObject.SetActive(true);
        m_Lock = true;
        StartCoroutine(UseItemDelay());
    }

    /// <summary>
    /// Clears the lock only after the event fires, so a click during the wait is ignored.
    /// </summary>
    private IEnumerator UseItemDelay()
    {
        yield return new WaitForSeconds(1f);
        imgEffect.gameObject.SetActive(false);
        EventDispatcher.TriggerEvent<BattleItem>("UseBattleItem", m_BattleItem);
        m_Lock = false;
        Hide();
    }

    public void OnButtomExit_Click()
    {
        SoundManager.PlaySound(SoundName.Sound_XButton);
        Hide();
    }
}
