/*
 * Holds splash settings kept as a ScriptableConfiguration: an activation flag and new background
 * and logo sprites. It registers itself with the ConfigurationManager for SplashDecorator, and
 * Configure passes all three values to the decorator.
 */
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;
using UnityEngine;

public class SplashDecoratorConfigurer : ScriptableConfiguration, Configurer<SplashDecorator>
{
    public bool isActivated;
    public Sprite splashNewBackgroundSprite;
    public Sprite splashNewLogoSprite;

    public void Configure(SplashDecorator entity)
    {
        entity.SetActivation(isActivated);
        entity.InitSplashNewBackgroundSprite(splashNewBackgroundSprite);
        entity.InitSplashNewLogoSprite(splashNewLogoSprite);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<SplashDecorator>(this);
    }
}
