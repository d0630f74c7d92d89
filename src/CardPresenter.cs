/*
 * Drives one card's visuals. Init binds a Card model, and the other members read it, so Init must
 * run first. The setters, face handlers and activeness toggles then switch sprites, labels, Spine
 * animations and special-card icons based on the card's runtime type and its flower or butterfly
 * flags. ObscureCard fades the card to a shared alpha, and pointer clicks are forwarded to the
 * card's own onClick delegate.
 */
using DG.Tweening;
using Norbevex.Foundation.Base;
using RTLTMPro;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Rendering;


public class CardPresenter : MonoBehaviour, IPointerClickHandler {
    public SpriteRenderer front;
    public SpriteRenderer back;
    public Sprite wildCardSprite;
    public Sprite purpleSprite;
    public Sprite ladderSprite;
    public RTLTextMeshPro3D purpleNumber;
    public RTLTextMeshPro3D bombCounter;
    public float purpleXInterval = 3f;
    public UnityEvent onFaceUp;
    public UnityEvent onFaceDown;
    public UnityEvent onShake;
    public SortingGroup sortingGroup;
    /// <summary>
    /// Static, so every card shares it; ObscureCard uses it as the alpha for dimmed cards, e.g. 0.8
    /// leaves 80 percent opacity.
    /// </summary>
    public static float obscurityValue = 0.8f;
    public Transform rootAnimationTransform;
    public CardAnimationController tweenAnimationController;
    public AnimationPlayer animationPlayer;
    public Card card;

    public bool IsFaceUp { get; set; }

    [SerializeField] ValueChangerIcon valueChangerIcon;
    [SerializeField] BombCardIcon bombCardIcon;

    public string purpleXCardAnimation;
    [SerializeField] SkeletonAnimation purpleXCard;
    [SerializeField] SkeletonAnimation bombCardSpine;
    public SpriteRenderer flower;
    public BirdIcon birdCardIcon;
    public GameObject butterfly;
    public Sprite butterflyBack;
    public Sprite butterflyBackBig;

    [SerializeField] public Transform ropeRing;
    public UnityEvent onRopeEnabled;
    public UnityEvent onRopeDisabled;

    public void Init(Card card) {
        this.card = card;
    }

    public void SetImage(Sprite sprite) {
        front.sprite = sprite;
    }

    public void SetWildCardImage() {
        front.sprite = wildCardSprite;
        back.sprite = wildCardSprite;
    }

    public void SetPurpleImage() {
        front.sprite = purpleSprite;
        back.sprite = purpleSprite;
        purpleNumber.text = card.As<PurpleXCard>().number.ToString();
        purpleXCard.gameObject.SetActive(true);
        // The first call comes 3 seconds after setup, then one every purpleXInterval seconds (3 by
        // default), each playing the Spine animation once on track 0.
        InvokeRepeating(nameof(ShowPurpleAnimation), 3, purpleXInterval);
    }

    public void SetBombCard() {
        bombCardIcon.Setup(card);
        bombCounter.text = card.As<BombCard>().counter.ToString();
        bombCounter.GetComponent<TMP_Text>().enableCulling = true;
        bombCardSpine.transform.parent.gameObject.SetActive(true);
    }

    public void SetFlowerCard() {
        flower.gameObject.SetActive(true);
    }

    public void SetButterflyCard() {
        back.sprite = card is BigCard ? butterflyBackBig : butterflyBack;
        butterfly.gameObject.SetActive(true);
    }

    void ShowPurpleAnimation() {
        purpleXCard.AnimationState.SetAnimation(0, purpleXCardAnimation, false);
    }

    public void SetValueChangerCard() {
        valueChangerIcon.gameObject.SetActive(true);
        if (card.color == CardConfig.Color.Red)
            valueChangerIcon.SetAnimationToRed();
        else
            valueChangerIcon.SetAnimationToBlack();

        // Only a downward changer sets the direction; for any other direction the icon keeps
        // whatever direction it already shows.
        if (card.As<ValueChangerCard>().direction == ValueChangerCard.Direction.Down)
            valueChangerIcon.SetDirection(isDownward: true);
    }

    void ChangeValueChangerCardActiveness(bool isActive) {
        valueChangerIcon.gameObject.SetActive(isActive);
    }

    void ChangeBombCardActiveness(bool isActive) {
        bombCardIcon.transform.parent.gameObject.SetActive(isActive);
    }

    void ChangeFlowerActiveness(bool isActive) {
        flower.gameObject.SetActive(isActive);
    }

    public void ChangeButterflyActiveness(bool isActive) {
        butterfly.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Timeline: scale to 1.2 over 0–0.3s while rotating to 40° over 0–0.2s, then appended
    /// rotations to -40°, 20°, -20° and 0° run from 0.3s to 1.1s, and scale returns to 1 from 1.0s
    /// to 1.3s. onComplete fires at 0.6s, while the shake is still running, and a null onComplete
    /// throws at that point.
    /// </summary>
    public void Shake(System.Action onComplete) {
        var seq = DOTween.Sequence();
        seq.Append(transform.DOScale(1.2f, .3f));

        seq.Insert(0, transform.DORotate(new Vector3(0, 0, 40), .2f));
        seq.Append(transform.DORotate(new Vector3(0, 0, -40), .2f));
        seq.Append(transform.DORotate(new Vector3(0, 0, 20), .2f));
        seq.Append(transform.DORotate(new Vector3(0, 0, -20), .2f));
        seq.Append(transform.DORotate(new Vector3(0, 0, 0), .2f));
        seq.Insert(1, transform.DOScale(1, .3f));

        seq.InsertCallback(.6f, () => onComplete());
    }

    public void OnPointerClick(PointerEventData eventData) {
        // Passes the card itself to the model's own click delegate, so a card must be bound before
        // any click arrives.
        card.onClick(card);
    }

    public void UpdateBombCounter(bool isUndo) {
        bombCardIcon.UpdateBombCounter(isUndo);
    }

    /// <summary>
    /// The type checks are exclusive, so a value changer or bomb never gets its plain image set.
    /// The flower overlay is added on top for any type that has the flag, and butterfly state is
    /// not touched here.
    /// </summary>
    public void OnFaceUp() {
        if (card is ValueChangerCard)
            SetValueChangerCard();
        else if (card is BombCard)
            bombCardIcon.OnFaceUp();
        else
            SetImage(card.image);

        if (card.isFlower)
            ChangeFlowerActiveness(true);
    }

    /// <summary>
    /// Unlike OnFaceUp these are independent checks, and the front image is left as it is.
    /// </summary>
    public void OnFaceDown() {
        if (card is ValueChangerCard)
            ChangeValueChangerCardActiveness(false);
        if (card is BombCard)
            bombCardIcon.OnFaceDown();
        if (card.isFlower)
            ChangeFlowerActiveness(false);
    }

    /// <summary>
    /// Each check is independent, so a card matching several, such as a bomb that is also a flower,
    /// has all of its overlays toggled.
    /// </summary>
    public void EnableSpecialCards() {
        if (card is ValueChangerCard)
            ChangeValueChangerCardActiveness(true);
        if (card is BombCard)
            ChangeBombCardActiveness(true);
        if (card.isFlower)
            ChangeFlowerActiveness(true);
        if (card.isButterfly)
            ChangeButterflyActiveness(true);
    }

    public void DisableSpecialCards() {
        if (card is ValueChangerCard)
            ChangeValueChangerCardActiveness(false);
        if (card is BombCard)
            ChangeBombCardActiveness(false);
        if (card.isFlower)
            ChangeFlowerActiveness(false);
        if (card.isButterfly)
            ChangeButterflyActiveness(false);
    }

    public void ShowBombExplosion(System.Action action) {
        // Moves the whole card to the CardMoving sorting layer before the explosion plays; nothing
        // here switches it back.
        sortingGroup.sortingLayerName = "CardMoving";
        bombCardIcon.ShowBombExplosion(action);
    }

    public void SetRopeCard() {
        ropeRing.gameObject.SetActive(true);
    }

    public Vector3 RopeRingPosition() => ropeRing.position;

    /// <summary>
    /// Only alpha changes and RGB is carried over, so dimming and undimming keep any tint already
    /// on the sprite.
    /// </summary>
    public void ObscureCard(bool isObscured) {
        var frontColor = front.color;
        front.color = isObscured ? new Color(frontColor.r, frontColor.g, frontColor.b, obscurityValue) : new Color(frontColor.r, frontColor.g, frontColor.b, 1f);

        // Purple cards also dim their Spine skeleton, whose color is set separately from the front
        // sprite.
        if (card is PurpleXCard) {
            var bodysColor = purpleXCard.skeleton.GetColor();
            purpleXCard.skeleton.SetColor(isObscured ? new Color(bodysColor.r, bodysColor.g, bodysColor.b, obscurityValue) : new Color(bodysColor.r, bodysColor.g, bodysColor.b, 1f));
        }

        if (card is ValueChangerCard) {
            valueChangerIcon.ObscureCard(isObscured);
        }
        else if (card is BombCard) {
            bombCardIcon.ObscureCard(isObscured);
        }

        // Rope events follow obscurity for every card, rope or not: a dimmed card fires
        // onRopeDisabled and a full-opacity card fires onRopeEnabled.
        if (isObscured)
            onRopeDisabled.Invoke();
        else
            onRopeEnabled.Invoke();
    }

    public void SetBirdCard() {
        // The as cast yields null when the card is not a BirdCard, and that null is what Init
        // receives.
        birdCardIcon.Init(card as BirdCard);
    }

    /// <summary>
    /// Returns null rather than throwing when the bound card is not a T.
    /// </summary>
    public T Card<T>() where T : Card =>
        card as T;
}
