/*
 * Locks payment clicks through PayControl.CANCLICK and unlocks them; unlocking also closes the
 * wait form.
 */
using Assets.Scripts.General;

public class PayObserver:MonoBehaviourSingleton<PayObserver>
{
    public PayChannelType CurrentPayType = PayChannelType.AliPay;
    public static void PayStart()
    {
        PayControl.CANCLICK = false;
    }

    public static void PayClose()
    {
        PayControl.CANCLICK = true;
        UIWaitForm.Instance.CloseWaitForm();
    }
}
