/*
 * Extends IBean and declares no members of its own.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.GoogleGames
{
	public interface IGoogleGamesManager : IBean
	{
	}
}
