/*
 * Collects analytics event parameter constants. Each nested class exposes a NAME key string and
 * properties that return ready-made key/value pairs under that key. The pairs are typed
 * KeyValuePair<string, object> so string and int values can share one parameter list. Every
 * property is expression-bodied, so a fresh pair is built on each read and int values are boxed at
 * that moment. Currency, and the Amount, First and Step members under Transaction and Flag, give
 * bare key strings with no value attached, so the caller pairs them with its own value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
    /// <summary>
    /// Groups the four activity dimensions. Each nested class keeps its NAME string equal to the
    /// key literal written into its pairs, so renaming a key means changing both places.
    /// </summary>
    public static class Activity
    {
        /// <summary>
        /// All pairs here carry a string value under the same key, activity_type, so a dictionary
        /// built from them can hold only one of them at a time.
        /// </summary>
        public static class Type
        {
            public static string NAME => "activity_type";
            public static KeyValuePair<string,object> Evolution => new KeyValuePair<string, object>("activity_type", "evolution");
            public static KeyValuePair<string,object> PreMatch => new KeyValuePair<string, object>("activity_type", "pre_match");
            public static KeyValuePair<string,object> InMatch => new KeyValuePair<string, object>("activity_type", "in_match");
            public static KeyValuePair<string,object> EndMatch => new KeyValuePair<string, object>("activity_type", "end_match");
            public static KeyValuePair<string,object> Revenue => new KeyValuePair<string, object>("activity_type", "revenue");
            public static KeyValuePair<string,object> MissingRevenue => new KeyValuePair<string, object>("activity_type", "missing_revenue");
            
            public static KeyValuePair<string, object> ConversionPersuasive => new KeyValuePair<string, object>("activity_type", "conversion_persuasive");
            public static KeyValuePair<string, object> Skipable => new KeyValuePair<string, object>("activity_type", "skipable");
            public static KeyValuePair<string, object> MonetizationTrap => new KeyValuePair<string, object>("activity_type", "monetization_trap");
        }
        
        /// <summary>
        /// Step values are mixed, all under activity_step: ReplayLevel, Close and NextLevel are the
        /// fixed ints 0, 1 and 2, HarvestStep is an int computed on read, and AdRewarded is a
        /// string.
        /// </summary>
        public static class Step
        {
            public static string NAME => "activity_step";
            public static KeyValuePair<string,object> ReplayLevel => new KeyValuePair<string,object>("activity_step", 0);
            public static KeyValuePair<string,object> Close => new KeyValuePair<string,object>("activity_step", 1);
            public static KeyValuePair<string,object> NextLevel => new KeyValuePair<string,object>("activity_step", 2);
            /// <summary>
            /// Evaluated on every read, not once. Each access looks up the ChunkManager through the
            /// service locator and reports its finished-chunk count at that moment, so it depends
            /// on that service being registered when the property is read. With three chunks
            /// finished, the pair is (activity_step, 3).
            /// </summary>
            public static KeyValuePair<string,object> HarvestStep => new KeyValuePair<string,object>("activity_step", Norbevex.Foundation.Base.ServiceLocator.Find<ChunkManager>().NumberOfFinishedChunks());
            public static KeyValuePair<string, object> AdRewarded => new KeyValuePair<string, object>("activity_step", "ad_rewarded");

        }
        
        /// <summary>
        /// Names cover match results, match flow, purchases, map and chunk progress, match info,
        /// ads, story dialogue, tutorial, bonus and shop events, each as a string value under
        /// activity_name.
        /// </summary>
        public static class Name
        {
            public static string NAME => "activity_name";
            public static KeyValuePair<string,object> ResultWin => new KeyValuePair<string,object>("activity_name", "result_win");
            public static KeyValuePair<string,object> ResultLose => new KeyValuePair<string,object>("activity_name", "result_lose");
            public static KeyValuePair<string,object> ResultChoices => new KeyValuePair<string,object>("activity_name", "result_choices");
            
            public static KeyValuePair<string,object> LoadMatch => new KeyValuePair<string,object>("activity_name", "load_match");
            public static KeyValuePair<string,object> EndMatchActivated => new KeyValuePair<string,object>("activity_name", "end_match_activated");
            public static KeyValuePair<string,object> StreakDone => new KeyValuePair<string,object>("activity_name", "streak_done");
            public static KeyValuePair<string,object> InMatchBack => new KeyValuePair<string,object>("activity_name", "in_match_back");
            public static KeyValuePair<string,object> FailedMove => new KeyValuePair<string,object>("activity_name", "failed_move");
            public static KeyValuePair<string,object> PowerUp => new KeyValuePair<string,object>("activity_name", "powerup");
            public static KeyValuePair<string,object> PurchaseSuccess => new KeyValuePair<string, object>("activity_name", "purchase_success");
            public static KeyValuePair<string,object> PurchaseFailed => new KeyValuePair<string, object>("activity_name", "purchase_failed");
            
            public static KeyValuePair<string,object> MapHarvest => new KeyValuePair<string,object>("activity_name", "map_harvest");
            public static KeyValuePair<string,object> ChunkOpen => new KeyValuePair<string,object>("activity_name", "chunk_open");
            public static KeyValuePair<string,object> ChunkUnlock => new KeyValuePair<string,object>("activity_name", "chunk_unlock");
            public static KeyValuePair<string,object> MapOpen => new KeyValuePair<string,object>("activity_name", "map_open");
            
            public static KeyValuePair<string,object> MatchInfoOpen => new KeyValuePair<string,object>("activity_name", "match_info_open");
            public static KeyValuePair<string,object> MatchInfoClose => new KeyValuePair<string,object>("activity_name", "match_info_close");
            public static KeyValuePair<string,object> AdReady => new KeyValuePair<string,object>("activity_name", "ad_ready");
            public static KeyValuePair<string,object> AdRequest => new KeyValuePair<string,object>("activity_name", "ad_request");
            public static KeyValuePair<string,object> AdComplete => new KeyValuePair<string,object>("activity_name", "ad_complete");
            public static KeyValuePair<string,object> AdInComplete => new KeyValuePair<string,object>("activity_name", "ad_incomplete");
            
            public static KeyValuePair<string,object> StoryDialogueLoad => new KeyValuePair<string, object>("activity_name", "story_daialogue_load");
            public static KeyValuePair<string,object> StoryDialogueSkip => new KeyValuePair<string,object>("activity_name", "story_daialogue_skip");
            public static KeyValuePair<string, object> Tutorial => new KeyValuePair<string, object>("activity_name", "tutorial");
            public static KeyValuePair<string, object> InventoryFailed => new KeyValuePair<string,object>("activity_name", "inventory_failed");
            public static KeyValuePair<string, object> Bonus => new KeyValuePair<string,object>("activity_name", "bonus");
            public static KeyValuePair<string, object> ShopOpen => new KeyValuePair<string,object>("activity_name", "shop_open");
        }

        /// <summary>
        /// Source pairs use string values under activity_source and form the fourth dimension
        /// alongside Type, Step and Name.
        /// </summary>
        public static class Source
        {
            public static string NAME => "activity_source";
            public static KeyValuePair<string, object> CoreCampaign => new KeyValuePair<string, object>("activity_source", "core_campaign");
            public static KeyValuePair<string, object> CoreChallenge => new KeyValuePair<string, object>("activity_source", "core_challenge");
            public static KeyValuePair<string, object> Social => new KeyValuePair<string, object>("activity_source", "social");
            public static KeyValuePair<string, object> Meta => new KeyValuePair<string, object>("activity_source", "meta");
        }
        
    }

    /// <summary>
    /// Transaction direction is an int under transaction_id: Source is 0 and Sink is 1. Amount is
    /// only the key transaction_amount, and the caller attaches the number.
    /// </summary>
    public static class Transaction
    {
        public static string Amount => "transaction_amount";
        public static KeyValuePair<string,object> Sink => new KeyValuePair<string,object>("transaction_id", 1);
        public static KeyValuePair<string,object> Source => new KeyValuePair<string,object>("transaction_id", 0);
    }

    /// <summary>
    /// Currency holds bare key strings only, which callers pair with their own values.
    /// </summary>
    public static class Currency
    {
        public static string StarInventory => "currency2_0";
        public static string CoinInventory => "currency3_3";
    }
    
     /// <summary>
     /// Flag mirrors Activity: Amount, First and Step are bare keys, while Type and Name hold ready
     /// pairs under flag_type and flag_name.
     /// </summary>
     public static class Flag
    {
        public static string Amount => "flag_amount";
        public static string First => "flag_first";
        public static string Step => "flag_step";

        public static class Type
        {
            public static KeyValuePair<string,object> Onboarding => new KeyValuePair<string,object>("flag_type", "onboarding");
            public static KeyValuePair<string,object> Monetization => new KeyValuePair<string,object>("flag_type", "monetization");
            public static KeyValuePair<string, object> Progress => new KeyValuePair<string, object>("flag_type", "progress");
        }
        
        public static class Name
        {
            public static string NAME => "flag_name";
            public static KeyValuePair<string,object> FirstLoad => new KeyValuePair<string,object>("flag_name", "first_load");
            public static KeyValuePair<string,object> TutorialStart => new KeyValuePair<string,object>("flag_name", "tutorial_start");
            public static KeyValuePair<string,object> TutorialFinish => new KeyValuePair<string,object>("flag_name", "tutorial_finish");
            public static KeyValuePair<string,object> FirstPurchase => new KeyValuePair<string,object>("flag_name", "first_purcahse");
        }
    }
}
