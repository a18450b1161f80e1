/*
 * Fills a crate popup with the contents of a store bundle. Init looks up the bundle's store info,
 * clears the grid, sets the title, then parses the bundle's JSON object, whose keys are store item
 * ids and whose values are amounts, adding one prefab entry per key before repositioning the grid.
 */
using System.Collections.Generic;
using com.rentalia.common;
using System;
using UnityEngine;

public class UnlockCratePopup : BasicPopup
{
    public UIWidget gridHolder;
    public UIGrid grid;
    public GameObject itemPrefab;


    public UnlockCratePopup()
    {
    }

    public void Init(string bundleId)
    {
        StoreItemInfo info = StoreItems.getStoreItemInfoByName(bundleId);

        // Remove existing children
        List<Transform> children = new List<Transform>();
        // Children are copied to a list first so destroying them does not alter the transform
        // being enumerated.
        foreach (Transform child in grid.transform)
        {
            children.Add(child);
        }

        foreach (Transform child in children)
        {
            UnityEngine.Object.DestroyImmediate(child.gameObject);
        }

        title.text = Localization.Get(info.Title);

        JsonReader reader = JsonReader.createReader(info.Bundle);
        com.rentalia.common.JsonObject contents = reader.readObject();

        foreach (string key in contents.obj.Keys)
        {
            // A key that is not an integer makes int.Parse throw and stops the fill.
            int thisStoreItemId = int.Parse(key);
            int amount = contents.getInt(key);

            StoreItemInfo thisItem = StoreItems.getStoreItemInfo(thisStoreItemId);
            
            GameObject bundleObject = NGUITools.AddChild(grid.gameObject, itemPrefab);
            bundleObject.gameObject.SetActive(true);
            UILabel label = bundleObject.GetComponentInChildren<UILabel>();
            UISprite sprite = bundleObject.GetComponentInChildren<UISprite>();

            // An amount of -1 on an unknown id falls through to the later branches; otherwise an
            // amount of 5 shows as "x5", and id 41 formats the amount with the short hour label.
            if (amount == -1 && thisItem != null)
            {
                // if -1 use the description as the amount 
                label.text = Localization.Get(thisItem.Description);

            }
            else if (thisStoreItemId == 41)
            {
                label.text = string.Format(Localization.Get("HOUR_LABEL_SHORT"), amount.ToString());
            }
            else
            {
                label.text = "x" + amount;
            }

            if (thisItem != null)
            {
                sprite.spriteName = thisItem.Image;
            }
        }

        grid.Reposition();
    }
}
