/*
 * Reward that grants a buff item id. apply looks up the item's info and, depending on its ability
 * type, shortens the lives timer, adds lives or activates the buff.
 */
using com.rentalia.common;
using com.rentalia.game;

namespace com.rentalia.shared.rewards
{
    public class BuffRewardItem : RewardItemBase
    {
        protected static string ITEM_ID = "item_id";

        public int itemID { get; private set; }

        public BuffRewardItem(int id)
        {
            itemID = id;
        }

        public BuffRewardItem(JsonObject json)
            : base(json)
        {
        }

        public override RewardType getRewardType()
        {
            return RewardType.BUFFITEM;
        }

        public BuffItemInfo getBuffItemInfo()
        {
            return BuffItems.getBuffItemInfo(itemID);
        }

        public override string getSpriteName()
        {
            return getBuffItemInfo().Graphic;
        }

        public override JsonObjectBuilder toJson()
        {
            JsonObjectBuilder jsonData = base.toJson();
            jsonData.add(ITEM_ID, itemID);
            return jsonData;
        }

        public override void fromJson(JsonObject json)
        {
            base.fromJson(json);
            itemID = json.getInt(ITEM_ID);
        }

        public override void apply(Player player)
        {
            // An id of 0 or below does nothing; this includes the default of 0 when the id was
            // never set.
            if (itemID > 0)
            {                
                BuffItemInfo buffInfo = BuffItems.getBuffItemInfo(itemID);							
				switch(buffInfo.AbilityType)
				{
					case BuffItems.ABILITY_TYPE.LIFE_TIMER:						
						// Cuts the remaining span by the AbilityStrength fraction: 600 left at
						// strength 0.25 leaves 450, which becomes the new end time from now.
						// Nothing changes if no time remains.
						long currLifeSeconds = PlayerStats.LivesEndTime - PlayerStats.Now();
						currLifeSeconds -= (long)(currLifeSeconds * buffInfo.AbilityStrength);
						if (currLifeSeconds > 0)
						{
							PlayerStats.SetEndTimeFromNow(currLifeSeconds);
						}
					break;
					case BuffItems.ABILITY_TYPE.ADD_LIFE:
						// AbilityStrength is truncated to a whole number of lives, so 1.9 adds 1.
						PlayerStats.AddLives((int)buffInfo.AbilityStrength);
					break;
					default:
						// Any other ability type becomes an active buff.
						BuffItems.activeBuffData.activateBuff(itemID, false);
					break;
				}
            }
        }
    }
}
