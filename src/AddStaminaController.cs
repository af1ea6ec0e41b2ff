/*
 * Sells stamina for gold. BuyLives checks the balance against STAMINA_PRICE and, if it is enough,
 * asks for confirmation through a messenger message. Only the yes callback spends the gold, grants
 * stamina, saves, logs analytics and closes the panel; with too little gold only a failure popup
 * appears.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AddStaminaController : MonoBehaviour 
{
    public const int STAMINA_PRICE = 15;

    public void RequestLives()
    {
        UIEvent.OpenRequestLives();
    }

    public void BuyLives()
    {
        if(SaveGame.gold >= STAMINA_PRICE)
        {
            ShowConfirmationMessage request = new ShowConfirmationMessage();
            request.title = Localization.Get("ui.confirm_buy_stamina_title");
            request.message = Localization.Get("ui.confirm_buy_stamina_message");
            request.yesCallback = (() =>{
                // Auto-save is off while stamina is added and gold deducted, and Save runs once
                // after it is turned back on, so the two changes are stored by one save.
                SaveGame.autoSave = false;
                SaveGame.AddStamina(10);
                SaveGame.gold -= STAMINA_PRICE;
                SaveGame.autoSave = true;
                SaveGame.Save();

                SendAnalytics();
                
                UIEvent.OpenPopUp(Localization.Get("ui.success"), Localization.Get("ui.stamina_bought"), true);
                // Runs after the success popup is opened, closing the AddStaminaUI on this same
                // object.
                GetComponent<AddStaminaUI>().Deactivate();
            });
            Mercury.Event.Messenger.Instance.TriggerMessage(request);
        } 
        else
        {
            UIEvent.OpenPopUp(Localization.Get("ui.fail"), Localization.Get("ui.not_enough_gold"), true);
        }
    }

    static void SendAnalytics()
    {
        // firstBuyer defaults to true when the key has never been stored; this method only reads
        // it and never writes it.
        bool firstBuyer = ObscuredPrefs.GetBool("firstBuyer", true);
        AnalyticsManager.SendTransactionLog(
            Analytics.CurrencyType.gold,
            STAMINA_PRICE,
            Analytics.TransactionSource.refillStamina,
            string.Empty,
            firstBuyer
        );
    }
}
