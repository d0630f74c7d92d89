/*
 * Names the keys and fixed values that analytics events are reported with. Classes that list known
 * values hand out ready key-value pairs, each built anew on every read, while classes holding only
 * key names leave the value to the caller. Nested classes group keys by what they describe, such
 * as the page or the item, so a call site reads as Page.Name.Map or Item.Type.Inventory. Where a
 * class has a NAME property, its pairs use the same key string as NAME, so the bare key and the
 * ready pairs can be mixed in one event.
 */
using System.Collections.Generic;

namespace Analytics
{
    /// <summary>
    /// Values for "feature_name", the game feature an event belongs to.
    /// </summary>
    public static class FeatureName
    {
        /// <summary>
        /// All ten values share the "feature_name" key, written out on each line, since FeatureName
        /// has no NAME property holding it.
        /// </summary>
        public static KeyValuePair<string, object> Advertisement => new KeyValuePair<string, object>("feature_name", "advertisement");
        public static KeyValuePair<string, object> DifficultyCore => new KeyValuePair<string, object>("feature_name", "difficulty_core");
        public static KeyValuePair<string, object> Economy => new KeyValuePair<string, object>("feature_name", "economy");
        public static KeyValuePair<string, object> Flag => new KeyValuePair<string, object>("feature_name", "flag");
        public static KeyValuePair<string, object> MetaProgress => new KeyValuePair<string, object>("feature_name", "meta_progress");
        public static KeyValuePair<string, object> MoveEfficiency => new KeyValuePair<string, object>("feature_name", "move_efficiency");
        public static KeyValuePair<string, object> OnBoarding => new KeyValuePair<string, object>("feature_name", "onboarding");
        public static KeyValuePair<string, object> PreMatch => new KeyValuePair<string, object>("feature_name", "pre_match");
        public static KeyValuePair<string, object> Shop => new KeyValuePair<string, object>("feature_name", "shop");
        public static KeyValuePair<string, object> Social => new KeyValuePair<string, object>("feature_name", "social");
    }

    /// <summary>
    /// The screen an event happened on: its type, number, name and how it was reached.
    /// </summary>
    public static class Page
    {
        /// <summary>
        /// Page.Type has the key name only; the caller pairs it with a value of its own.
        /// </summary>
        public static class Type
        {
            public static string NAME => "page_type";
        }

        public static class Number
        {
            /// <summary>
            /// StarNumber below uses this same key with a value read from LevelManager.
            /// </summary>
            public static string NAME => "page_number";
            /// <summary>
            /// Computed on every read: the stars of the current level at the moment of reading.
            /// </summary>
            public static KeyValuePair<string, object> StarNumber => new KeyValuePair<string, object>("page_number", Norbevex.Foundation.Base.ServiceLocator.Find<LevelManager>().CurrentLevel().star);
        }

        /// <summary>
        /// Each screen pair reuses the "page_name" key of NAME with a fixed lowercase value.
        /// </summary>
        public static class Name
        {
            public static string NAME => "page_name";
            public static KeyValuePair<string, object> Chunk => new KeyValuePair<string, object>("page_name", "chunk");
            public static KeyValuePair<string, object> FreeCoin => new KeyValuePair<string, object>("page_name", "free_coin");
            public static KeyValuePair<string, object> Map => new KeyValuePair<string, object>("page_name", "map");
            public static KeyValuePair<string, object> Match => new KeyValuePair<string, object>("page_name", "match");
            public static KeyValuePair<string, object> ResultLose => new KeyValuePair<string, object>("page_name", "result_lose");
            public static KeyValuePair<string, object> ResultWin => new KeyValuePair<string, object>("page_name", "result_win");
            public static KeyValuePair<string, object> StartMatchPopup => new KeyValuePair<string, object>("page_name", "start_match_popup");
        }

        /// <summary>
        /// The two values tell a page reached from a button apart from one opened "on_demand".
        /// </summary>
        public static class Source
        {
            public static string NAME => "page_source";
            public static KeyValuePair<string, object> Button => new KeyValuePair<string, object>("page_source", "button");
            public static KeyValuePair<string, object> OnDemand => new KeyValuePair<string, object>("page_source", "on_demand");
        }
    }

    /// <summary>
    /// The item an event is about. The names are the ones the bonus events send.
    /// </summary>
    public static class Item
    {
        /// <summary>
        /// Level and Cost are bare keys; the caller supplies the item's level and cost as values.
        /// </summary>
        public static string Level => "item_level";
        public static string Cost => "item_cost";

        /// <summary>
        /// Item.Type pairs "item_type" with one of three fixed values.
        /// </summary>
        public static class Type
        {
            public static string NAME => "item_type";
            public static KeyValuePair<string, object> Inventory => new KeyValuePair<string, object>("item_type", "inventory");
            public static KeyValuePair<string, object> InGamePurchase => new KeyValuePair<string, object>("item_type", "in_game_purchase");
            public static KeyValuePair<string, object> InGameAi => new KeyValuePair<string, object>("item_type", "in_game_ai");
        }

        public static class Name
        {
            public static string NAME => "item_name";
            public static KeyValuePair<string, object> UndoMove => new KeyValuePair<string, object>("item_name", "undo_move");
            /// <summary>
            /// WildCard sends "baba_card", so the reported name differs from the property name.
            /// </summary>
            public static KeyValuePair<string, object> WildCard => new KeyValuePair<string, object>("item_name", "baba_card");
            /// <summary>
            /// MoreCard sends the plural "more_cards", unlike the singular property name.
            /// </summary>
            public static KeyValuePair<string, object> MoreCard => new KeyValuePair<string, object>("item_name", "more_cards");
        }
    }

    /// <summary>
    /// Keys of the player state that every event carries.
    /// </summary>
    public static class Player
    {
        public static string Level => "player_level";
    }

    /// <summary>
    /// State, Cohort, Market and Match each hold a single key string, like Player.Level, with no
    /// ready values.
    /// </summary>
    public static class State
    {
        public static string Level => "state_level";
    }

    public static class Cohort
    {
        public static string Version => "cohort_version";
    }

    public static class Market
    {
        public static string Id => "market_id";
    }

    public static class Match
    {
        public static string Id => "match_id";
    }

    /// <summary>
    /// Keys of a purchase: the revenue, and the sku with up to five currency items it grants.
    /// </summary>
    public static class Revenue
    {
        /// <summary>
        /// Revenue.NAME and Detail are bare keys; the caller supplies the amount and its detail.
        /// </summary>
        public static string NAME => "revenue";
        public static string Detail => "revenue_detail";
    }

    /// <summary>
    /// Each CurrencyItemN key goes with the CurrencyNAmount key of the same N, for example
    /// sku_currency_item2 with sku_currency2_amount; the amount keys drop "item" from the name.
    /// </summary>
    public static class SKU
    {
        public static string Name => "sku_name";
        public static string Type => "sku_type";
        public static string Price => "sku_price";
        public static string ExchangeRate => "sku_exchange_rate";
        public static string CurrencyItem1 => "sku_currency_item1";
        public static string Currency1Amount => "sku_currency1_amount";
        public static string CurrencyItem2 => "sku_currency_item2";
        public static string Currency2Amount => "sku_currency2_amount";
        public static string CurrencyItem3 => "sku_currency_item3";
        public static string Currency3Amount => "sku_currency3_amount";
        public static string CurrencyItem4 => "sku_currency_item4";
        public static string Currency4Amount => "sku_currency4_amount";
        public static string CurrencyItem5 => "sku_currency_item5";
        public static string Currency5Amount => "sku_currency5_amount";
    }
}
