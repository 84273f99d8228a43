/*
 * Turns TNK offerwall points into gems. When the offerwall closes, the remaining points are
 * queried; a positive balance is withdrawn in full and remembered in pointToAdd, and when the
 * withdrawal reports the same amount the gems are added through AdIntegrated.SendAddGem. Zero or
 * negative balances, mismatched withdrawals and failures end the loading icon, and failures also
 * show a popup and send a CS report.
 */
using UnityEngine;
using TnkAd;

public class TnkHandler : EventHandler
{
    int pointToAdd;

    #region TNK Plugin Event Handler
    public override void onClose(int type)
    {
        Debug.Log("[TNK] ##### onClose() type == " + type);
        ScreenManager.Instance.StartLoading(E_LOADING._ICON);
        // Close types 0, 1 and 2 all lead to the same point query; other types are only logged.
        switch (type)
        {
            case 0:
                Plugin.Instance.queryPoint(handlerName);
                break;

            case 1:
                Plugin.Instance.queryPoint(handlerName);
                break;

            case 2:
                Plugin.Instance.queryPoint(handlerName);
                break;

            default:
                Debug.LogError("[TNK] ##### type == " + type);
                break;
        }
    }

    public override void onFailure(int errCode)
    {
        Debug.LogError("[TNK] ##### onFailure errCode = " + errCode);
        ScreenManager.Instance.EndLoading();
        PopupManager.instance.AddPopup("오류발생",
                AManager.instance.get_CommonText(222) + errCode,
                ENUM_GROUP.POPUPTYPE.OK,
                null,
                null
        );
        AdIntegrated.instance.SendErrorCodeForCS_TNK(errCode);
    }

    public override void onReturnQueryPoint(int point)
    {
        Debug.Log("[TNK] ##### onReturnQueryPoint " + point.ToString());

        // A positive balance is remembered so onReturnWithdrawPoints can check the withdrawn
        // amount against it, e.g. 30 queried and then 30 withdrawn adds 30 gems.
        if (point > 0)
        {
            pointToAdd = point;
            Plugin.Instance.withdrawPoints(point + " 포인트 차감", handlerName);
        }
        else if (point == 0)
        {
            Debug.Log("[TNK] ##### closed without installing ad app, point == 0");
            pointToAdd = 0;
            ScreenManager.Instance.EndLoading();
        }
        else
        {
            Debug.LogError("[TNK] ##### error occured: point = " + point);
            pointToAdd = 0;
            ScreenManager.Instance.EndLoading();
        }
    }

    public override void onReturnPurchaseItem(long curPoint, long seqId)
    {
        Debug.Log("[TNK] ##### onReturnPurchaseItem point = " + curPoint.ToString());
        Debug.Log("[TNK] ##### onReturnPurchaseItem seqId = " + seqId.ToString());
        ScreenManager.Instance.EndLoading();
    }

    public override void onReturnWithdrawPoints(int point)
    {
        Debug.Log("[TNK] ##### onReturnWithdrawPoints point = " + point.ToString());

        // A withdrawal that differs from the queried balance adds nothing and only ends loading.
        if (point != pointToAdd)
        {
            Debug.LogError("[TNK] point == " + point + " pointToAdd == " + pointToAdd);
            ScreenManager.Instance.EndLoading();
            return;
        }

        AdIntegrated.instance.SendAddGem(AdIntegrated.eAdType.TNK, point);
    }

    #endregion
}
