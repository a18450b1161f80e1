/*
 * Displays one prize portal reward as a card. SetReward must run first: it stores the reward,
 * shows the common or rare frame, and sets the title and icon for the reward type. Reveal plays
 * the animator's reveal once with a sound. Click raises OnClick and then grants the reward to the
 * current player through Apply, which does so at most once.
 */
using System;
using com.rentalia.game;
using com.rentalia.shared.rewards;
using UnityEngine;

public class PrizePortalCard : MonoBehaviour
{
    public delegate void OnClickDelegate(PrizePortalCard card);

    public UILabel title;
    public UI2DSprite icon;
    public GameObject common;
    public GameObject rare;
    public SpriteList iconSprites;

    /// <summary>
    /// Declared new because it hides the inherited Component member of the same name; it is filled
    /// in Start.
    /// </summary>
    private new Animator animator;
    private bool applied = false;

    public AudioClip revealSoundRare;
    public AudioClip[] revealSounds;
    
    public event OnClickDelegate OnClick;
    
    public bool Revealed { get; private set; }

    private RewardItemBase reward;

    private void Start()
    {
        animator = GetComponent<Animator>();
        Revealed = false;
    }

    public void Reveal()
    {
        // Repeat calls are ignored, so the trigger and sound fire once per card.
        if (Revealed) return;

        bool rareReward = reward.rarity == RewardItemBase.RarityType.RARE;
        animator.SetBool("Rare", rareReward);
        animator.SetTrigger("Reveal");

        Revealed = true;

        // Random.Range with ints excludes the upper bound, so the index runs from 0 to Length - 1;
        // rare cards ignore it and play revealSoundRare.
        int soundIndex = UnityEngine.Random.Range(0, revealSounds.Length);
        NGUITools.PlaySound(rareReward ? revealSoundRare : revealSounds[soundIndex]);
    }

    public void Click()
    {
        if (OnClick != null)
        {
            OnClick(this);
        }
        // Subscribers run before the reward is applied.
        Apply();
    }

    public void Apply()
    {
        // Guards against granting the same reward twice when Click or Apply is called again.
        if (applied) return;

        applied = true;
        reward.apply(GameServerState.Instance.getPlayer());
    }

    public void SetReward( RewardItemBase r )
    {
        reward = r;
        common.gameObject.SetActive(r.rarity == RewardItemBase.RarityType.COMMON);
        rare.gameObject.SetActive(r.rarity == RewardItemBase.RarityType.RARE);

        switch( reward.getRewardType() )
        {
            case RewardItemBase.RewardType.AVATAR:
                {
                    AvatarRewardItem avatarReward = (AvatarRewardItem)reward;
                    title.text = JammerData.GetJammerFromID(avatarReward.avatarId).getName();
                }
                break;
            case RewardItemBase.RewardType.STICKER:
                title.text = Localization.Get("DAILY_SPECIAL_STICKER_GENERIC");
                break;
            case RewardItemBase.RewardType.POWERUP:
                {
                    PowerupRewardItem powerup = (PowerupRewardItem)reward;
                    // For example an amount of 3 replaces {0} with "3" and {1} with the localized
                    // powerup title.
                    title.text = Localization.Get("POWER_UP_EARNED").Replace("{0}", powerup.amount.ToString()).Replace("{1}", Localization.Get(powerup.getTitle()));
                }
                break;
            case RewardItemBase.RewardType.GOLD:
                {
                    GoldRewardItem gold = (GoldRewardItem)reward;
                    title.text = Localization.Get("AMOUNT_COINS").Replace("{0}", gold.amount.ToString());
                }
                break;
            case RewardItemBase.RewardType.DIAMONDS:
                {
                    DiamondRewardItem diamond = (DiamondRewardItem)reward;
                    title.text = Localization.Get("AMOUNT_DIAMOND").Replace("{0}", diamond.amount.ToString());
                }
                break;
            case RewardItemBase.RewardType.STOREITEM:
                {
                    StoreRewardItem store = (StoreRewardItem)reward;
                    title.text = Localization.Get(store.getStoreItemInfo().Title);
                }
                break;
            case RewardItemBase.RewardType.BUFFITEM:
                {
                    BuffRewardItem buff= (BuffRewardItem)reward;
                    title.text = buff.getBuffItemInfo().DescriptionText;
                }
                break;
        }
        // Reward types with no case keep the previous title, while the icon is always looked up by
        // the reward's sprite name and set to its native size.
        icon.sprite2D = iconSprites.GetSpriteByName(reward.getSpriteName());
        icon.MakePixelPerfect();
    }
}
