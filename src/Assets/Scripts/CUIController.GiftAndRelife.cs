/*
 * Gives the gift reward amount, and slides the replay menu away before the cube's relife.
 */
using UnityEngine;
using DG.Tweening;

public partial class CUIController
{
    public int baceDiamond = 100;

    public int giftRewardCoins
    {
        get
        {
            CLogicController logic = PersistentSingleton<CLogicController>.Instance;
            // A forced amount above zero is used once and then cleared, so a second read gives
            // baceDiamond.
            int coins = logic.forceCoinsToGet > 0 ? logic.forceCoinsToGet : baceDiamond;
            logic.forceCoinsToGet = 0;
            return coins;
        }
    }

    public void PrepareCountDownAndRelife()
    {
        relifeState = string.Empty;
        replayMenu.DOMoveY(-Screen.height, 0.2f).SetRelative().OnComplete(() =>
        {
            ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(replayMenu, false);
            CGameController.Instance().PrepareToRelifeCube();
        });
    }
}
