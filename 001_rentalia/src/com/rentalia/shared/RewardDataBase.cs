/*
 * Holds one reward grant and tracks partial claims, with toJson and fromJson as a symmetric pair
 * over the key constants. A grant counts as claimed only once claimed_on is non-zero. claim sets
 * claimed_on when the claimed amount reaches the total.
 */
using com.rentalia.common;

namespace com.rentalia.shared
{
    /// <summary>
    /// Record of one reward grant: its source, transaction, dbid, total amount and how much has
    /// been claimed. It round-trips through JSON under the keys below.
    /// </summary>
    public class RewardDataBase
    {
        /// <summary>
        /// These strings are the JSON field names used by both toJson and fromJson, so changing one
        /// stops fromJson reading data written under the previous name.
        /// </summary>
        protected static string ID_KEY = "id";
        protected static string SOURCE_KEY = "source";
        protected static string DBID_KEY = "dbid";
        protected static string TRANSACTION_KEY = "transaction";
        protected static string AMOUNT_KEY = "amount";
        protected static string CLAIMED_AMOUNT_KEY = "amount_claimed";
        protected static string CREATED_ON_KEY = "created";
        protected static string CLAIMED_ON_KEY = "claimed";

        protected long rewardId;
        protected string source;
        protected string transaction_id;
        protected int dbid;
        protected int amount;
        protected int amount_claimed;
        protected long created_on;
        protected long claimed_on;

        public RewardDataBase()
        {
        }

        public RewardDataBase(JsonObject json)
        {
            fromJson(json);
        }

        /// <summary>
        /// The currency argument is stored as dbid. Both claim fields start at zero, meaning
        /// nothing has been claimed yet.
        /// </summary>
        public RewardDataBase(long rewardId, string source, string transaction_id, int currency, int amount, long created_on)
        {
            this.rewardId = rewardId;
            this.source = source;
            this.dbid = currency;
            this.transaction_id = transaction_id;
            this.amount = amount;
            this.created_on = created_on;
            this.claimed_on = 0;
            this.amount_claimed = 0;
        }

        public long getRewardID()
        {
            return rewardId;
        }

        public int getAmount()
        {
            return amount;
        }

        public int getAmountClaimed()
        {
            return amount_claimed;
        }

        public int getDBID()
        {
            return dbid;
        }

        public string getTransactionID()
        {
            return transaction_id;
        }

        public string getSource()
        {
            return source;
        }

        public long getDateCreated()
        {
            return created_on;
        }

        public long getDateClaimed()
        {
            return claimed_on;
        }

        public JsonObjectBuilder toJson()
        {
            JsonObjectBuilder jsonData = GameServerStateBase.getJsonFactory().createObjectBuilder();
            // The id and both timestamps go in as longs; dbid and the two amounts go in as ints.
            jsonData.add(ID_KEY, rewardId);
            jsonData.add(SOURCE_KEY, source);
            jsonData.add(DBID_KEY, dbid);
            jsonData.add(TRANSACTION_KEY, transaction_id);
            jsonData.add(AMOUNT_KEY, amount);
            jsonData.add(CREATED_ON_KEY, created_on);
            jsonData.add(CLAIMED_ON_KEY, claimed_on);
            jsonData.add(CLAIMED_AMOUNT_KEY, amount_claimed);
            return jsonData;
        }

        public void fromJson(JsonObject json)
        {
            // Long fields are read through JsonNumber.longValue so a decoded value of any numeric
            // type converts; a plain (long) cast, as in JsonObject.getLong, throws on a boxed int.
            rewardId = json.getJsonNumber(ID_KEY).longValue();
            source = json.getString(SOURCE_KEY);
            dbid = json.getInt(DBID_KEY);
            transaction_id = json.getString(TRANSACTION_KEY);
            amount = json.getInt(AMOUNT_KEY);
            created_on = json.getJsonNumber(CREATED_ON_KEY).longValue();
            claimed_on = json.getJsonNumber(CLAIMED_ON_KEY).longValue();
            // Without amount_claimed, the claimed amount is inferred from claimed_on: amount 5
            // with claimed 1234 gives 5, and claimed 0 gives 0.
            if (json.containsKey(CLAIMED_AMOUNT_KEY))
            {
                amount_claimed = json.getInt(CLAIMED_AMOUNT_KEY);
            }
            else if (claimed_on != 0)
            {
                amount_claimed = amount;
            }
            else
            {
                amount_claimed = 0;
            }
        }

        public bool claimed()
        {
            return claimed_on != 0;
        }

        /// <summary>
        /// Overwrites amount_claimed rather than adding to it, and stamps claimed_on only when it
        /// reaches amount. With amount 10, claim(4, T) leaves claimed() false, then claim(10, T2)
        /// sets claimed_on to T2. A timestamp of 0 keeps the grant unclaimed.
        /// </summary>
        public void claim(int claimedAmount, long timestamp)
        {
            amount_claimed = claimedAmount;
            if (amount_claimed >= amount)
            {
                claimed_on = timestamp;
            }            
        }
    }

}
