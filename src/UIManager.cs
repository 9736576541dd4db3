/*
 * Loads, caches and displays the game's UI panels. Each Show method keeps one instance per panel
 * in a slot of `container`. On the first call, or once that instance has been destroyed, it
 * creates the panel from its "UI/..." prefab path through LoaderHelper. Otherwise it reuses the
 * stored instance. Both paths go through ShowUI, which initialises the panel, reparents it, brings
 * it to the front and shows it, before the optional `loaded` callback receives the panel.
 * HideLoading works with the slot that ShowLoadingUI fills, so a loading screen can be closed
 * before the next step runs.
 */
using UnityEngine;
using System;
using Mogo.Util;

public class UIManager
{
    /// <summary>
    /// A value type holding one slot per cached panel, all null until first loaded. mamezouTimeUI
    /// and nusuttoMameTimeUI reuse the PowerCookieTimeUI type but are filled from their own
    /// prefabs.
    /// </summary>
    public struct Container
    {
        public MissionInfoUI missionInfoUI;
        public BattleSettingUI battleSettingUI;
        public ViewAdsUI viewAdsUI;
        public FullSettingUI fullSettingUI;
        public ItemInfoUI itemInfoUI;
        public StageClearUI stageClearUI;
        public StageGameOverUI stageGameOverUI;
        public HeartShopUI heartShopUI;
        public LollipopShopUI lollipopShopUI;
        public GetLollipopUI getLollipopUI;
        public GetKeyUI getKeyUI;
        public BuyKeyUI buyKeyUI;
        public ItemShopUI itemShopUI;
        public ClearStageGetItemUI clearStageGetItemUI;
        public PowerCookieTimeUI powerCookieTimeUI;
        public UseBarrierJellyItemUI useBarrierJellyItemUI;
        public HowToPlayUI howToPlayUI;
        public IntroSettingUI introUI;
        public ErrorUI errorUI;
        public LoadingUI loadingUI;
        public HUDManagerUI hudManagerUI;
        public PowerCookieTimeUI mamezouTimeUI;
        public PowerCookieTimeUI nusuttoMameTimeUI;
        public ReadyGoUI readyGoUI;
        public InfomationUI informationUI;
    }
    /// <summary>
    /// The Show methods assign into this field from their load callbacks, so a copy taken with `var
    /// c = manager.container` is a separate struct and will not see panels loaded afterwards.
    /// </summary>
    public UIManager.Container container;
    #region Common

    /// <summary>
    /// Does no work; every container slot starts null, so the first Show call for each panel loads
    /// its prefab.
    /// </summary>
    public UIManager()
    {

    }

    #endregion

    #region Popup/UI
    /// <summary>
    /// Shows the mission panel for `stage`, loading it on first use. The stage is captured by the
    /// load callback, so it is applied even when the panel is created later.
    /// </summary>
    public void ShowMisionInfo(Transform parent, int stage)
    {
        // Unity's overloaded == treats a destroyed component as null, so a panel destroyed with
        // its scene is loaded again rather than reused.
        if (container.missionInfoUI == null || container.missionInfoUI.gameObject == null)
        {
            // The instance is stored and shown only from this callback, so the panel exists only
            // after LoaderHelper invokes it.
            LoaderHelper.CreateObject("UI/MissionInfoUI", (go) =>
            {
                container.missionInfoUI = go.GetComponent<MissionInfoUI>();
                ShowUI(container.missionInfoUI, parent);
                // SetStage runs after ShowUI, so it comes after Init on both paths.
                container.missionInfoUI.SetStage(stage);
            });
        }
        else
        {
            // Reuse path: the cached panel is re-initialised and moved under the new parent, with
            // no prefab load.
            ShowUI(container.missionInfoUI, parent);
            container.missionInfoUI.SetStage(stage);
        }
    }
    /// <summary>
    /// Same load-or-reuse pattern with no callback; callers that need the panel instance must read
    /// container.battleSettingUI afterwards.
    /// </summary>
    public void ShowBattleSetting(Transform parent)
    {
        if (container.battleSettingUI == null || container.battleSettingUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/BattleSettingUI", (go) =>
            {
                container.battleSettingUI = go.GetComponent<BattleSettingUI>();
                ShowUI(container.battleSettingUI, parent);
            });
        }
        else
        {
            ShowUI(container.battleSettingUI, parent);
        }
    }
    /// <summary>
    /// Same pattern as ShowBattleSetting, for the ads panel; there is no callback.
    /// </summary>
    public void ShowViewAds(Transform parent)
    {
        if (container.viewAdsUI == null || container.viewAdsUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/ViewAdsUI", (go) =>
            {
                container.viewAdsUI = go.GetComponent<ViewAdsUI>();
                ShowUI(container.viewAdsUI, parent);
            });
        }
        else
        {
            ShowUI(container.viewAdsUI, parent);
        }
    }
    /// <summary>
    /// Same pattern as ShowBattleSetting, for the full settings panel.
    /// </summary>
    public void ShowFullSettingUI(Transform parent)
    {
        if (container.fullSettingUI == null || container.fullSettingUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/FullSettingUI", (go) =>
            {
                container.fullSettingUI = go.GetComponent<FullSettingUI>();
                ShowUI(container.fullSettingUI, parent);
            });
        }
        else
        {
            ShowUI(container.fullSettingUI, parent);
        }
    }
    /// <summary>
    /// Unlike the later methods, `loaded` has no default here, yet a null value is still accepted
    /// and simply skipped.
    /// </summary>
    public void ShowItemInfoUI(Transform parent, Action<ItemInfoUI> loaded)
    {
        if (container.itemInfoUI == null || container.itemInfoUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/ItemInfoUI", (go) =>
            {
                container.itemInfoUI = go.GetComponent<ItemInfoUI>();
                ShowUI(container.itemInfoUI, parent);
                // The callback runs after ShowUI, so the receiver gets a panel that is already
                // initialised, parented and showing.
                if (loaded != null)
                {
                    loaded(container.itemInfoUI);
                }
            });
        }
        else
        {
            // On reuse the callback runs synchronously inside this call.
            ShowUI(container.itemInfoUI, parent);
            if (loaded != null)
            {
                loaded(container.itemInfoUI);
            }
        }
    }
    /// <summary>
    /// Shows the stage-clear result panel; `loaded` lets the caller fill in results once the
    /// instance exists.
    /// </summary>
    public void ShowStageClear(Transform parent, Action<StageClearUI> loaded = null)
    {
        if (container.stageClearUI == null || container.stageClearUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/StageClearUI", (go) =>
            {
                container.stageClearUI = go.GetComponent<StageClearUI>();
                ShowUI(container.stageClearUI, parent);
                if (loaded != null)
                {
                    loaded(container.stageClearUI);
                }
            });
        }
        else
        {
            ShowUI(container.stageClearUI, parent);
            if (loaded != null)
            {
                loaded(container.stageClearUI);
            }
        }
    }
    /// <summary>
    /// Game-over counterpart of ShowStageClear, with the same load-or-reuse flow.
    /// </summary>
    public void ShowStageGameOver(Transform parent, Action<StageGameOverUI> loaded = null)
    {
        if (container.stageGameOverUI == null || container.stageGameOverUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/StageGameOverUI", (go) =>
            {
                container.stageGameOverUI = go.GetComponent<StageGameOverUI>();
                ShowUI(container.stageGameOverUI, parent);
                if (loaded != null)
                {
                    loaded(container.stageGameOverUI);
                }
            });
        }
        else
        {
            ShowUI(container.stageGameOverUI, parent);
            if (loaded != null)
            {
                loaded(container.stageGameOverUI);
            }
        }
    }
    /// <summary>
    /// Shop panel with the standard pattern; the callback receives the cached instance on every
    /// later call.
    /// </summary>
    public void ShowHeartShop(Transform parent, Action<HeartShopUI> loaded = null)
    {
        if (container.heartShopUI == null || container.heartShopUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/HeartShopUI", (go) =>
            {
                container.heartShopUI = go.GetComponent<HeartShopUI>();
                ShowUI(container.heartShopUI, parent);
                if (loaded != null)
                {
                    loaded(container.heartShopUI);
                }
            });
        }
        else
        {
            ShowUI(container.heartShopUI, parent);
            if (loaded != null)
            {
                loaded(container.heartShopUI);
            }
        }
    }
    /// <summary>
    /// Same flow as ShowHeartShop for the lollipop shop prefab.
    /// </summary>
    public void ShowLollipopShop(Transform parent, Action<LollipopShopUI> loaded = null)
    {
        if (container.lollipopShopUI == null || container.lollipopShopUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/LollipopShopUI", (go) =>
            {
                container.lollipopShopUI = go.GetComponent<LollipopShopUI>();
                ShowUI(container.lollipopShopUI, parent);
                if (loaded != null)
                {
                    loaded(container.lollipopShopUI);
                }
            });
        }
        else
        {
            ShowUI(container.lollipopShopUI, parent);
            if (loaded != null)
            {
                loaded(container.lollipopShopUI);
            }
        }
    }
    /// <summary>
    /// Same flow for the reward panel stored in container.getLollipopUI.
    /// </summary>
    public void ShowGetLollipop(Transform parent, Action<GetLollipopUI> loaded = null)
    {
        if (container.getLollipopUI == null || container.getLollipopUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/GetLollipopUI", (go) =>
            {
                container.getLollipopUI = go.GetComponent<GetLollipopUI>();
                ShowUI(container.getLollipopUI, parent);
                if (loaded != null)
                {
                    loaded(container.getLollipopUI);
                }
            });
        }
        else
        {
            ShowUI(container.getLollipopUI, parent);
            if (loaded != null)
            {
                loaded(container.getLollipopUI);
            }
        }
    }
    /// <summary>
    /// Same flow, cached in container.getKeyUI.
    /// </summary>
    public void ShowGetKey(Transform parent, Action<GetKeyUI> loaded = null)
    {
        if (container.getKeyUI == null || container.getKeyUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/GetKeyUI", (go) =>
            {
                container.getKeyUI = go.GetComponent<GetKeyUI>();
                ShowUI(container.getKeyUI, parent);
                if (loaded != null)
                {
                    loaded(container.getKeyUI);
                }
            });
        }
        else
        {
            ShowUI(container.getKeyUI, parent);
            if (loaded != null)
            {
                loaded(container.getKeyUI);
            }
        }
    }
    /// <summary>
    /// Same flow, cached in container.buyKeyUI.
    /// </summary>
    public void ShowBuyKey(Transform parent, Action<BuyKeyUI> loaded = null)
    {
        if (container.buyKeyUI == null || container.buyKeyUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/BuyKeyUI", (go) =>
            {
                container.buyKeyUI = go.GetComponent<BuyKeyUI>();
                ShowUI(container.buyKeyUI, parent);
                if (loaded != null)
                {
                    loaded(container.buyKeyUI);
                }
            });
        }
        else
        {
            ShowUI(container.buyKeyUI, parent);
            if (loaded != null)
            {
                loaded(container.buyKeyUI);
            }
        }
    }
    /// <summary>
    /// Same flow for the item shop.
    /// </summary>
    public void ShowItemShop(Transform parent, Action<ItemShopUI> loaded = null)
    {
        if (container.itemShopUI == null || container.itemShopUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/ItemShopUI", (go) =>
                {
                    container.itemShopUI = go.GetComponent<ItemShopUI>();
                    ShowUI(container.itemShopUI, parent);
                    if (loaded != null)
                    {
                        loaded(container.itemShopUI);
                    }
                });
        }
        else
        {
            ShowUI(container.itemShopUI, parent);
            if (loaded != null)
            {
                loaded(container.itemShopUI);
            }
        }
    }
    /// <summary>
    /// Same flow for the post-clear item reward panel.
    /// </summary>
    public void ShowClearStageGetItem(Transform parent, Action<ClearStageGetItemUI> loaded = null)
    {
        if (container.clearStageGetItemUI == null || container.clearStageGetItemUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/ClearStageGetItemUI", (go) =>
                {
                    container.clearStageGetItemUI = go.GetComponent<ClearStageGetItemUI>();
                    ShowUI(container.clearStageGetItemUI, parent);
                    if (loaded != null)
                    {
                        loaded(container.clearStageGetItemUI);
                    }
                });
        }
        else
        {
            ShowUI(container.clearStageGetItemUI, parent);
            if (loaded != null)
            {
                loaded(container.clearStageGetItemUI);
            }
        }
    }
    /// <summary>
    /// Uses the container.powerCookieTimeUI slot; the two other PowerCookieTimeUI panels further
    /// down have separate slots and prefabs.
    /// </summary>
    public void ShowPowerCookieTime(Transform parent, Action<PowerCookieTimeUI> loaded = null)
    {
        if (container.powerCookieTimeUI == null || container.powerCookieTimeUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/PowerCookieTimeUI", (go) =>
                {
                    container.powerCookieTimeUI = go.GetComponent<PowerCookieTimeUI>();
                    ShowUI(container.powerCookieTimeUI, parent);
                    if (loaded != null)
                    {
                        loaded(container.powerCookieTimeUI);
                    }
                });
        }
        else
        {
            ShowUI(container.powerCookieTimeUI, parent);
            if (loaded != null)
            {
                loaded(container.powerCookieTimeUI);
            }
        }
    }
    /// <summary>
    /// Same flow for the barrier jelly item panel.
    /// </summary>
    public void ShowUseBarrierJellyItem(Transform parent, Action<UseBarrierJellyItemUI> loaded = null)
    {
        if (container.useBarrierJellyItemUI == null || container.useBarrierJellyItemUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/UseBarrierJellyItemUI", (go) =>
                {
                    container.useBarrierJellyItemUI = go.GetComponent<UseBarrierJellyItemUI>();
                    ShowUI(container.useBarrierJellyItemUI, parent);
                    if (loaded != null)
                    {
                        loaded(container.useBarrierJellyItemUI);
                    }
                });
        }
        else
        {
            ShowUI(container.useBarrierJellyItemUI, parent);
            if (loaded != null)
            {
                loaded(container.useBarrierJellyItemUI);
            }
        }
    }
    /// <summary>
    /// The prefab path is "UI/HowToPlaySettingUI", while the component fetched and cached is
    /// HowToPlayUI.
    /// </summary>
    public void ShowHowToPlay(Transform parent, Action<HowToPlayUI> loaded = null)
    {
        if (container.howToPlayUI == null || container.howToPlayUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/HowToPlaySettingUI", (go) =>
                {
                    container.howToPlayUI = go.GetComponent<HowToPlayUI>();
                    ShowUI(container.howToPlayUI, parent);
                    if (loaded != null)
                    {
                        loaded(container.howToPlayUI);
                    }
                });
        }
        else
        {
            ShowUI(container.howToPlayUI, parent);
            if (loaded != null)
            {
                loaded(container.howToPlayUI);
            }
        }
    }
    /// <summary>
    /// Cached in the slot named introUI, loaded from "UI/IntroSettingUI".
    /// </summary>
    public void ShowIntro(Transform parent, Action<IntroSettingUI> loaded = null)
    {
        if (container.introUI == null || container.introUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/IntroSettingUI", (go) =>
                {
                    container.introUI = go.GetComponent<IntroSettingUI>();
                    ShowUI(container.introUI, parent);
                    if (loaded != null)
                    {
                        loaded(container.introUI);
                    }
                });
        }
        else
        {
            ShowUI(container.introUI, parent);
            if (loaded != null)
            {
                loaded(container.introUI);
            }
        }
    }
    /// <summary>
    /// Same flow for the error panel; callers configure its content through `loaded`.
    /// </summary>
    public void ShowErrorUI(Transform parent, Action<ErrorUI> loaded = null)
    {
        if (container.errorUI == null || container.errorUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/ErrorUI", (go) =>
                {
                    container.errorUI = go.GetComponent<ErrorUI>();
                    ShowUI(container.errorUI, parent);
                    if (loaded != null)
                    {
                        loaded(container.errorUI);
                    }
                });
        }
        else
        {
            ShowUI(container.errorUI, parent);
            if (loaded != null)
            {
                loaded(container.errorUI);
            }
        }
    }
    /// <summary>
    /// Fills container.loadingUI, which is the slot HideLoading later inspects.
    /// </summary>
    public void ShowLoadingUI(Transform parent, Action<LoadingUI> loaded = null)
    {
        if (container.loadingUI == null || container.loadingUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/LoadingUI", (go) =>
                {
                    container.loadingUI = go.GetComponent<LoadingUI>();
                    ShowUI(container.loadingUI, parent);
                    if (loaded != null)
                    {
                        loaded(container.loadingUI);
                    }
                });
        }
        else
        {
            ShowUI(container.loadingUI, parent);
            if (loaded != null)
            {
                loaded(container.loadingUI);
            }
        }
    }
    /// <summary>
    /// Despite the Create name, this follows the same load-or-reuse-and-show flow as the Show
    /// methods.
    /// </summary>
    public void CreateHUDManager(Transform parent, Action<HUDManagerUI> loaded = null)
    {
        if (container.hudManagerUI == null || container.hudManagerUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/HUDManagerUI", (go) =>
                {
                    container.hudManagerUI = go.GetComponent<HUDManagerUI>();
                    ShowUI(container.hudManagerUI, parent);
                    if (loaded != null)
                    {
                        loaded(container.hudManagerUI);
                    }
                });
        }
        else
        {
            ShowUI(container.hudManagerUI, parent);
            if (loaded != null)
            {
                loaded(container.hudManagerUI);
            }
        }
    }

    /// <summary>
    /// Runs `action` once the loading panel has finished hiding, or at once when there is nothing
    /// to hide. For example, if the panel was never loaded, the action runs immediately inside this
    /// call.
    /// </summary>
    public void HideLoading(System.Action action = null)
    {
        if (container.loadingUI != null)
        {
            // A loaded panel that is already hidden takes the else branch, so the action is not
            // left waiting on an OnHide that would not come.
            if (container.loadingUI.IsShowing())
            {
                // The handler is subscribed before Hide is called, so a hide that completes at
                // once still invokes it; a null action adds nothing.
                container.loadingUI.OnHide += action;
                container.loadingUI.Hide();
            }
            else
            {
                if (action != null)
                {
                    action();
                }
            }
        }
        else
        {
            // No loading panel has been loaded, or it has been destroyed; the action still runs,
            // so callers can always rely on it.
            if (action != null)
            {
                action();
            }
        }
    }

    /// <summary>
    /// Loads "UI/MamezouTimeUI" and reads it as PowerCookieTimeUI, storing it in its own slot apart
    /// from powerCookieTimeUI.
    /// </summary>
    public void ShowMamezouTime( Transform parent, Action<PowerCookieTimeUI> loaded = null )
    {
        if (container.mamezouTimeUI == null || container.mamezouTimeUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/MamezouTimeUI", (go) =>
                {
                    container.mamezouTimeUI = go.GetComponent<PowerCookieTimeUI>();
                    ShowUI(container.mamezouTimeUI, parent);
                    if (loaded != null)
                    {
                        loaded(container.mamezouTimeUI);
                    }
                } );
        }
        else
        {
            ShowUI(container.mamezouTimeUI, parent);
            if (loaded != null)
            {
                loaded(container.mamezouTimeUI);
            }
        }
    }

    /// <summary>
    /// Same as ShowMamezouTime with the "UI/NusuttoMameTimeUI" prefab and the nusuttoMameTimeUI
    /// slot.
    /// </summary>
    public void ShowNusuttoMameTime( Transform parent, Action<PowerCookieTimeUI> loaded = null )
    {
        if (container.nusuttoMameTimeUI == null || container.nusuttoMameTimeUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/NusuttoMameTimeUI", (go) =>
                {
                    container.nusuttoMameTimeUI = go.GetComponent<PowerCookieTimeUI>();
                    ShowUI(container.nusuttoMameTimeUI, parent);
                    if (loaded != null)
                    {
                        loaded(container.nusuttoMameTimeUI);
                    }
                });
        }
        else
        {
            ShowUI(container.nusuttoMameTimeUI, parent);
            if (loaded != null)
            {
                loaded(container.nusuttoMameTimeUI);
            }
        }
    }

    /// <summary>
    /// Not cached: every call creates a new panel instance, and the caller can reach it only
    /// through `loaded`.
    /// </summary>
    public void ShowTopPanelUI( Transform parent, Action<TopCountingUI> loaded = null )
    {
        LoaderHelper.CreateObject("UI/PanelTopUI", (go) =>
            {
                TopCountingUI ui = go.GetComponent<TopCountingUI>();
                ShowUI(ui, parent);
                if (loaded != null)
                {
                    loaded(ui);
                }
            });
    }

    /// <summary>
    /// Standard load-or-reuse flow for the ready/go panel.
    /// </summary>
    public void ShowReadyGo( Transform parent, Action<ReadyGoUI> loaded = null )
    {
        if (container.readyGoUI == null || container.readyGoUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/ReadyGoUI", (go) =>
                {
                    container.readyGoUI = go.GetComponent<ReadyGoUI>();
                    ShowUI(container.readyGoUI, parent);
                    if (loaded != null)
                    {
                        loaded(container.readyGoUI);
                    }
                });
        }
        else
        {
            ShowUI(container.readyGoUI, parent);
            if (loaded != null)
            {
                loaded(container.readyGoUI);
            }
        }
    }

    /// <summary>
    /// Loads "UI/InformationUI" into the informationUI slot, whose component type is spelled
    /// InfomationUI.
    /// </summary>
    public void ShowInformation( Transform parent, Action<InfomationUI> loaded = null )
    {
        if (container.informationUI == null || container.informationUI.gameObject == null)
        {
            LoaderHelper.CreateObject("UI/InformationUI", (go) =>
                {
                    container.informationUI = go.GetComponent<InfomationUI>();
                    ShowUI(container.informationUI, parent);
                    if (loaded != null)
                    {
                        loaded(container.informationUI);
                    }
                });
        }
        else
        {
            ShowUI(container.informationUI, parent);
            if (loaded != null)
            {
                loaded(container.informationUI);
            }
        }
    }

    #endregion
    /// <summary>
    /// The shared show sequence for every panel; the order matters because the panel must be set up
    /// and placed before it is shown.
    /// </summary>
    private void ShowUI(UIBase ui, Transform parent)
    {
        // Init runs on every show, including reuse of a cached panel, not only after creation.
        ui.Init();
        // Passing false for worldPositionStays keeps the panel's local layout values relative to
        // the new parent instead of preserving its world position.
        ui.rectTransform.SetParent(parent, false);
        // Making the panel the last child draws it above its siblings in the UI.
        ui.transform.SetAsLastSibling();
        ui.Show();
    }
}
