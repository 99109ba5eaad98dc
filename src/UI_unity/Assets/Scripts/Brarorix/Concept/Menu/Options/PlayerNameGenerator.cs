/*
 * Builds a default player name from a fixed prefix, an underscore and a random number from 0 to
 * 89999, since the integer Random.Range excludes its upper limit.
 */
using UnityEngine;

namespace Brarorix.Concept.Menu.Options
{
	public static class PlayerNameGenerator
	{
        private const string DefaultPlayerName = "张三";
        private const string NameSeparator = "_";
        private const int NameNumberLimit = 90000;

	    public static string RandomizeName()
	    {
            return DefaultPlayerName + NameSeparator + Random.Range(0, NameNumberLimit);
	    }
	}
}
