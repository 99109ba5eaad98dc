/*
 * Declares a Unity component with an empty body that implements IGoogleGamesManager.
 */
using UnityEngine;
using Brarorix.Injectro.Core;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Global.InfoStash;

namespace Brarorix.Concept.Global.GoogleGames
{
	public class GoogleGamesManager : MonoBehaviour, IGoogleGamesManager
	{
	}

}
