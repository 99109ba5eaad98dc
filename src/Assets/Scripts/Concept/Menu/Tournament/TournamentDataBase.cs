/*
 * Holds the serializable tournament stage data and looks up stages by ID. Each stage has reward
 * tiers keyed by top place and score thresholds per place, all stored in a ScriptableObject asset.
 * The asset also builds nickname lists, either by mixing names from the configured top list with
 * generated names or by drawing ten names from the top list alone.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Menu.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Brarorix.Concept.Menu.Tournament
{
    [Serializable]
    public class TournamentContent
    {
        /// <summary>
        /// A reward tier: TopPlace is the place bound for the tier, and each of the two lists holds
        /// goods entries.
        /// </summary>
        [Serializable]
        public class TournamentReward
        {
            public int TopPlace;
            public List<RewardContent> FirstReward;
            public List<RewardContent> SecondReward;
        }
        [Serializable]
        public class RewardContent
        {
            public GoodsType Type;
            /// <summary>
            /// Holds either an amount or an ID, depending on Type.
            /// </summary>
            public int CountOrId;
        }
        [Serializable]
        public class PlacePerScoreContent
        {
            public int RequiredScore;
            public int Place;
        }
        public int TournamentStageID;
        public int RequiredWeaponID;
        public string TournamentName;
        public List<TournamentReward> RewardContents = new List<TournamentReward>();
        public List<PlacePerScoreContent> PlacePerScore = new List<PlacePerScoreContent>();
    }
 
    public class TournamentDataBase : ScriptableObject
    {
        public List<TournamentContent> Tournaments;
        [SerializeField]
        private string[] tenTopNickNames;
        /// <summary>
        /// Built on the first lookup and never rebuilt, so changes to Tournaments after that call
        /// are not seen. Stage IDs must be unique, because Dictionary.Add throws on a duplicate
        /// key.
        /// </summary>
        private Dictionary<int, TournamentContent> tournamentsStagePerId;
        public TournamentContent GetTournamentStageContentByID(int id)
        {
            TournamentContent tournamentContent = null;
            if (tournamentsStagePerId == null)
            {
                tournamentsStagePerId = new Dictionary<int, TournamentContent>();
                foreach (TournamentContent tournament in Tournaments)
                {
                    tournamentsStagePerId.Add(tournament.TournamentStageID, tournament);
                }
            }
            // An unknown ID leaves tournamentContent as null, so callers get null rather than an
            // exception.
            tournamentsStagePerId.TryGetValue(id, out tournamentContent);
            return tournamentContent;
        }
        public string[] GetRandomNames(int count)
        {
            string[] names = new string[count];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = GetRandomName();
            }
            return names;
        }
        public string GetRandomName()
        {
            // The integer Range excludes its upper bound, so this yields 0..99. The check below
            // passes for 0..5, which is 6 values out of 100, giving about a 6% chance of a
            // top-list name.
            int probability = UnityEngine.Random.Range(0, 100);
            if (probability <= 5)
                return tenTopNickNames[UnityEngine.Random.Range(0, tenTopNickNames.Length)];
            else
                return 
                     PlayerNameGenerator.RandomizeName();
        }
        public string[] GetRandomTenTopNickNames()
        {
            string[] names = new string[10];
            // With more than ten names, the list is shuffled by a random sort key and the first
            // ten are taken, so no array position repeats. With ten or fewer, each slot is drawn
            // independently, so duplicates can occur.
            if (tenTopNickNames.Length > 10)
            {
                var items = from neme in tenTopNickNames
                            orderby UnityEngine.Random.Range(0, tenTopNickNames.Length * tenTopNickNames.Length)
                            select neme;
                string[] randomItems = items.ToArray();

                for (int i = 0; i < names.Length; i++)
                {
                    names[i] = randomItems[i];
                }
            }
            else
            {
                for (int i = 0; i < names.Length; i++)
                {
                    names[i] = tenTopNickNames[UnityEngine.Random.Range(0, tenTopNickNames.Length)];
                }
            }
            return names;
        }
    }
}
