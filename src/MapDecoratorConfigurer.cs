/*
 * Registers under MapDecorator. In Configure it sets the manager's activation flag, then the new
 * background sprites for map 1 and map 2 from this asset's fields.
 */
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;
using UnityEngine;

public class MapDecoratorConfigurer : ScriptableConfiguration, Configurer<MapDecorator>
{
    public bool isActivated;
    public Sprite map1NewBackgroundSprite;
    public Sprite map2NewBackgroundSprite;

    public void Configure(MapDecorator entity)
    {
        entity.SetActivation(isActivated);
        entity.SetMap1Background(map1NewBackgroundSprite);
        entity.SetMap2Background(map2NewBackgroundSprite);
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<MapDecorator>(this);
    }
}
