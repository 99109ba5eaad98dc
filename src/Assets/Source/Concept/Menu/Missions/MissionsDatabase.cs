/*
 * Asset holding every mission line and its rounds, with linear lookups by line ID and round ID.
 * The serializable classes below describe a line's map look and unlock rules, and each round's
 * requirements, rewards, scenes and weapon overrides.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Brarorix.Concept.Menu.Missions
{
    public class MissionsDatabase : ScriptableObject
    {
        public MissionsLine[] Lines;
        
        /// <summary>
        /// Scans Lines in array order and returns the first line whose LineID matches, or null when
        /// none does.
        /// </summary>
        public MissionsLine GetLineByID(int id)
        {
            for (var i = 0; i < Lines.Length; i++)
            {
                var currentLine = Lines[i];
                if (currentLine.LineID == id)
                {
                    return currentLine;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the rounds of every line in order and returns the first match, so an ID
        /// repeated in two lines resolves to the earlier line; null when nothing matches.
        /// </summary>
        public Round GetRoundByID(int roundID)
        {
            foreach (var line in Lines)
            {
                foreach (var round in line.Rounds)
                {
                    if (round.ID == roundID)
                    {
                        return round;
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// The line must exist: a null result from GetLineByID is dereferenced when its rounds are
        /// read.
        /// </summary>
        public Round GetRoundByID(int lineID, int roundID)
        {
            var line = GetLineByID(lineID);
            
            foreach (var round in line.Rounds)
            {
                if (round.ID == roundID)
                {
                    return round;
                }
            }
            return null;
        }
    }
    
    [Serializable]
    public class MissionsLine
    {
        public string LineName;
        public MissionsLineType LineType;
        public int LineID;
        public Sprite LineIcon;
        public Sprite SelectedLineIcon;
        public Sprite SelectedLineBaseIcon;
        public Vector2 NormalizedPositionOnMap;

        /// <summary>
        /// Compared with the current month and day only, with no year, when the missions manager
        /// decides availability.
        /// </summary>
        public int UnlockDay;
        public int UnlockMonth;
        /// <summary>
        /// -1 means no round has to be passed first; the missions manager treats -1 as already
        /// passed.
        /// </summary>
        public int UnlockRoundID = -1;

        public int TournamentId = -1;

        public Round[] Rounds;
    }

    [Serializable]
    public class Round
    {
        public int ID;
        public int PowerNeed;
        public string DescriptionKey;
        public string MainTaskKey;
        public int EnergyCost;
        public int Difficult;
        public int Reward;
        public Sprite LoadingBackground;
        
        [SelectiveString("SceneNames")]
        public string RoundScene;
        
        [SelectiveString("SceneNames")]
        public string LocationScene;
        
        public OverridedWeaponInfo[] OverridedWeapons;
        
        [Tooltip("If not empty analytics event will be raised when round passed")]
        public string AnalyticsKey = string.Empty;
    }
    
    [Serializable]
    public class OverridedWeaponInfo
    {
        public int WeaponID;
        public int[] WeaponUpgrades;
    }
}
