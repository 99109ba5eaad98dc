/*
 * Data asset types for gameplay log popups: for each log type a prefix, suffix and prefab, plus
 * sets of animation clips that several log types can share.
 */
using System;
using UnityEngine;

namespace Brarorix.Concept.Round.GameplayLog
{
	[Serializable]
	public class AnmationForLogMessage
	{
		public GameplayLogType[] Types;
		public AnimationClip[] AnimationClips;
	}
	
	[Serializable]
	public class GameplayLogMessageContainer
	{
		public GameplayLogType Type;
		public string PreString;
		public string PostString;
		public LogMessageObject Prefab;
	}
	
	public class GameplayLogDataBase : ScriptableObject
	{
		public GameplayLogMessageContainer[] GameplayLogMessageContainers;
		public AnmationForLogMessage[] AnmationForLogMessages;
	}
}
