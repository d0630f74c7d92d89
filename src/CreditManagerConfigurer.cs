/*
 * Passes the reward amounts, the ad, WhatsApp and SMS intervals, the links, the share text and the
 * survey URL set on this asset to CreditManager.Init in one call.
 */
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

public class CreditManagerConfigurer : ScriptableConfiguration, Configurer<CreditManager>
{
    public int advertisementInterval;
    public int adveritsementReward;
    public int whatsappInterval;
    public int whatsappReward;
    public int instagramReward;
    public int telegramReward;
    public int smsInterval;
    public int smsReward;
    public int rateReward;
    public string instagramLink;
    public string telegramLink;
    public string shareText;
    public string googleSurveyUrl;

    public void Configure(CreditManager entity)
    {
        // Init's arguments are positional and several share the int or string type, so reordering
        // them here would swap values without any compile error.
        entity.Init(advertisementInterval, adveritsementReward, whatsappInterval, whatsappReward, instagramReward, telegramReward,
            smsInterval, smsReward, rateReward, instagramLink, telegramLink, shareText, googleSurveyUrl);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<CreditManager>(this);
    }
}
