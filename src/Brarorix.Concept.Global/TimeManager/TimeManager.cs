/*
 * Exposes the local system date and time as an injectable singleton service.
 */
using System;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.TimeManager
{
	[Singleton]
	public class TimeManager : MonoBehaviour, ITimeManager
	{
		public DateTime GetCurrentDateTime()
		{
			return DateTime.Now;
		}
	}
}
