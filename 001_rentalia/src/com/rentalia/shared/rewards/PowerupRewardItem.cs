/*
 * Reward of a count of one powerup, named by a PowerupHelper.PowerupType member. That name drives
 * the icon, the title key and Player.adjustPowerupCount. apply then refreshes the HUD powerup
 * buttons.
 */
using System;
using com.rentalia.common;
using com.rentalia.game;

namespace com.rentalia.shared.rewards
{
    public class PowerupRewardItem : RewardItemBase
    {
        protected static string POWERUP_ID = "powerup_id";
        protected static string AMOUNT_ID = "amount";

        /// <summary>
        /// Must exactly match a PowerupType member name; Enum.Parse here is case-sensitive and
        /// throws ArgumentException for any other string.
        /// </summary>
        public string powerupId { get; private set; }
        public int amount { get; private set; }

        public PowerupRewardItem(string powerupId, int amount)
        {
            this.powerupId = powerupId;
            this.amount = amount;
        }

        public PowerupRewardItem(JsonObject json)
            : base(json)
        {
        }

        public override RewardType getRewardType()
        {
            return RewardType.POWERUP;
        }

        public override string getSpriteName()
        {
            PowerupHelper.PowerupType type = (PowerupHelper.PowerupType)(Enum.Parse(typeof(PowerupHelper.PowerupType), powerupId));
            string characterName = null;
            switch (type)
            {
                case PowerupHelper.PowerupType.RANDOM: characterName = "thumpies"; break;
                case PowerupHelper.PowerupType.BOMB: characterName = "kayna"; break;
                case PowerupHelper.PowerupType.CROSS: characterName = "tweedle"; break;
                case PowerupHelper.PowerupType.PAINT_BOMB: characterName = "ghazt"; break;
            }

            // Powerup types other than the four mapped above get no icon.
            if (characterName == null)
            {
                return null;
            }

            // Any amount above 1 uses the two-item icon: BOMB with amount 3 gives
            // "kayna_02_powerup_icon", and with amount 1 gives "kayna_01_powerup_icon".
            int quantity = (amount > 1) ? 2 : 1;
            return string.Format("{0}_{1:D2}_powerup_icon", characterName, quantity);
        }

        public string getTitle()
        {
            PowerupHelper.PowerupType type = (PowerupHelper.PowerupType)(Enum.Parse(typeof(PowerupHelper.PowerupType), powerupId));
            switch (type)
            {
                case PowerupHelper.PowerupType.RANDOM: return "POWERUP_RANDOM";
                case PowerupHelper.PowerupType.BOMB: return "POWERUP_BOMB";
                case PowerupHelper.PowerupType.CROSS: return "POWERUP_CROSS";
                case PowerupHelper.PowerupType.PAINT_BOMB: return "POWERUP_PAINT_BOMB";
            }

            // Types without a title key return an empty string, whereas getSpriteName returns null
            // in that case.
            return string.Empty;
        }

        public override JsonObjectBuilder toJson()
        {
            JsonObjectBuilder jsonData = base.toJson();            
            jsonData.add(POWERUP_ID, powerupId);
            jsonData.add(AMOUNT_ID, amount);
            return jsonData;
        }

        public override void fromJson(JsonObject json)
        {
            base.fromJson(json);
            powerupId = json.getString(POWERUP_ID);
            // amount is read with intValue, so a decoded value beyond int range throws
            // OverflowException.
            amount = json.getJsonNumber(AMOUNT_ID).intValue();
        }

        public override void apply(Player player)
        {
            player.adjustPowerupCount(powerupId, amount);
            // Refreshes the HUD so its powerup buttons show the new count; this needs
            // UIManager.Instance and its HUD to exist.
            UIManager.Instance.HUD.UpdatePowerupButtons();
        }
    }
}
