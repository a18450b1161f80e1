/*
 * Lists granted rewards in a popup grid. Both Init overloads hand a list to the AsyncInit
 * coroutine; the single-item form passes an empty list when given null. AsyncInit clears the grid,
 * adds one prefab entry per reward with an amount label and sprite, toggles the optional
 * no-rewards and rewards-title labels, and swaps the title when the list is empty.
 */
using System.Collections;
using System.Collections.Generic;
using com.rentalia.common;
using System;
using com.rentalia.shared.rewards;
using UnityEngine;

public class UnlockRewardPopup : BasicPopup
{
    public UIWidget gridHolder;
    public UIGrid grid;
    public GameObject itemPrefab;

    public UILabel noRewardsLabel;
    public UILabel rewardsTitle;

    public UnlockRewardPopup()
    {
    }

    public void Init(RewardItemBase item)
    {
        List<RewardItemBase> rewards = new List<RewardItemBase>();
        // A null item leads to the empty-list path, which shows the no-gift state.
        if( item != null )
            rewards.Add(item);
        StartCoroutine(AsyncInit(rewards));
    }

    public void Init(List<RewardItemBase> items)
    {
        // items must not be null, since the coroutine enumerates it directly.
        StartCoroutine(AsyncInit(items));
    }

    /// <summary>
    /// Everything before the single yield runs inside the StartCoroutine call, so the grid is built
    /// before Init returns; the yield only ends the coroutine a frame later.
    /// </summary>
    IEnumerator AsyncInit(List<RewardItemBase> items)
    {
        // Remove existing children
        List<Transform> children = new List<Transform>();
        foreach (Transform child in grid.transform)
        {
            children.Add(child);
        }

        foreach (Transform child in children)
        {
            UnityEngine.Object.DestroyImmediate(child.gameObject);
        }

        foreach (RewardItemBase item in items)
        {
            GameObject bundleObject = NGUITools.AddChild(grid.gameObject, itemPrefab);
            bundleObject.gameObject.SetActive(true);
            UILabel label = bundleObject.GetComponentInChildren<UILabel>();
            UISprite sprite = bundleObject.GetComponentInChildren<UISprite>();

            // Types without a case, such as AVATAR, keep the prefab's label text; stickers always
            // show "x1", and store items take the amount from their store info.
            switch( item.getRewardType() )
            {
                case RewardItemBase.RewardType.STICKER:
                    label.text = "x" + 1;
                    break;
                case RewardItemBase.RewardType.POWERUP:
                    {
                        PowerupRewardItem reward = (PowerupRewardItem)item;
                        label.text = "x" + reward.amount;
                    }
                    break;
                case RewardItemBase.RewardType.DIAMONDS:
                    {
                        DiamondRewardItem reward = (DiamondRewardItem)item;
                        label.text = "x" + reward.amount;
                    }
                    break;
                case RewardItemBase.RewardType.GOLD:
                    {
                        GoldRewardItem reward = (GoldRewardItem)item;
                        label.text = "x" + reward.amount;
                    }
                    break;
                case RewardItemBase.RewardType.STOREITEM:
                    {
                        StoreRewardItem reward = (StoreRewardItem)item;
                        label.text = "x" + reward.getStoreItemInfo().Amount;
                    }
                    break;
            }
            sprite.spriteName = item.getSpriteName();
        }
        // Both labels are optional; with three rewards the no-rewards label hides and the rewards
        // title shows.
        if (noRewardsLabel != null)
        {
            noRewardsLabel.gameObject.SetActive(items.Count == 0);
        }
        if (rewardsTitle != null)
        {
            rewardsTitle.gameObject.SetActive(items.Count != 0);
        }

        if (items.Count == 0)
        {
            title.text = Localization.Get("NO_GIFT_RECEIVED");
        }

        grid.Reposition();
        yield return null;
    }
}
