/*
 * Replaces the two map background images with sprites supplied by other code, but only when
 * activated, and only once, in Start. Awake first lets the ConfigurationManager configure the
 * component. SetActivation and the two setters must run before Start, because later calls change
 * no image.
 */
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using UnityEngine;
using UnityEngine.UI;

public class MapDecorator : MonoBehaviour
{
    [SerializeField]
    private Image map1Background;
    [SerializeField]
    public Image map2Background;

    private bool isActivated;

    private Sprite map1NewBackgroundSprite = default;
    private Sprite map2NewBackgroundSprite = default;


    void Awake()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure(this);
    }

    public void SetActivation(bool isActivated)
    {
        this.isActivated = isActivated;
    }

    public void SetMap1Background(Sprite map1NewBackgroundSprite)
    {
        this.map1NewBackgroundSprite = map1NewBackgroundSprite;
    }

    public void SetMap2Background(Sprite map2NewBackgroundSprite)
    {
        this.map2NewBackgroundSprite = map2NewBackgroundSprite;
    }

    void Start()
    {
        if (!isActivated) { return; }

        // A null sprite leaves that background as it was set in the scene.
        if(map1NewBackgroundSprite != null)
        {
            map1Background.sprite = map1NewBackgroundSprite;
        }

        if (map2NewBackgroundSprite != null)
        {
            map2Background.sprite = map2NewBackgroundSprite;
        }
    }
}
